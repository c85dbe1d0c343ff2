using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Net;
using MelvaTec.Util;
using MelvaTec.Utilities;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;

using MelvaTec.Modules;
using MelvaTec.Modules.Configuration;

namespace MelvaTec.Modules.Gatherers
{
    /// <summary>
    /// Data gatherer from d1.com.au
    /// </summary>
    [Description("Gathers data from d1.com.au")]
    [Name("D1 Gatherer")]
    [Serializable]
    public class D1Gatherer : IDataGatherer
    {
        private List<Channel> channels = new List<Channel>();
        /// <summary>
        /// The end of the last show gathered; the time new data is needed from
        /// </summary>
        private DateTime dataEnd = DateTime.MinValue;

        /// <summary>
        /// Construct a new D1Gatherer
        /// </summary>
        public D1Gatherer()
        { }

        /// <summary>
        /// Name of the gatherer
        /// </summary>
        public string Name
        {
            get { return "D1.com.au"; }
        }
        /// <summary>
        /// Returns all channels listed on the D1 website
        /// </summary>
        [XmlIgnore]
        public List<Channel> Channels
        {
            get { return channels; }
        }

        /// <summary>
        /// Get all shows in a list of ShowRegions
        /// </summary>
        /// <param name="regions">Regions to be scraped</param>
        /// <param name="userInitiated">True if the user started this action, which will usually be more verbose</param>
        /// <param name="progressInfo">Used to display progress to the user</param>
        /// <returns>All show that have been returned from this function</returns>
        /// <remarks>If regions is null, the maximum amount of programs possible on all channels are returned</remarks>
        public List<Show> GatherShows(List<ShowRegion> regions, bool userInitiated, ProgressInfo progressInfo)
		{
            using (WebClient client = new WebClient())
            {
                String content = HttpHelper.RetrieveTextFile(ConfigurationManager.AppSettings["D1GridUrl"]);
                
                // Strips a duration row that would otherwise be read as a grid line and throw off
                // the row indexes.
                content = content.Replace("<Tr><td><font color=\"#000000\"><b>Duration:**</b></font></td></Tr>", "");


                String[] lines = content.Split(new char[] {'\n'});

                // The channel header is taken to be the third line; a page with fewer lines throws
                // here.
                String[] header = ProcessLine(lines[2]);
                channels.Clear();

                foreach (string head in header)
				{
					if (!head.StartsWith("Test"))
						continue;
					// Only columns starting with "Test" become channels, in the order of the header
					Channel channel = new Channel(head, head);
					channel.Fta = true;
					this.channels.Add(channel);
				}

                Dictionary<KeyValuePair<DateTime, Channel>, Show> showLookup = new Dictionary<KeyValuePair<DateTime, Channel>, Show>();
                bool continued;

                DateTime baseDate = DateTime.Today;

                int next;

                // Rows are read from the bottom up, and the last line is skipped. The date rolls
                // back a day when a "23" row is passed, and forward when an "11 ... PM" row turns
                // up among the "0" rows.
                for (int j = lines.Length - 2; j >= 3; --j)
                {
                    continued = false;

                    String[] times = ProcessLine(lines[j]);
                    String[][] splitLines = new String[times.Length - 1][];
                    for (int i = 0; i < times.Length - 1; ++i)
                    {
                        next = j;
                        // A time cell that does not start with '0' and is shorter than 10
                        // characters (an empty one too) continues an earlier programme. The nearest
                        // row above with a time in it is taken, with its time, and this row's text is
                        // appended to it.
                        if ((!times[i].StartsWith("0")) && (times[i].Length < 10))
                        {
                            while ((--next) >= 3)
                            {
                                splitLines[i] = ProcessLine(lines[next]);
                                if (splitLines[i][0] != "")
                                    break;
                            }
                            // If no row above had a time, splitLines[i] is left null here and this
                            // throws.
                            times[i] = splitLines[i][0];
                            splitLines[i][i + 1] += "\n" + lines[j];

                            continued = true;
                        }
                        else
                            splitLines[i] = ProcessLine(lines[j]);
                    }

                    if (!times[0].StartsWith("0"))
                    {
                        if (times[0].StartsWith("23"))
                            baseDate = baseDate.AddDays(-1);
                    }
                    else
                    {
                        if (times[0].StartsWith("11", StringComparison.CurrentCultureIgnoreCase) && times[0].EndsWith(" PM", StringComparison.CurrentCultureIgnoreCase))
                            baseDate = baseDate.AddDays(1);
                    }

                    DateTime startTime = DateTimeTokeniser.Tokenise(times[0], baseDate, DateTimeFlags.TimeOnly);

					for (int i = 1, column = 0; i < header.Length; ++i)
					{
						if (!header[i].StartsWith("Test"))
							continue;

						Channel channel = channels[column++];
						String title = splitLines[i - 1][i];
						KeyValuePair<DateTime, Channel> key = new KeyValuePair<DateTime, Channel>(startTime, channel);

						// A title from a continued cell is cut at " : ", where it has one
						if (continued && title.Contains(" : "))
							title = title.Substring(0, title.IndexOf(" : "));
                        
						// Shows are keyed by start time and channel. The same title again on that channel
						// at that time is kept as the one show, its start flagged as uncertain, while a
						// different title replaces the earlier show.
						if (showLookup.ContainsKey(key))
						{
							Show existing = showLookup[key];
							bool merged = false;
							foreach (Programme existingProgramme in existing.Programmes)
								if (existingProgramme.Title == title)
								{
									existing.AdditionalChannels.Add(channel);
									existing.StartTimeError = true;
									merged = true;
									break;
								}
							if (merged)
								continue;
                            showLookup.Remove(key);
						}

                        Show show = new Show(startTime);
						Programme programme = new Programme(title, header[i]);
                        // The description is taken to sit header.Length cells after the title on
                        // the same split line.
                        programme.Description = splitLines[i - 1][i + header.Length];
						show.Programmes.Add(programme);
						show.AdditionalChannels.Add(channel);
						show.Channel = channel;
						showLookup[key] = show;
					}
                }

                // A row gives the show on air at its time: a show runs until the next other title
                // on its channel, the last one until the end of its day.
                List<Show> rows = new List<Show>(showLookup.Values);
                rows.Sort(delegate(Show a, Show b) { return a.StartTime.CompareTo(b.StartTime); });
                List<Show> shows = new List<Show>();
                Dictionary<Channel, Show> previous = new Dictionary<Channel, Show>();
                foreach (Show show in rows)
                {
                    Show before;
                    if (previous.TryGetValue(show.Channel, out before) && before.Title == show.Title)
                        continue;
                    if (before != null)
                        before.EndTime = show.StartTime;
                    show.EndTime = show.StartTime.Date.AddDays(1);
                    previous[show.Channel] = show;
                    shows.Add(show);
                    if (show.EndTime > dataEnd)
                        dataEnd = show.EndTime;
                }
                return shows;
            }
        }
        
