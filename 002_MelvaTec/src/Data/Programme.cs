using System;

namespace MelvaTec.Data {
	/// <summary>
	/// What a show broadcasts: a title and its description.
	/// </summary>
	[Serializable]
	public class Programme {
		private readonly string title;
		private string description;

		/// <param name="title">The programme's title.</param>
		/// <param name="channelHeader">The heading of the channel the programme was listed under, or null.</param>
		public Programme(string title, string channelHeader) {
			this.title = title;
		}

		public string Title {
			get { return title; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}
	}
}
