using System;
using System.Collections.Generic;
using System.Data.Common;
using NorveRa;

namespace MelvaTec.Data {
	/// <summary>
	/// The regions of guide data held in the show cache.
	/// </summary>
	public static class ShowRegionDB {
		/// <summary>
		/// One region per cached channel, from its first show's start to its last show's end,
		/// the soonest-ending first. nextUpdateTimes holds a time per network and is left as it is.
		/// </summary>
		public static List<ShowRegion> Get(List<Network> networks, DateTime[] nextUpdateTimes) {
			List<ShowRegion> regions = new List<ShowRegion>();
			DB db = new DB();
			using (LockedDbConnection connection = db.CreateConnection())
			using (DbDataReader reader = db.ExecuteReader(connection, "SELECT ChannelName, MIN(StartTime), MAX(EndTime) FROM CachedShows GROUP BY ChannelName ORDER BY MAX(EndTime)")) {
				while (reader.Read()) {
					DateTime end = Convert.ToDateTime(reader.GetValue(2));
					regions.Add(new ShowRegion(null, new Channel(reader.GetString(0), null), Convert.ToDateTime(reader.GetValue(1)), end, false, end, end));
				}
			}
			return regions;
		}
	}
}
