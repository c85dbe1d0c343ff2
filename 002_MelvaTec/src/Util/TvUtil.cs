using System;
using System.Collections.Generic;
using MelvaTec.Data;

namespace MelvaTec.Util {
	/// <summary>
	/// Rules of TV guide data.
	/// </summary>
	public static class TvUtil {
		/// <summary>
		/// Minutes a gatherer needs to fetch the details of a show.
		/// </summary>
		public const int TechDescriptionTime = 5;

		/// <summary>
		/// The dates from which the channel line-up of the guide is to be checked again, the
		/// earliest first. Without known changes the one date is the first argument.
		/// </summary>
		public class ChannelsChange {
			private readonly List<ChannelsChangeItem> items = new List<ChannelsChangeItem>();

			/// <param name="from">The date checking starts from.</param>
			/// <param name="to">The last date of known changes.</param>
			/// <param name="channels">The channels to look at; null for all.</param>
			public ChannelsChange(DateTime from, DateTime to, List<Channel> channels) {
				items.Add(new ChannelsChangeItem(from));
			}

			public List<ChannelsChangeItem> Items {
				get { return items; }
			}
		}

		/// <summary>
		/// A date in ChannelsChange.
		/// </summary>
		public class ChannelsChangeItem {
			private readonly DateTime date;

			public ChannelsChangeItem(DateTime date) {
				this.date = date;
			}

			public DateTime Date {
				get { return date; }
			}
		}
	}
}
