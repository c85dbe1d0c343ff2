using System;

namespace MelvaTec.Data {
	/// <summary>
	/// The day of a channel that a show falls in: the unit in which gathered shows replace the
	/// cached ones. Regions of the same channel and day are equal.
	/// </summary>
	public class ExpandedRegion {
		private readonly Channel channel;
		private readonly DateTime day;

		public ExpandedRegion(Show show) {
			channel = show.Channel;
			day = show.StartTime.Date;
		}

		public Channel Channel {
			get { return channel; }
		}

		public DateTime StartTime {
			get { return day; }
		}

		public DateTime EndTime {
			get { return day.AddDays(1); }
		}

		/// <summary>
		/// True when both regions are of the same channel and start on the same day.
		/// </summary>
		public static bool Equals(ShowRegion a, ShowRegion b) {
			return Object.Equals(a.Channel, b.Channel) && a.StartTime.Date == b.StartTime.Date;
		}

		public override bool Equals(object obj) {
			ExpandedRegion other = obj as ExpandedRegion;
			return other != null && Object.Equals(other.channel, channel) && other.day == day;
		}

		public override int GetHashCode() {
			return (channel == null ? 0 : channel.GetHashCode()) ^ day.GetHashCode();
		}
	}
}
