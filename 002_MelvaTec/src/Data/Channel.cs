using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorveRa;

namespace MelvaTec.Data {
	/// <summary>
	/// A channel of the guide. Channels are the same when their names are.
	/// </summary>
	[Serializable]
	public class Channel {
		private string name;
		private string title;
		private bool visible = true;
		[OptionalField]
		private bool fta;
		[OptionalField]
		private List<Service> services;
		[OptionalField]
		private Service defaultService;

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

		/// <summary>
		/// Whether the channel is free to air.
		/// </summary>
		public bool Fta {
			get { return fta; }
			set { fta = value; }
		}

		/// <summary>
		/// The broadcast services the channel is mapped to.
		/// </summary>
		public List<Service> Services {
			get { return services ?? (services = new List<Service>()); }
			set { services = value; }
		}

		/// <summary>
		/// The service tuned for the channel; one of the Services, or null when not mapped.
		/// </summary>
		public Service DefaultService {
			get { return defaultService; }
			set { defaultService = value; }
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
