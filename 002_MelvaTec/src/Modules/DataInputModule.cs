using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using MelvaTec.Data;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Amib.Threading;
using System.ComponentModel;
using DevComponents.DotNetBar;

using MelvaTec.Forms;

namespace MelvaTec.Modules
{
	/// <summary>
	/// Scrapes and scans data from the web
	/// </summary>
	[Dependancy(typeof(ShowCacheModule))]
	public class DataInputModule : IModule
	{
		/// <summary>
		/// Serialised configuration for DataInputModule
		/// </summary>
		public class Data
		{
			private const int DefaultRefreshHours = 4;

			private TimeSpan gatherPeriod;

			private bool automaticGathering;
			private TimeSpan refreshRate;
			private TimeSpan fullRefreshRate;

			private DateTime lastFullScrape;

			/// <summary>
			/// Construct a new DataInputModule.Data
			/// </summary>
			public Data()
			{
				automaticGathering = true;
				refreshRate = TimeSpan.FromHours(DefaultRefreshHours);
				fullRefreshRate = TimeSpan.FromDays(1);
				gatherPeriod = TimeSpan.FromDays(7);
			}

			/// <summary>
			/// The range of days to gather data for
			/// </summary>
			[XmlIgnore]
			public TimeSpan GatherPeriod 
			{
				get { return gatherPeriod; }
				set { gatherPeriod = value; }
			}
			/// <summary>
			/// Serialised value used by the GatherPeriod property
			/// </summary>
			[XmlElement("GatherPeriod", DataType = "duration")]
			public String GatherPeriodString
			{
				get { return Program.XmlDurationConverter.ConvertTo(GatherPeriod); }
				set { GatherPeriod = (TimeSpan)Program.XmlDurationConverter.ConvertFrom(value); }
			}

			/// <summary>
			/// True if data is automatically gathered in the background
			/// </summary>
			[DefaultValue(true)]
			public bool AutomaticGathering
			{
				get { return automaticGathering; }
				set { automaticGathering = value; }
			}
			/// <summary>
			/// The time between partial refreshes
			/// </summary>
			[XmlIgnore]
			public TimeSpan RefreshRate
			{
				get { return refreshRate; }
				set { refreshRate = value; }
			}
			/// <summary>
			/// Serialised value for the RefreshRate property
			/// </summary>
			[XmlElement("RefreshRate", DataType="duration")]
			public String RefreshRateString
			{
				get { return Program.XmlDurationConverter.ConvertTo(RefreshRate); }
				set { RefreshRate = (TimeSpan)Program.XmlDurationConverter.ConvertFrom(value); }
			}
			/// <summary>
			/// Tje time between full refreshes
			/// </summary>
			[XmlIgnore]
			public TimeSpan FullRefreshRate
			{
				get { return fullRefreshRate; }
				set { fullRefreshRate = value; }
			}
			/// <summary>
			/// Serialised value for the FullRefreshRate property
			/// </summary>
			[XmlElement("FullRefreshRate", DataType="duration")]
			public String FullRefreshRateString
			{
				get { return Program.XmlDurationConverter.ConvertTo(FullRefreshRate); }
				set { FullRefreshRate = (TimeSpan)Program.XmlDurationConverter.ConvertFrom(value); }
			}
			/// <summary>
			/// Date of last full refresh
			/// </summary>
			public DateTime LastFullScrape
			{
				get { return lastFullScrape; }
				set { lastFullScrape = value; }
			}
		}

		/// <summary>
		/// The file in the data folder the module's Data is kept in
		/// </summary>
		public const string SettingsFileName = "DataInput.xml";

		/// <summary>
		/// The file in the data folder the gatherers are kept in
		/// </summary>
		public const string GatherersFileName = "DataInput_ComEnd.xml";

		private Timer timer;
		private ButtonItem cmdUpdateData;

		private List<IDataGatherer> gatherers;

