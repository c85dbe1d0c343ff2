using System;
using System.Collections.Generic;
using NorveRa;

namespace MelvaTec.Data {
	/// <summary>
	/// A slice of guide data: a network or channel over a span of time.
	/// Regions sort by their start time.
	/// </summary>
	public class ShowRegion : IComparable<ShowRegion> {
		private readonly Network network;
		private readonly Channel channel;
		private readonly DateTime startTime;
		private readonly DateTime endTime;
		private readonly bool isLocalChannel;
		private readonly DateTime partialEnd;
		private readonly DateTime fullEnd;

		/// <param name="partialEnd">Until when the region's data is partly known.</param>
		/// <param name="fullEnd">Until when the region's data is fully known.</param>
		public ShowRegion(Network network, Channel channel, DateTime startTime, DateTime endTime, bool isLocalChannel, DateTime partialEnd, DateTime fullEnd) {
			this.network = network;
			this.channel = channel;
			this.startTime = startTime;
			this.endTime = endTime;
			this.isLocalChannel = isLocalChannel;
			this.partialEnd = partialEnd;
			this.fullEnd = fullEnd;
		}

		/// <summary>
		/// A region for each of the channels, from startTime on, not tied to a network.
		/// </summary>
		public static List<ShowRegion> ForChannels(IEnumerable<Channel> channels, DateTime startTime) {
			List<ShowRegion> regions = new List<ShowRegion>();
			foreach (Channel channel in channels) {
				regions.Add(new ShowRegion(null, channel, startTime, DateTime.MaxValue, false, DateTime.MaxValue, DateTime.MaxValue));
			}
			return regions;
		}

		public Network Network {
			get { return network; }
		}

		public Channel Channel {
			get { return channel; }
		}

		public DateTime StartTime {
			get { return startTime; }
		}

		public DateTime EndTime {
			get { return endTime; }
		}

		public bool IsLocalChannel {
			get { return isLocalChannel; }
		}

		public DateTime PartialEnd {
			get { return partialEnd; }
		}

		public DateTime FullEnd {
			get { return fullEnd; }
		}

		/// <summary>
		/// Whether a gatherer may try the region again; a bad region of a local channel may.
		/// </summary>
		public bool IsCheckable {
			get { return isLocalChannel; }
		}

		public int CompareTo(ShowRegion other) {
			return startTime.CompareTo(other.startTime);
		}
	}
}