        private String[] ProcessLine(String line)
        {
            // Turns table markup into plain "<td>" separators, so that a row splits into cells;
            // "<hr>" becomes a newline inside a cell.
            line =
                line.Replace("\r", "").
                    Replace("<hr>", "\n").
                    Replace("<tr>", "").
                    Replace("<td>", "").
                    Replace("<font color=\"#000000\">","").
                    Replace("</font>", "").
                    Replace("</td>", "<td>").
                    Replace("</tr>", "");
            return line.Split(new string[] { "<td>" }, StringSplitOptions.None);
        }

        /// <summary>
        /// True if the gatherer has configuration
        /// </summary>
        /// <returns></returns>
        public bool HasConfiguration
        {
            get { return false; }
        }

        public void GetChannelsAsync(List<NorveRa.Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler)
        {
            // The channels are the grid's columns, so the grid is read in the background.
            AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
            System.Threading.ThreadPool.QueueUserWorkItem(delegate {
                Exception error = null;
                try
                {
                    GatherShows(null, true, null);
                }
                catch (Exception e)
                {
                    error = e;
                }
                operation.PostOperationCompleted(delegate {
                    completedHandler(this, new AsyncCompletedEventArgs(error, false, null)); }, null);
            });
        }

        public System.Windows.Forms.Control GetConfig()
        {
            return null;
        }

        /// <summary>
        /// The gatherer's icon
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return null; }
        }

        /// <summary>
        /// The regions the gatherer can supply
        /// </summary>
        public List<ShowRegion> GetRegions()
        {
            // Each channel of the grid, from the end of the data gathered so far
            return ShowRegion.ForChannels(Channels, dataEnd);
        }
    }
}
