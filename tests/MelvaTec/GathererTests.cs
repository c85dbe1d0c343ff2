/*
 * Drives the program's Update Data button with each kind of guide-data gatherer, using a local web
 * server process and the recording service, and then checks the show cache and the painted guide.
 * Each test goes through Gather. Gather replaces the user's channels and the module's gatherers,
 * clicks the button by reflection, closes any modal message box from a timer, and then waits until
 * the button is enabled again and no pool thread is working. StartProgram sets form, web and
 * updateData once, and every test shares them. The module singletons that tests change persist
 * from test to test, so each test sets the state it relies on itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec;
using MelvaTec.Controls;
using MelvaTec.Data;
using MelvaTec.Modules;
using MelvaTec.Modules.Gatherers;
using NorveRa;
using NUnit.Framework;
using Tests.CalneRix;
using Program = MelvaTec.Program;
using ThreadPool = MelvaTec.Modules.ThreadPool;
using Timer = System.Windows.Forms.Timer;

namespace Tests.MelvaTec {
	/// <summary>
	/// Guide data: Update Data with each gatherer, against the web stand-in and the recording service.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
	public class GathererTests {
		private MainForm form;
		private WebServerProcess web;
		/// <summary>
		/// The module's private Update Data button. WaitForGathering polls its Enabled state as the
		/// sign that a gathering has finished.
		/// </summary>
		private ButtonItem updateData;

		/// <summary>
		/// The modules start once per process: when FrontEndTests has run (and closed its window), a new
		/// main window stands over the same modules.
		/// </summary>
		[OneTimeSetUp]
		public void StartProgram() {
			web = new WebServerProcess();
			// When the modules are already initialised, Program.Start is not run a second time,
			// and a new MainForm is built over them instead.
			form = ModuleManager.Current.IsInitialised ? new MainForm() : Program.Start();
			form.Show();
			// This reads a private field by name, so renaming cmdUpdateData in DataInputModule
			// breaks every test in this fixture.
			updateData = (ButtonItem)Field(DataInputModule.Current, "cmdUpdateData");
			FrontEndTests.Pump(300);
		}

		[OneTimeTearDown]
		public void StopWebServer() {
			// Their sources go with the web stand-in: a later user's gathering would show their errors.
			DataInputModule.Current.Gatherers.Clear();
			// The gatherers are cleared before the server stops, because their sources point at
			// it.
			web.Dispose();
			form.Hide();
		}

		[Test]
		public void UpdateDataWithXmlTvFromTheWebAndAFileFillsTheGuide() {
			// Builds an XMLTV document with 250 half-hour programmes, starting at local midnight
			// yesterday. Each time is written in UTC with a +0000 offset, so it reads back as the
			// same instant. 250 × 30 min is 125 hours, which fits inside the seven-day window
			// queried below.
			StringBuilder file = new StringBuilder("<tv><channel id='local'><display-name>Local</display-name></channel>");
			DateTime start = DateTime.Now.Date.AddDays(-1);
			for (int i = 0; i < 250; i++) {
				file.AppendFormat("<programme start='{0:yyyyMMddHHmmss} +0000' stop='{1:yyyyMMddHHmmss} +0000' channel='local'><title>Local {2}</title></programme>",
					start.AddMinutes(30 * i).ToUniversalTime(), start.AddMinutes(30 * i + 30).ToUniversalTime(), i);
			}
			string path = Path.Combine(Utility.DataFolder, "local.xml.gz");
			// The file is gzip-compressed, so the file gatherer must read a .gz source.
			using (GZipStream zip = new GZipStream(File.Create(path), CompressionMode.Compress)) {
				byte[] bytes = Encoding.UTF8.GetBytes(file.Append("</tv>").ToString());
				zip.Write(bytes, 0, bytes.Length);
			}
			Channel one = new Channel("4164", "Stand-in One");
			Channel local = new Channel("local", "Local");
			// The first channel's shows come from the server's xmltv.xml and the second channel's
			// only from the local file, so the guide check covers both sources in one gathering.
			Gather(new[] { one, local }, null, new XmlTvGatherer { Source = web.BaseUrl + "xmltv.xml" }, new XmlTvGatherer { Source = path });

			// All 250 programmes must be in the cache, a count beyond the 200 named in the
			// message.
			Assert.AreEqual(250, ShowCacheModule.Current.GetShows(local, start, start.AddDays(7)).Count, "every show of the file, past 200");
			AssertInTheGuide(one, local);
		}

		[Test]
		public void AnXmlTvSourceThatAnswers404ShowsTheGatherersMessage() {
			string message = null;
			// An empty channel list is used. The callback receives the message box text; a null
			// callback would make Gather fail the test instead.
			Gather(new Channel[0], delegate(string text) { message = text; }, new XmlTvGatherer { Source = web.BaseUrl + "missing.xml" });
			Assert.AreEqual("The guide data source could not be found (HTTP 404 NotFound).", message);
			// After the error the button is enabled again and the main window is still shown.
			Assert.IsTrue(updateData.Enabled && form.Visible, "the program goes on");
		}

		[Test]
		public void UpdateDataWithTheD1GridGivesEachShowItsChannelAndEnd() {
			// The D1 gatherer reads its page address from this app setting, so it is pointed at
			// the server's HTML page.
			RunningProgram.SetAppSetting("D1GridUrl", web.BaseUrl + "XMLTVGrid_noIMDB.html");
			Channel one = new Channel("Test Stand-in One", null);
			Gather(new[] { one }, null, new D1Gatherer());

			List<Show> shows = ShowCacheModule.Current.GetShows(one, DateTime.Today, DateTime.Today.AddDays(1));
			Assert.That(shows.Count, Is.GreaterThan(1));
			Assert.That(shows.TrueForAll(s => s.Channel.Equals(one) && s.EndTime > s.StartTime), "channel and end");
			AssertInTheGuide(one);

			// A column of no channel before the channels', two channels at one time, and a row with an empty time continuing the row above
			string grid = Path.Combine(Utility.DataFolder, "grid.html");
			// Two rows per time: the first carries the titles and the second, with "About" cells,
			// follows at the same time. Traced to the expected set: "08:00:00 PM" gives hour 20
			// and "09:00:00 PM" gives hour 21. The Radio column gives no show, the "About" rows
			// add none, and Test B's Film drama, repeated at both times, counts once.
			string row = "<tr><td>{0}</td><td>Radio show</td><td>{1}</td><td>Film drama</td><td>{0}</td></tr><tr><td>{0}</td><td>Radio talk</td><td>About {1}</td><td>About the film</td></tr>\n";
			File.WriteAllText(grid, "<html>\n<table>\n<tr><td>Time</td><td>Radio</td><td>Test A</td><td>Test B</td></tr>\n" + string.Format(row, "08:00:00 PM", "News : Local")
				+ "<tr><td></td><td></td><td></td><td></td><td></td></tr>\n" + string.Format(row, "09:00:00 PM", "Quiz : Final") + "</table>");
			RunningProgram.SetAppSetting("D1GridUrl", grid);
			// The gatherer is called directly with null arguments, so the result is checked
			// without the button or the cache.
			shows = new D1Gatherer().GatherShows(null, false, null);
			CollectionAssert.AreEquivalent(new[] { "Test A 20 News : Local", "Test A 21 Quiz : Final", "Test B 20 Film drama" },
				shows.ConvertAll(s => s.Channel.Name + " " + s.StartTime.Hour + " " + s.Title));
		}

		[Test]
		public void UpdateDataWithTheBroadcastGuideReadsItThroughTheService() {
			// The user's networks are replaced by a single one before the broadcast gatherer runs.
			UserSettings.Current.Networks.Clear();
			UserSettings.Current.Networks.Add(new Network(Guid.NewGuid(), "Stand-in Terrestrial", new TuningInfo(506000, 8)));
			EpgGatherer gatherer = new EpgGatherer();
			Channel one = new Channel("Stand-in One", null);
			string message = null;
			Gather(new[] { one }, delegate(string text) { message = text; }, gatherer);
			// With the service not yet started, the gathering must report this through a message
			// box.
			StringAssert.StartsWith("The recording service is not running", message);

			using (Process service = ServiceTests.StartService(Path.Combine(TestContext.CurrentContext.TestDirectory, "tuners.xml"))) {
				try {
					// Waits, with a limit of 30, until the manager is available and reachable
					// before gathering again.
					FrontEndTests.WaitUntil(() => global::CalneRix.Manager.IsManagerAvailable && ServiceTests.Reachable(global::CalneRix.Manager.GetManager()), 30);
					Gather(new[] { one }, null, gatherer);
				} finally {
					// Stopping happens in finally, so the service process ends even when the wait
					// or the gathering throws.
					ServiceTests.StopService(service);
				}
			}
			// The shows are read after the service has stopped, so they must already be in the
			// cache.
			Assert.That(ShowCacheModule.Current.GetShows(one, DateTime.Now, DateTime.Now.AddHours(3)).Exists(s => s.Title == "Garden Hour"));
			Assert.That(gatherer.LastScan, Is.EqualTo(DateTime.Now).Within(TimeSpan.FromMinutes(2)));
			AssertInTheGuide(one);
		}

		[Test]
		public void ImportingASourceSpecificationAddsAndSavesItsGatherer() {
			string spec = Path.Combine(Utility.DataFolder, "spec.xml");
			// The specification names the gatherer type and its properties. Username is checked on
			// the saved copy, not on the added gatherer.
			File.WriteAllText(spec, "<specification><items gatherer='MelvaTec.Modules.Gatherers.XmlTvGatherer'><XmlTvGatherer><Source>" + web.BaseUrl + "xmltv.xml</Source><Username>me</Username></XmlTvGatherer></items></specification>");
			DataInputModule.Current.Gatherers.Clear();
			// Import returns the types of the gatherers it added, here exactly one.
			CollectionAssert.AreEqual(new[] { typeof(XmlTvGatherer) }, DataInputModule.Current.Import(spec));

			XmlTvGatherer added = (XmlTvGatherer)DataInputModule.Current.Gatherers[0];
			Assert.AreEqual(web.BaseUrl + "xmltv.xml", added.Source);
			// Reads the gatherers file back from disk to show that the import saved it, including
			// the username.
			IDataGatherer[] saved = new datagatherers.ComputerEnd(Path.Combine(Utility.DataFolder, DataInputModule.GatherersFileName)).Services;
			Assert.AreEqual("me", ((XmlTvGatherer)saved[0]).Username);
			// Waits until the button is enabled and the pool is idle, so that nothing set off here
			// runs into the next test.
			WaitForGathering();
		}

		[Test]
		public void DataInputRules() {
			// The automatic timer, after a gathering and on a tick over regions ending at DateTime.MaxValue
			Timer timer = (Timer)Field(DataInputModule.Current, "timer");
			Gather(new Channel[0], null, new XmlTvGatherer { Source = web.BaseUrl + "xmltv.xml" });
			// More than 60000 ms, that is, more than a minute before the next automatic run.
			Assert.That(timer.Interval, Is.GreaterThan(60000), "not a few seconds");
			Assert.IsNotEmpty(DataInputModule.Current.Gatherers[0].GetRegions());
			// Calls the private tick handler directly, with the timer as sender.
			Invoke(DataInputModule.Current, "timer_Tick", timer, EventArgs.Empty);
			Assert.That(timer.Interval, Is.GreaterThan(60000));
			// ... and when the guide's data ended longer ago than the gather period
			TimeSpan period = DataInputModule.Current.GatherPeriod;
			// Sets the period so that the last view is one day older than it. For example, a last
			// view ten days ago makes the period nine days.
			DataInputModule.Current.GatherPeriod = DateTime.Now - ViewingModule.Current.LastViewed - TimeSpan.FromDays(1);
			Invoke(DataInputModule.Current, "timer_Tick", timer, EventArgs.Empty);
			// The period is restored before the assertion, so a failure does not leave it changed.
			DataInputModule.Current.GatherPeriod = period;
			Assert.That(timer.Interval, Is.GreaterThan(60000));

			// Update Data once a full refresh is due, with automatic gathering off: one gathering, the user's
			FetchCounting counting = new FetchCounting { Source = web.BaseUrl + "xmltv.xml" };
			DataInputModule.Current.AutomaticGathering = false;
			// A last check two days ago makes a full refresh due for the click below.
			DataInputModule.Current.LastCheck = DateTime.Now.AddDays(-2);
			Gather(new Channel[0], null, counting);
			DataInputModule.Current.AutomaticGathering = true;
			// Exactly one fetch, with forceLoad true, which FetchCounting records for a user-asked
			// load.
			CollectionAssert.AreEqual(new[] { true }, counting.Fetches);

			// A bad gatherers file is logged and leaves no gatherers
			string file = Path.Combine(Utility.DataFolder, DataInputModule.GatherersFileName);
			// A truncated XML document, which LoadGatherers, run through reflection, must log and
			// then load nothing from.
			File.WriteAllText(file, "<root><gatherer type='MelvaTec.Modules.Gatherers.XmlTvGatherer'><Bad");
			Invoke(DataInputModule.Current, "LoadGatherers");
			Assert.IsEmpty(DataInputModule.Current.Gatherers);
			File.Delete(file);
		}


		/// <summary>
		/// Update Data with only these gatherers and these channels as the user's; a message box shown
		/// meanwhile is closed and its text handed to shown (null: none is expected).
		/// </summary>
		private void Gather(Channel[] channels, Action<string> shown, params IDataGatherer[] gatherers) {
			// Copies the array, so the user's channel list does not share it.
			UserSettings.Current.Channels = new List<Channel>(channels);
			// Moves the guide to now, so AssertInTheGuide finds the next shows inside its visible
			// start.
			form.Schedule.JumpTo(DateTime.Now);
			DataInputModule.Current.Gatherers.Clear();
			DataInputModule.Current.Gatherers.AddRange(gatherers);
			Timer timer = new Timer();
			timer.Interval = 200;
			// Runs every 200 ms on the UI thread. It closes the first modal form other than the
			// main window and hands its text on, or fails the test when no message was expected.
			timer.Tick += delegate {
				foreach (Form open in Application.OpenForms) {
					if (open != form && open.Modal) {
						string text = FrontEndTests.MessageText(open);
						open.Close();
						if (shown == null) {
							Assert.Fail(text);
						}
						shown(text);
						return;
					}
				}
			};
			timer.Start();
			// BaseItem.OnClick is non-public, so the click is raised by reflection.
			typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(updateData, null);
			WaitForGathering();
			timer.Dispose();
		}

		private void WaitForGathering() {
			Stopwatch watch = Stopwatch.StartNew();
			do {
				FrontEndTests.Pump(200);
			} while ((!updateData.Enabled || ThreadPool.IsAnyThreadWorking) && watch.Elapsed < TimeSpan.FromMinutes(3));
			// A last pump lets the guide repaint with the gathered data.
			FrontEndTests.Pump(300);
		}

		/// <summary>
		/// With the channels as the user's, the guide (re-read at the end of the gathering) shows the
		/// channel's next show in its row.
		/// </summary>
		private void AssertInTheGuide(params Channel[] channels) {
			// Row numbers follow the order of the channels array, which must match the user's
			// channel list that Gather set.
			EpgGridControl grid = (EpgGridControl)form.Schedule.Controls[0];
			for (int row = 0; row < channels.Length; row++) {
				// Takes the first show that starts after the grid's start time within the next two
				// hours.
				Show next = ShowCacheModule.Current.GetShows(channels[row], grid.StartTime.AddMinutes(1), grid.StartTime.AddHours(2)).Find(s => s.StartTime > grid.StartTime);
				Assert.IsNotNull(next, channels[row].Name);
				double hours = (next.StartTime - grid.StartTime).TotalHours;
				Show show;
				Channel channel;
				// Turns the show's start into a pixel point: x = ChannelWidth + hours × HourWidth
				// + 3 and y = HeaderHeight + row × RowHeight + 3. For example, a show 1.5 hours
				// after the grid start in row 1 gives x = ChannelWidth + 1.5 × HourWidth + 3. The
				// +3 puts the point just inside the show's block.
				Assert.IsTrue(grid.HitTest(new System.Drawing.Point(EpgGridControl.ChannelWidth + (int)(hours * EpgGridControl.HourWidth) + 3, EpgGridControl.HeaderHeight + row * EpgGridControl.RowHeight + 3), out show, out channel));
				Assert.AreEqual(next.Id, show == null ? Guid.Empty : show.Id, channels[row].Name);
			}
		}

		/// <summary>
		/// An XMLTV gatherer that notes each fetch's forceLoad: true when the user asked
		/// </summary>
		public class FetchCounting : XmlTvGatherer {
			public readonly List<bool> Fetches = new List<bool>();

			protected override bool GetFile(string path, bool forceLoad) {
				// The lock keeps adds from interleaving if fetches run on more than one thread.
				lock (Fetches) {
					Fetches.Add(forceLoad);
				}
				return base.GetFile(path, forceLoad);
			}
		}

		private static object Field(object target, string name) {
			// Only private instance fields are found. A wrong name gives null from GetField and
			// then a NullReferenceException.
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		private static void Invoke(object target, string method, params object[] args) {
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}
	}
}