		private TimeSpan? gatherPeriod;
		private DateTime? lastCheck;
		private bool? automaticGathering;
		private TimeSpan? refreshRate;
		private TimeSpan? fullRefreshRate;

		private List<Type> availableGatherers;

		private bool checkExtraChannels = false;

		private object scrapingLock = new object();
		private bool isAutomatic;

		/// <summary>
		/// Construct the DataInputModule
		/// </summary>
		public DataInputModule()
		{ }

		/// <summary>
		/// Get the current instance of DataInputModule
		/// </summary>
		public static DataInputModule Current
		{
			get { return (DataInputModule)Program.Modules[typeof(DataInputModule)]; }
		}

		/// <summary>
		/// Load and initialise data input module
		/// </summary>
		public void Initialise()
		{
			cmdUpdateData = (ButtonItem)Program.RibbonMenu.NormelorToolbar.Items["cmdUpdateData"];
			cmdUpdateData.Click += new EventHandler(cmdUpdateData_Click);

			isAutomatic = true;
			LoadSettings();

			System.Threading.Thread loadThread = new System.Threading.Thread(LoadData);
			loadThread.Start();
			loadThread.Join();

			timer = new Timer();

			TimeSpan minDiff = TimeSpan.FromDays(1);
			if (ViewingModule.Current.CardInfo != null)
				foreach (NorveRa.TVCard card in ViewingModule.Current.CardInfo)
					if (card.Enabled)
					{
						TimeSpan diff = (DateTime.Now - ViewingModule.Current.LastViewed).Duration();
						if (diff < minDiff)
							minDiff = diff;
					}

			timer.Interval = (int)RefreshRate.TotalMilliseconds;
			if (minDiff.TotalMilliseconds < timer.Interval)
				timer.Interval = (int)minDiff.TotalMilliseconds + 2000;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start();

			BeginRefresh();
		}

		private void LoadData()
		{
			LoadGatherers();
		}

		/// <summary>
		/// Takes the settings of the module's file in the data folder, or the defaults
		/// </summary>
		private void LoadSettings()
		{
			Data data = Utilities.Serialization.Load<Data>(SettingsFileName) ?? new Data();
			automaticGathering = data.AutomaticGathering;
			refreshRate = data.RefreshRate;
			fullRefreshRate = data.FullRefreshRate;
		}

		/// <summary>
		/// Stop the module and shutdown any current scrapes
		/// </summary>
		public void Shutdown()
		{
			ThreadPool.SmartThreadPool.WaitForIdle();
			EndScrapeData(null);
		}

		/// <summary>
		/// The guide data page: the gatherers in use
		/// </summary>
		/// <returns></returns>
		public System.Windows.Forms.Control GetConfig()
		{
			return new Configuration.GatherersConfiguration(this, SaveGatherers);
		}

		/// <summary>
		/// Current list of data gatherers being used
		/// </summary>
		public List<IDataGatherer> Gatherers
		{
			get { return gatherers; }
		}
		/// <summary>
		/// Range of days to gather data for
		/// </summary>
		public TimeSpan GatherPeriod
		{
			get { return gatherPeriod.GetValueOrDefault(); }
			set { gatherPeriod = value; }
		}
		/// <summary>
		/// Date of last full scrape
		/// </summary>
		public DateTime LastCheck
		{
			get { return lastCheck.GetValueOrDefault(); }
			set { lastCheck = value; }
		}
		/// <summary>
		/// True if data is automatically gathered in the background
		/// </summary>
		public bool AutomaticGathering
		{
			get { return automaticGathering.GetValueOrDefault(); }
			set
			{
				automaticGathering = value;
			}
		}
		/// <summary>
		/// The time between partial refreshes
		/// </summary>
		public TimeSpan RefreshRate
		{
			get { return refreshRate.GetValueOrDefault(); }
			set { refreshRate = value; }
		}
		/// <summary>
		/// The time between full refreshes
		/// </summary>
		public TimeSpan FullRefreshRate
		{
			get { return fullRefreshRate.GetValueOrDefault(); }
			set { fullRefreshRate = value; }
		}
		/// <summary>
		/// All gatherer types seen during initalisation
		/// </summary>
		public List<Type> AvailableGatherers
		{
			get
			{
				if (availableGatherers == null)
					availableGatherers = GetAvailableGatherers();
				return availableGatherers;
			}
		}
		private List<Type> GetAvailableGatherers()
		{
			List<Type> available = new List<Type>();
			foreach (GathererAttribute gatherer in Program.FindAssemblyAttributes<GathererAttribute>())
				available.Add(gatherer.Type);
			return available;
		}
        /// <summary>
        /// Check if the module is paused
        /// </summary>
        public bool IsPaused
        {
            get
            {
                if (timer == null)
                    return false;
                return !timer.Enabled;
            }
            set
            {
                if (timer == null)
                    return;
                timer.Enabled = !value;
            }
        }

