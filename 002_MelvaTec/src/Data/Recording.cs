using System;
using System.Collections.Generic;
using NorveRa;
using CalneRix;

namespace MelvaTec.Data {
	/// <summary>
	/// A show the user records.
	/// </summary>
	[Serializable]
	public class Recording : Show {
		private readonly List<Show> shows = new List<Show>();
		private string target;
		private Service service;
		private TimeSpan preBuffer;
		private TimeSpan postBuffer;
		private RecordingFileType fileType;
		private ShutdownType shutdown;
		private RecordingStatus? status;

		public Recording() {
		}

		public Recording(Guid id) : base(id) {
		}

		/// <summary>
		/// The shows the recording covers, by start time; AddShow keeps its times and titles.
		/// </summary>
		public List<Show> Shows {
			get { return shows; }
		}

		/// <summary>
		/// The file the recording is written to, with its extension.
		/// </summary>
		public string Target {
			get { return target; }
			set { target = value; }
		}

		/// <summary>
		/// The broadcast service recorded.
		/// </summary>
		public Service Service {
			get { return service; }
			set { service = value; }
		}

		public TimeSpan PreBuffer {
			get { return preBuffer; }
			set { preBuffer = value; }
		}

		public TimeSpan PostBuffer {
			get { return postBuffer; }
			set { postBuffer = value; }
		}

		public RecordingFileType FileType {
			get { return fileType; }
			set { fileType = value; }
		}

		public ShutdownType Shutdown {
			get { return shutdown; }
			set { shutdown = value; }
		}

		/// <summary>
		/// The status the recorder last reported; null before it reported one.
		/// </summary>
		public RecordingStatus? Status {
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Adds a show: the recording then runs from the first show's start to the last one's end.
		/// </summary>
		public void AddShow(Show show) {
			if (shows.Count == 0 || show.StartTime < StartTime) {
				StartTime = show.StartTime;
			}
			if (shows.Count == 0 || show.EndTime > EndTime) {
				EndTime = show.EndTime;
			}
			Channel = show.Channel;
			shows.Add(show);
			shows.Sort(delegate(Show a, Show b) { return a.StartTime.CompareTo(b.StartTime); });
			Programmes.Clear();
			foreach (Show s in shows) {
				Programmes.AddRange(s.Programmes);
			}
		}

		/// <summary>
		/// Whether the show is one of the recording's. Shows get new ids each time the guide is
		/// gathered, so a show with the same channel, start time and title is the same show.
		/// </summary>
		public bool Covers(Show show) {
			return shows.Exists(delegate(Show s) {
				return s.Id == show.Id || (Equals(s.Channel, show.Channel) && s.StartTime == show.StartTime && s.Title == show.Title);
			});
		}
	}
}
