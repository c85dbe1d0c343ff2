/*
 * Tests ShowCacheModule on fresh instances. AddShows with a region built from one gathered show
 * replaces only that channel's shows on that day, and leaves the next day and other channels
 * untouched. TrimShows removes shows that ended more than a day ago.
 */
using System;
using System.Collections.Generic;
using MelvaTec.Data;
using MelvaTec.Modules;
using NUnit.Framework;

namespace Tests.MelvaTec {
	public class ShowCacheTests {
		/// <summary>
		/// A one-hour show with one programme whose description is "About " plus the title. The
		/// tests read these back through Title and Description.
		/// </summary>
		private static Show NewShow(Channel channel, DateTime start, string title) {
			Show show = new Show(start);
			show.Channel = channel;
			show.EndTime = start.AddHours(1);
			show.Programmes.Add(new Programme(title, null));
			show.Programmes[0].Description = "About " + title;
			return show;
		}

		[Test]
		public void GatheredShowsReplaceTheChannelsDayOnly() {
			ShowCacheModule cache = new ShowCacheModule();
			Channel channel = new Channel("replace", null);
			Channel other = new Channel("replace-other", null);
			// Two days ahead, so trimming by the current time does not affect the show.
			DateTime day = DateTime.Today.AddDays(2);
			cache.AddShow(NewShow(channel, day.AddHours(9), "Old"));
			cache.AddShow(NewShow(channel, day.AddDays(1).AddHours(9), "Next day"));
			cache.AddShow(NewShow(other, day.AddHours(9), "Other channel"));

			Show gathered = NewShow(channel, day.AddHours(10), "New");
			cache.AddShows(new ExpandedRegion(gathered), new List<Show> { gathered });

			List<Show> shows = cache.GetShows(channel, day, day.AddDays(2));
			// "Old" at 9:00 is replaced by "New" at 10:00, while the following day's show remains.
			CollectionAssert.AreEqual(new[] { "New", "Next day" }, shows.ConvertAll(s => s.Title));
			Assert.AreEqual("About New", shows[0].Description);
			Assert.AreEqual(1, cache.GetShows(other, day, day.AddDays(1)).Count);
		}

		[Test]
		public void TrimDropsShowsEndedMoreThanADayAgo() {
			ShowCacheModule cache = new ShowCacheModule();
			Channel channel = new Channel("trim", null);
			cache.AddShow(NewShow(channel, DateTime.Now.AddDays(-3), "Long gone"));
			// This show ends 2 hours ago, within the day kept; "Long gone" ended almost 3 days
			// ago.
			cache.AddShow(NewShow(channel, DateTime.Now.AddHours(-3), "Earlier today"));

			cache.TrimShows();

			List<Show> shows = cache.GetShows(channel, DateTime.Now.AddDays(-4), DateTime.Now);
			CollectionAssert.AreEqual(new[] { "Earlier today" }, shows.ConvertAll(s => s.Title));
		}
	}
}