        public List<Channel> GetExtraChannels()
        {
            List<Channel> extraChannels = new List<Channel>();

            foreach (IDataGatherer gatherer in gatherers)
            {
                try
                {
                    foreach (Channel channel in gatherer.Channels)
                    {
                        if (Program.ChannelModule.FindChannel(channel) == null)
                        {
                            extraChannels.Add(channel);
                        }
                    }
                }
                catch (Exception)
                { }
            }
            return extraChannels;
        }
		/// <summary>
		/// Import new data from file
		/// </summary>
		/// <param name="filename">Path of file to import</param>
		/// <returns>List of types that provided the import information</returns>
		public List<Type> Import(String filename)
		{
			List<Type> gathererTypes = new List<Type>();

			using (XmlReader reader = XmlReader.Create(filename))
			{
				while (!reader.EOF)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName.Equals("items"))
					{
						if (!reader.MoveToAttribute("gatherer"))
							throw new ImportException("Attribute \"gatherer\" not specified.");

						Type gathererType = Program.FindType(reader.Value);
						reader.MoveToElement();
						// The gatherer is the element inside <items>
						if (gathererType == null || reader.IsEmptyElement || !reader.ReadToDescendant(gathererType.Name))
						{
							reader.Skip();
							continue;
						}

						XmlSerializer serializer = new XmlSerializer(gathererType);
						IDataGatherer gatherer = (IDataGatherer)serializer.Deserialize(reader.ReadSubtree());
						gathererTypes.Add(gathererType);

						foreach (ShowRegion region in gatherer.GetRegions())
							ShowCacheModule.Current.RemoveShows(region, false);

						List<Show> shows = gatherer.GatherShows(null, false, new ProgressInfo(TaskbarManager.Instance));
						foreach (Show show in shows)
							ShowCacheModule.Current.AddShow(show);
						ShowCacheModule.Current.TrimShows();
						AddGatherer(gatherer);
					}
					else
						reader.Read();
				}
			}

