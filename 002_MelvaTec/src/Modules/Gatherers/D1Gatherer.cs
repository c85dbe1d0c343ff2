using System;
using System.Collections.Generic;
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
                String content = HttpHelper.RetrieveTextFile("http://d1.com.au/XMLTVGrid_noIMDB.html");
                
                // Strips a duration row that would otherwise be read as a grid line and throw off
                // the row indexes.
                content = content.Replace("<Tr><td><font color=\"#000000\"><b>Duration:**</b></font></td></Tr>", "");


                String[] lines = content.Split(new char[] {'\n'});

                // The channel header is taken to be the third line; a page with fewer lines throws
                // here.
                String[] header = ProcessLine(lines[2]);

                foreach (string head in header)
				{
					if (!head.StartsWith("Test"))
						continue;
					// Only columns starting with "Test" become channels, so channels[i - 1] lines
					// up with header[i] only while every column before it also starts with "Test".
					Channel channel = new Channel("Test", head);
					channel.Fta = true;
					this.channels.Add(channel);
				}

                Dictionary<DateTime, Show> showLookup = new Dictionary<DateTime,Show>();
                bool partialCode;

                DateTime baseDate = DateTime.Today;

                int next;

                // Rows are read from the bottom up, and the last line is skipped. The date rolls
                // back a day when a "23" row is passed, and forward when an "11 ... PM" row turns
                // up among the "0" rows.
                for (int j = lines.Length - 2; j >= 3; --j)
                {
                    partialCode = false;

                    String[] times = ProcessLine(lines[j]);
                    String[][] splitLines = new String[times.Length - 1][];
                    for (int i = 0; i < times.Length - 1; ++i)
                    {
                        next = j;
                        // A time cell that does not start with '0' and is shorter than 10
                        // characters continues an earlier programme. The nearest row above with a
                        // time in it is taken, and this row's text is appended to it.
                        if ((times[i][0] != '0') && (times[i].Length < 10))
                        {
                            while ((--next) >= 3)
                            {
                                splitLines[i] = ProcessLine(lines[next]);
                                if (splitLines[i][0] != "")
                                    break;
                            }
                            // If no row above had a time, splitLines[i] is left null here and this
                            // throws.
                            splitLines[i][0] = times[i];
                            splitLines[i][i + 1] += "\n" + lines[j];

                            partialCode = true;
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

					for (int i = 1; i < header.Length; ++i)
					{
						if (!header[i].StartsWith("Test"))
							continue;

						String title = splitLines[i - 1][i];

						// A title from a continued cell is cut at " : ", and it throws when that
						// separator is missing.
						if (partialCode)
							title = title.Substring(0, title.IndexOf(" : "));
                        
						// Shows are keyed by start time only. The same title at the same time is
						// merged as an extra channel and flagged as having an uncertain start
						// time, while a different title replaces the earlier show.
						if (showLookup.ContainsKey(startTime))
						{
							Show existing = showLookup[startTime];
							bool merged = false;
							foreach (Programme existingProgramme in existing.Programmes)
								if (existingProgramme.Title == title)
								{
									existing.AdditionalChannels.Add(channels[i - 1]);
									existing.StartTimeError = true;
									merged = true;
									break;
								}
							if (merged)
								continue;
                            showLookup.Remove(startTime);
						}

                        Show show = new Show(startTime);
						Programme programme = new Programme(title, header[i]);
                        // The description is taken to sit header.Length cells after the title on
                        // the same split line.
                        programme.Description = splitLines[i - 1][i + header.Length];
						show.Programmes.Add(programme);
						show.AdditionalChannels.Add(channels[i - 1]);
						showLookup[startTime] = show;
					}
                }

                return new List<Show>(showLookup.Values);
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
            get { return true; }
        }

        public void GetChannelsAsync(List<NorveRa.Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler)
        {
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
            return null;
        }
    }
}
