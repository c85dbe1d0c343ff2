using System;

namespace MelvaTec.Data {
	/// <summary>
	/// What the user wants of a show, kept by the show's id.
	/// </summary>
	[Serializable]
	public class UserShowInfo {
		private readonly Show show;
		private Recording recording;

		public UserShowInfo(Show show) {
			this.show = show;
		}

		public Show Show {
			get { return show; }
		}

		/// <summary>
		/// The recording of the show; null when it is not to be recorded.
		/// </summary>
		public Recording Recording {
			get { return recording; }
			set { recording = value; }
		}
	}
}