			return gathererTypes;
		}

		/// <summary>
		/// Asks the user for a source specification file and imports it
		/// </summary>
		/// <param name="typeFullName">The full name of the gatherer type chosen</param>
		public void SetupAndImportXmlSourceSpecification(string typeFullName)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "Import a source specification";
				dialog.Filter = "Source specifications (*.xml)|*.xml|All files (*.*)|*.*";
				if (dialog.ShowDialog() != DialogResult.OK)
					return;
				try
				{
					Import(dialog.FileName);
				}
				catch (Exception e)
				{
					Log.WriteError(e, "Importing {0}", dialog.FileName);
					MelvaTec.Forms.MessageBox.Show("The source specification could not be imported: " + e.Message, "Import", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Add a new gatherer to the list
		/// </summary>
		/// <param name="gatherer">Gatherer to add</param>
		public void AddGatherer(IDataGatherer gatherer)
		{
			gatherers.Add(gatherer);
			SaveGatherers();

			BeginRefresh();
		}

		private void timer_Tick(object sender, EventArgs args)
		{
			if (!timer.Enabled || !AutomaticGathering || ThreadPool.IsAnyThreadWorking)
				return;

			TimeSpan? bestDiff = null;
			foreach (NorveRa.TVCard card in ViewingModule.Current.CardInfo)
			{
				if (!card.Enabled)
					continue;

				TimeSpan diff = (DateTime.Now - ViewingModule.Current.LastViewed).Duration();
				if (!bestDiff.HasValue || diff < bestDiff)
					bestDiff = diff;
			}

            IDataGatherer nextGatherer = null;
            List<ShowRegion> nextRegions = null;

            foreach (IDataGatherer gatherer in gatherers)
            {
                List<ShowRegion> regions = ValidRegions(gatherer, false, 0);
                if (regions == null || regions.Count == 0)
                    continue;

                if (nextRegions == null)
                {
                    nextGatherer = gatherer;
                    nextRegions = regions;
                }
                else if (regions[0].StartTime < nextRegions[0].StartTime)
                {
                    nextGatherer = gatherer;
                    nextRegions = regions;
                }
            }

            if (nextRegions == null)
                return;

#if DEBUG
            Debug.Assert(nextGatherer != null);
            Debug.Assert((nextRegions != null) && (nextRegions.Count > 0));
#endif

            TimeSpan difference = nextRegions[0].StartTime - DateTime.Now;

			// The time left of the gather period since the guide was last viewed, or since it ran out; at most 15 minutes
			if (timer.Interval != (int)Math.Min(TimeSpan.FromMinutes(15).TotalMilliseconds, ((TimeSpan)gatherPeriod - (DateTime.Now - ViewingModule.Current.LastViewed)).Duration().TotalMilliseconds))
			    timer.Interval = (int)Math.Min(TimeSpan.FromMinutes(15).TotalMilliseconds, ((TimeSpan)gatherPeriod - (DateTime.Now - ViewingModule.Current.LastViewed)).Duration().TotalMilliseconds);
			timer.Interval += 100;
			if (difference < TimeSpan.FromMinutes(2) &&
				((!bestDiff.HasValue) || (((DateTime.Now - ViewingModule.Current.LastViewed).Duration()) >= bestDiff.Value)))
			{
				timer.Enabled = false;
				BeginScrapeData(null);
			}
		}

		/// <summary>
		/// Flush any extra channels names scrapped so far
		/// </summary>
		public void CheckExtraChannels()
		{
			checkExtraChannels = true;

			BeginRefresh();
		}

		private void LoadGatherers()
		{
			String path;

			try
			{
				path = Program.ProgramRegistry.GetValue("Gatherers", "ComEnd").ToString();
			}
			catch (Exception)
			{
				path = Path.Combine(Utility.DataFolder, GatherersFileName);
			}

			gatherers = new List<IDataGatherer>();
			try
			{
				datagatherers.ComputerEnd ce = new datagatherers.ComputerEnd(path);
				gatherers.AddRange(ce.Services);
			}
			catch (Exception e)
			{
				Log.WriteError(e, "The gatherers of {0} could not be read", path);
			}
        }
		private void SaveGatherers()
		{
			string path = Path.Combine(Utility.DataFolder, GatherersFileName);
			Program.ProgramRegistry.CreateSubKey("Gatherers").SetValue("ComEnd", path);
			datagatherers.ComputerEnd ce = new datagatherers.ComputerEnd();
			ce.Services = gatherers.ToArray();
			ce.Save(path);
		}

		private void cmdUpdateData_Click(Object sender, EventArgs args)
		{
			ScrapeDataUserInitiated();
		}

		/// <summary>
		/// Scrape data from gatherers in response to user request
		/// </summary>
		public void ScrapeDataUserInitiated()
		{
			ThreadPool.SmartThreadPool.WaitForIdle();
			EndScrapeData(null);

			isAutomatic = false;
			BeginRefresh();
		}
		/// <summary>
		/// Begin refreshing show data
		/// </summary>
		public void BeginRefresh()
		{
			if (gatherPeriod == null)
			{
				DateTime[] nextUpdateTimes = new DateTime[ViewingModule.Current.Networks.Count];
				for (int i = 0; i < ViewingModule.Current.Networks.Count; ++i)
					nextUpdateTimes[i] = DateTime.MaxValue;
				List<ShowRegion> shows = ShowRegionDB.Get(ViewingModule.Current.Networks, nextUpdateTimes);
				if (shows.Count > 0)
					gatherPeriod = shows[0].EndTime - DateTime.Now;
				else
					gatherPeriod = TimeSpan.FromDays(1);
			}

			if (lastCheck == null)
				lastCheck = DateTime.Now;

			if (!AutomaticGathering && isAutomatic)
				return;

			timer.Enabled = false;

			if ((DateTime.Now - LastCheck) > FullRefreshRate)
			{
				LastCheck = DateTime.Now;
				checkExtraChannels = true;
			}

			if (gatherers.Count == 0)
				return;

			BeginScrapeData(null);
		}

		private Object BeginScrapeData(Object state)
		{
			MelvaTec.Forms.ProgressInfo progressInfo = new ProgressInfo(TaskbarManager.Instance);
			progressInfo.BarStyle = MelvaTec.Forms.ProgressBarStyle.Marquee;
			Program.RibbonMenu.StartTaskbarProgress(progressInfo);
			bool userInitiated = !isAutomatic;
			isAutomatic = true;
			cmdUpdateData.Enabled = false;

			// The gathering runs in the background and ends on the main window's thread, through
			// its window (made now when the modules start before it is shown)
			IntPtr window = Program.MainForm.Handle;
			ThreadPool.SmartThreadPool.QueueWorkItem(new WorkItemCallback(
				delegate(Object innerState)
				{
					return ScrapeData(userInitiated, progressInfo);
				}), null, delegate(IWorkItemResult item)
				{
					Program.MainForm.BeginInvoke(new MethodInvoker(delegate
					{
						Program.RibbonMenu.StopTaskbarProgress(progressInfo);
						EndScrapeData(item);
					}));
				}, CallToPostExecute.Always);

			return null;
		}

		private void EndScrapeData(IWorkItemResult result)
		{
			try
			{
				if (result != null && result.IsAlive)
				{
					result.Cancel();
					result.GetResult();
				}

				// Pausing times
				if (timer != null)
					timer.Enabled = AutomaticGathering;
				cmdUpdateData.Enabled = true;

				TimeSpan? newTime = gatherPeriod;

				foreach (NorveRa.TVCard card in ViewingModule.Current.CardInfo)
				{
					if (!card.Enabled)
						continue;

					TimeSpan diff = (DateTime.Now - ViewingModule.Current.LastViewed).Duration();

					if ((newTime == null) || (diff < newTime))
						newTime = diff;
				}

				if (newTime != null)
					timer.Interval = (int)((TimeSpan)newTime).TotalMilliseconds;
			}
			catch (Exception)
			{ }
			finally
			{
				Program.ModuleManager.CheckException(new AutoInputModuleException());
				// The guide reads its shows again
				MainForm form = MainForm.Current;
				if (form != null && form.IsHandleCreated && !form.IsDisposed)
					form.BeginInvoke(new MethodInvoker(delegate
					{
						if (!form.IsDisposed)
							form.Schedule.JumpTo(form.Schedule.CurrentTime);
					}));
			}
		}

		/// <summary>
		/// Scrape new data from a single data gatherer
		/// </summary>
		/// <param name="gatherer">Gatherer to scrape data from</param>
		/// <param name="userInitiated">True if the scrape was an explicit user request</param>
		public void ScrapeData(IDataGatherer gatherer, Boolean userInitiated)
		{
			MelvaTec.Forms.ProgressInfo progressInfo = new ProgressInfo(TaskbarManager.Instance);
			progressInfo.BarStyle = MelvaTec.Forms.ProgressBarStyle.Marquee;
			Program.RibbonMenu.StartTaskbarProgress(progressInfo);

			while (ThreadPool.SmartThreadPool.WorkItemsCount >= 1)
				ThreadPool.SmartThreadPool.WaitForIdle();

			ThreadPool.SmartThreadPool.QueueWorkItem(
				new WorkItemCallback(delegate {
					return ScrapeData(gatherer, userInitiated, progressInfo);
				}));
		}
		private int ScrapeData(Boolean userInitiated, ProgressInfo progressInfo)
		{
			int found = 0;
            int index = 0;

			List<IDataGatherer> always = new List<IDataGatherer>(gatherers);
			List<IDataGatherer> onlyBest = new List<IDataGatherer>();

			if ((Program.DebugLevel & DebugLevel.DebugOnlyGatherService) == DebugLevel.DebugOnlyGatherService)
			{
				// If we can, use the first service as supplying all services
				if (gatherers.Count > 0)
				{
					always.Clear();
					onlyBest.Add(gatherers[0]);
				}
			}

			foreach (IDataGatherer gatherer in always)
			{
				DateTime start = DateTime.Now;
                ProgressInfo gathererProgress = progressInfo.Copy();
				gathererProgress.StartImage = gatherer.Image;

				ShowCacheModule showCache = ShowCacheModule.Current;

				Stopwatch timer = Stopwatch.StartNew();

				// Determine networks we want to access
				List<NorveRa.Network> networks = new List<NorveRa.Network>(ViewingModule.Current.Networks);
                networks.RemoveAll(new Predicate<NorveRa.Network>(delegate(NorveRa.Network network)
                {
                    return showCache.BadRegions.Exists(delegate(ShowRegion region)
                    {
                        return (region.Network == network) && (!region.IsCheckable);
                    });
                }));

                // Determine regions we don't want to return
                List<ShowRegion> regions = gatherer.GetRegions();
                List<ShowRegion> badRegions = showCache.BadRegions;
				regions.RemoveAll(new Predicate<ShowRegion>(delegate(ShowRegion region)
                {
                    if (region.Network != null)
                        return (!networks.Contains(region.Network));

                    return badRegions.Exists(delegate(ShowRegion badRegion)
                    {
                        return (badRegion.Network == null) && (!badRegion.IsCheckable) && (ExpandedRegion.Equals(badRegion, region));
                    });
                }));
                                
				// Scrape the data
				List<Show> shows;
				try
				{
					shows = gatherer.GatherShows(regions, userInitiated, gathererProgress);
				}
				catch (Exception e)
				{
					DebugException.CheckException(e);
					continue;
				}

                    Program.IndexLog.InfoFormat("{0} returned {1} programs.", gatherer.Name, shows.Count);

                Dictionary<ExpandedRegion, List<Show>> foundShows = new Dictionary<ExpandedRegion, List<Show>>();
				foreach (Show show in shows)
				{
                    if ((!showCache.ContainsBad(show)) && (show.Channel != null))
                    {
                        ExpandedRegion region = new ExpandedRegion(show);
                        if (!foundShows.ContainsKey(region))
                            foundShows.Add(region, new List<Show>());
                        foundShows[region].Add(show);
                    }

                    if (++found % 200 == 0)
                        Program.IndexLog.InfoFormat("{0} has been running for {1} seconds.", gatherer.Name, (DateTime.Now - start).Duration().TotalSeconds);
				}

                timer.Stop();
                    Program.IndexLog.InfoFormat("{0} has been parsing for {1} seconds.", gatherer.Name, timer.ElapsedMilliseconds / 1000.0);
                timer.Reset();

                gathererProgress.FinishImage = gatherer.Image;
                index = 0;

                foreach (ExpandedRegion region in foundShows.Keys)
                {
                    gathererProgress.Value++;

                    index += foundShows[region].Count;
                    while (index >= 10)
                    {
                        gathererProgress.FinishImage = gatherer.Image;
                        index -= 10;
                    }

                    timer.Start();
                    showCache.AddShows(region, foundShows[region]);
                    timer.Stop();
                        Program.IndexLog.InfoFormat("{0} has put the programs into the database for {1} seconds.", gatherer.Name, timer.ElapsedMilliseconds / 1000.0);
                    timer.Reset();
                }
			}

			foreach (IDataGatherer gatherer in onlyBest)
			{
				// Determine networks we want to access
				List<NorveRa.Network> networks = new List<NorveRa.Network>(ViewingModule.Current.Networks);

                // Determine regions we don't want to return
                List<ShowRegion> regions = gatherer.GetRegions();
                regions.RemoveAll(new Predicate<ShowRegion>(delegate(ShowRegion region)
                {
                    if (region.Network != null)
                        return (!networks.Contains(region.Network));
                    return false;
                }));

                // Scrape the data
				List<Show> shows;
				try
				{
					shows = gatherer.GatherShows(regions, userInitiated, progressInfo);
				}
				catch (Exception)
				{ continue; }
				foreach (Show show in shows)
					ShowCacheModule.Current.AddShow(show);
				found += shows.Count;
			}

			return found;
		}

		static IEnumerable<ShowRegion> ReallyValidRegions(ICollection<ShowRegion> regions, bool oldShows)
		{
			foreach (ShowRegion region in regions)
			{
				if (ChannelInfoModule.Current.IsChannelBlacklisted(region.Channel))
					continue;

				IEnumerable<ShowRegion> others = FindTimeOverlaps(regions, region);

				if (others != null)
				{
					// Firstly, we're only interested in shows with more then x minutes left
					DateTime startTime = DateTime.Now + TimeSpan.FromMinutes(5);
					DateTime endTime = DateTime.MaxValue;

					foreach (ShowRegion other in others)
					{
						if (other.Channel == null)
							continue;
						if (!oldShows)
						{
							if ((other.PartialEnd > startTime) && (other.PartialEnd < endTime))
								endTime = other.PartialEnd;
							if ((other.FullEnd > startTime) && (other.FullEnd < endTime))
								endTime = other.FullEnd;
						}
					}

					yield return new ShowRegion(region.Network, region.Channel, region.StartTime, endTime, region.IsLocalChannel, DateTime.MaxValue, DateTime.MaxValue);
				}
			}
		}

		private static IEnumerable<ShowRegion> FindTimeOverlaps(IEnumerable<ShowRegion> needed, ShowRegion with)
		{
			foreach (ShowRegion need in needed)
			{
				if (need.Channel == null)
					continue;
				if (need.StartTime <= with.StartTime)
					continue;

				if (need.StartTime > with.EndTime)
					continue;

				yield return need;
			}
		}

        private List<ShowRegion> ValidRegions(IDataGatherer gatherer, bool oldShows, int minutes)
        {
            ShowCacheModule showCache = ShowCacheModule.Current;
            List<NorveRa.Network> networks = new List<NorveRa.Network>(ViewingModule.Current.Networks);

            List<ShowRegion> regions = new List<ShowRegion>(gatherer.GetRegions());

            regions.RemoveAll(new Predicate<ShowRegion>(
                    delegate(ShowRegion region)
                    {
                        if (!((region.Network == null) || networks.Contains(region.Network)))
                            return true;
                        List<ShowRegion> badRegions = showCache.BadRegions;
                        return badRegions.Exists(
                            delegate(ShowRegion badRegion)
                            {
                                return (badRegion.Network == null) && (badRegion.Network == region.Network) &&
                                    (!badRegion.IsCheckable) && (ExpandedRegion.Equals(badRegion, region));
                            });
                    }));

            MelvaTec.Util.TvUtil.ChannelsChange datesChange = new MelvaTec.Util.TvUtil.ChannelsChange(DateTime.Now.AddDays(10), DateTime.MinValue, null);

            List<ShowRegion> needed = ReallyValidRegions(regions, oldShows).ToList();
            needed.RemoveAll(
                delegate(ShowRegion need)
                {
                    DateTime needEndTime = oldShows ? need.FullEnd : need.PartialEnd;
                    return (needEndTime != DateTime.MaxValue) && (needEndTime > datesChange.Items[0].Date) &&
                            (!needEndTime.Add(-(DateTime.Now - datesChange.Items[0].Date)).IsReached(need.StartTime, TimeSpan.FromMinutes(minutes)));
                });
            needed.Sort();
            return needed;
        }

		/// <summary>
		/// Scrape new data from a single data gatherer
		/// </summary>
		/// <param name="gatherer">Gatherer to scrape data from</param>
		/// <param name="userInitiated">True if the scrape was an explicit user request</param>
		/// <param name="progressInfo">Used to display progress to the user</param>
		private int ScrapeData(IDataGatherer gatherer, Boolean userInitiated, ProgressInfo progressInfo)
		{
            int found = 0;
            int index = 0;

            Stopwatch timer = new Stopwatch();

            DateTime start = DateTime.Now;
            
            progressInfo.StartImage = gatherer.Image;

            ShowCacheModule showCache = ShowCacheModule.Current;

            timer.Start();

            // Determine regions we don't want to return
            List<ShowRegion> regions = ValidRegions(gatherer, false, MelvaTec.Util.TvUtil.TechDescriptionTime * 4);

            timer.Stop();
                Program.IndexLog.InfoFormat("{0} has got regions for {1} seconds.", gatherer.Name, timer.ElapsedMilliseconds / 1000.0);
            timer.Reset();

            // Scrape the data
            List<Show> shows;
            if ((regions == null) || (regions.Count == 0))
                return 0;
            try
            {
                shows = gatherer.GatherShows(regions, userInitiated, progressInfo);
            }
            catch (Exception e)
            {
                DebugException.CheckException(e);
                return 0;
            }

                Program.IndexLog.InfoFormat("{0} returned {1} programs.", gatherer.Name, shows.Count);

            timer.Start();

            Dictionary<ExpandedRegion,List<Show>> foundShows = new Dictionary<ExpandedRegion, List<Show>>();
            foreach (Show show in shows)
            {
                if ((!showCache.ContainsBad(show)) && (show.Channel != null))
                {
                    ExpandedRegion region = new ExpandedRegion(show);
                    if (!foundShows.ContainsKey(region))
                        foundShows.Add(region, new List<Show>());
                    foundShows[region].Add(show);
                }

                if (++found % 200 == 0)
                    Program.IndexLog.InfoFormat("{0} has been running for {1} seconds.", gatherer.Name, (DateTime.Now - start).Duration().TotalSeconds);
            }
            
            timer.Stop();
                Program.IndexLog.InfoFormat("{0} has been parsing for {1} seconds.", gatherer.Name, timer.ElapsedMilliseconds / 1000.0);
            timer.Reset();

            progressInfo.FinishImage = gatherer.Image;
            index = 0;

            foreach (ExpandedRegion region in foundShows.Keys)
            {
                progressInfo.Value++;

                index += foundShows[region].Count;
                while (index >= 10)
                {
                    progressInfo.FinishImage = gatherer.Image;
                    index -= 10;
                }
                
                timer.Start();
                showCache.AddShows(region, foundShows[region]);
                timer.Stop();
                    Program.IndexLog.InfoFormat("{0} has put the programs into the database for {1} seconds.", gatherer.Name, timer.ElapsedMilliseconds / 1000.0);
                timer.Reset();
            }

			return found;
		}
	}
}
