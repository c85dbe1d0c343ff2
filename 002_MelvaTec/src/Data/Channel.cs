using System;

namespace MelvaTec.Data {
	/// <summary>
	/// A channel of the guide. Channels are the same when their names are.
	/// </summary>
	[Serializable]
	public class Channel {
		private string name;
		private string title;
		private bool visible = true;

		public Channel() {
		}

		/// <param name="name">The name that identifies the channel.</param>
		/// <param name="title">The name shown to the user.</param>
		public Channel(string name, string title) {
			this.name = name;
			this.title = title;
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// The name shown to the user; the Name when not set.
		/// </summary>
		public string Title {
			get { return string.IsNullOrEmpty(title) ? name : title; }
			set { title = value; }
		}

		/// <summary>
		/// Whether the guide shows the channel.
		/// </summary>
		public bool Visible {
			get { return visible; }
			set { visible = value; }
		}

		public override bool Equals(object obj) {
			Channel other = obj as Channel;
			return other != null && other.name == name;
		}

		public override int GetHashCode() {
			return name == null ? 0 : name.GetHashCode();
		}

		public override string ToString() {
			return Title;
		}
	}
}
