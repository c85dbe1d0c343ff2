using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using MelvaTec.Data;

namespace MelvaTec.Modules
{
    /// <summary>
    /// The store of the guide's shows, kept in the database (tables CachedShows and
    /// CachedProgrammes of the ShowCache migration).
    /// </summary>
    public class ShowCacheModule : IModule
    {
        /// <summary>
        /// How long shows are kept after they end.
        /// </summary>
        public static readonly TimeSpan KeepEndedShows = TimeSpan.FromDays(1);

        private readonly List<ShowRegion> badRegions = new List<ShowRegion>();

        /// <summary>
        /// Create the show cache module
        /// </summary>
        public ShowCacheModule()
        { }

        /// <summary>
        /// Get the current instance of the module
        /// </summary>
        public static ShowCacheModule Current
        {
            get { return (ShowCacheModule)Program.Modules[typeof(ShowCacheModule)]; }
        }

        /// <summary>
        /// Drops the shows that ended long ago
        /// </summary>
        public void Initialise()
        {
            TrimShows();
        }

        /// <summary>
        /// Shutdown the module
        /// </summary>
        public void Shutdown()
        { }

        /// <summary>
        /// (Not used)
        /// </summary>
        public Control GetConfig()
        {
            return null;
        }

        /// <summary>
        /// Regions whose data a gatherer could not get
        /// </summary>
        public List<ShowRegion> BadRegions
        {
            get { return badRegions; }
        }

        /// <summary>
        /// True when the show falls in a bad region of its channel
        /// </summary>
        public bool ContainsBad(Show show)
        {
            return badRegions.Exists(delegate(ShowRegion region)
            {
                return Equals(region.Channel, show.Channel) && show.StartTime < region.EndTime && show.EndTime > region.StartTime;
            });
        }

        /// <summary>
        /// Adds a show, replacing one with the same id
        /// </summary>
        public void AddShow(Show show)
        {
            DB db = new DB();
            db.ExecuteNonQuery("DELETE FROM CachedProgrammes WHERE ShowID = ?", show.Id);
            db.ExecuteNonQuery("INSERT OR REPLACE INTO CachedShows (ShowID, ChannelName, StartTime, EndTime) SELECT ?, ?, ?, ?", show.Id, show.Channel.Name, show.StartTime, show.EndTime);
            for (int i = 0; i < show.Programmes.Count; i++)
                db.ExecuteNonQuery("INSERT INTO CachedProgrammes (ShowID, Position, Title, Description) SELECT ?, ?, ?, ?", show.Id, i, show.Programmes[i].Title, show.Programmes[i].Description);
        }

        /// <summary>
        /// Replaces the cached shows of the region's channel and day with the given ones
        /// </summary>
        public void AddShows(ExpandedRegion region, List<Show> shows)
        {
            RemoveShows(region.Channel, region.StartTime, region.EndTime);
            foreach (Show show in shows)
                AddShow(show);
        }

        /// <summary>
        /// Removes the shows that start in the region, of its channel or of every channel when it
        /// has none. A bad region is remembered so that its shows are not taken again.
        /// </summary>
        public void RemoveShows(ShowRegion region, bool isBad)
        {
            RemoveShows(region.Channel, region.StartTime, region.EndTime);
            if (isBad)
                badRegions.Add(region);
        }

        private static void RemoveShows(Channel channel, DateTime start, DateTime end)
        {
            string where = "StartTime >= ? AND StartTime < ?" + (channel == null ? "" : " AND ChannelName = ?");
            string channelName = channel == null ? null : channel.Name;
            DeleteShows(where, start, end, channelName);
        }

        /// <summary>
        /// Deletes the shows that match the condition on CachedShows, with their programmes
        /// </summary>
        private static void DeleteShows(string where, params object[] args)
        {
            DB db = new DB();
            db.ExecuteNonQuery("DELETE FROM CachedProgrammes WHERE ShowID IN (SELECT ShowID FROM CachedShows WHERE " + where + ")", args);
            db.ExecuteNonQuery("DELETE FROM CachedShows WHERE " + where, args);
        }

        /// <summary>
        /// Drops the shows that ended more than KeepEndedShows ago
        /// </summary>
        public void TrimShows()
        {
            DeleteShows("EndTime < ?", DateTime.Now - KeepEndedShows);
        }

        /// <summary>
        /// The shows of a channel that overlap the time from start to end, by start time
        /// </summary>
        public List<Show> GetShows(Channel channel, DateTime start, DateTime end)
        {
            List<Show> shows = new List<Show>();
            Dictionary<Guid, Show> byId = new Dictionary<Guid, Show>();
            DB db = new DB();
            using (LockedDbConnection connection = db.CreateConnection())
            {
                using (DbDataReader reader = db.ExecuteReader(connection, "SELECT ShowID, StartTime, EndTime FROM CachedShows WHERE ChannelName = ? AND EndTime > ? AND StartTime < ? ORDER BY StartTime", channel.Name, start, end))
                {
                    while (reader.Read())
                    {
                        Show show = new Show(reader.GetGuid(0));
                        show.Channel = channel;
                        show.StartTime = reader.GetDateTime(1);
                        show.EndTime = reader.GetDateTime(2);
                        shows.Add(show);
                        byId[show.Id] = show;
                    }
                }
                using (DbDataReader reader = db.ExecuteReader(connection, "SELECT p.ShowID, p.Title, p.Description FROM CachedProgrammes p JOIN CachedShows s ON s.ShowID = p.ShowID WHERE s.ChannelName = ? AND s.EndTime > ? AND s.StartTime < ? ORDER BY p.ShowID, p.Position", channel.Name, start, end))
                {
                    while (reader.Read())
                    {
                        Programme programme = new Programme(reader.IsDBNull(1) ? "" : reader.GetString(1), null);
                        programme.Description = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        byId[reader.GetGuid(0)].Programmes.Add(programme);
                    }
                }
            }
            return shows;
        }

        /// <summary>
        /// The way to read shows from the cache
        /// </summary>
        public GetShowsHandler GetCallback()
        {
            return GetShows;
        }
    }
}
