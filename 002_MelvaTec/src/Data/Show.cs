using System;
using System.Collections.Generic;

namespace MelvaTec.Data {
	/// <summary>
	/// A slot of the guide: a channel from a start to an end time, and the programmes broadcast
	/// in it.
	/// </summary>
	[Serializable]
	public class Show {
		private Guid id;
		private Channel channel;
		private DateTime startTime;
		private DateTime endTime;
		private readonly List<Programme> programmes = new List<Programme>();
		private readonly List<Channel> additionalChannels = new List<Channel>();
		private bool startTimeError;

		public Show() : this(Guid.NewGuid()) {
		}

		public Show(DateTime startTime) : this() {
			this.startTime = startTime;
		}

		public Show(Guid id) {
			this.id = id;
		}

		public Guid Id {
			get { return id; }
		}

		public Channel Channel {
			get { return channel; }
			set { channel = value; }
		}

		public DateTime StartTime {
			get { return startTime; }
			set { startTime = value; }
		}

		public DateTime EndTime {
			get { return endTime; }
			set { endTime = value; }
		}

		public List<Programme> Programmes {
			get { return programmes; }
		}

		/// <summary>
		/// Other channels that broadcast the same show at the same time.
		/// </summary>
		public List<Channel> AdditionalChannels {
			get { return additionalChannels; }
		}

		/// <summary>
		/// Whether the start time is uncertain.
		/// </summary>
		public bool StartTimeError {
			get { return startTimeError; }
			set { startTimeError = value; }
		}

		/// <summary>
		/// The titles of the programmes, joined by " / "; empty without programmes.
		/// </summary>
		public string Title {
			get { return string.Join(" / ", programmes.ConvertAll(delegate(Programme p) { return p.Title; }).ToArray()); }
		}

		/// <summary>
		/// The first description among the programmes, or empty.
		/// </summary>
		public string Description {
			get {
				foreach (Programme programme in programmes) {
					if (!string.IsNullOrEmpty(programme.Description)) {
						return programme.Description;
					}
				}
				return "";
			}
		}

		public override string ToString() {
			return Title;
		}
	}
}
