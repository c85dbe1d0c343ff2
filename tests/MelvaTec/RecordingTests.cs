/*
 * Drives the in-process front end against a CalneRix service process. OneTimeSetUp points the data
 * folder variable at a fresh directory, writes the tuner file there, starts the service and scans
 * each multiplex. Each scan yields a network, and each network's service becomes one channel that
 * the tests look up by name. Recording defaults are then set to that folder with zero buffers. The
 * tests share the manager, the service process and the RecordingModule singleton, and their Order
 * matters: the last one stops the service, and each earlier one cancels what it plans or starts.
 * Menus are rebuilt on every use so they show current state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalneRix;
using CalneRix.CardObjects;
using DevComponents.DotNetBar;
using MelvaTec;
using MelvaTec.Data;
using MelvaTec.Modules;
using NorveRa;
using NUnit.Framework;
using Tests.CalneRix;
using Program = MelvaTec.Program;
using Recording = MelvaTec.Data.Recording;

namespace Tests.MelvaTec {
	/// <summary>
	/// Recording from the guide's menus, against a service (mono CalneRix.exe) with two stand-in
	/// cards and three multiplexes; the channels are mapped to the services a scan found.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
	public class RecordingTests {
		/// <summary>
		/// Each multiplex carries exactly one service, so one scan of each frequency gives one
		/// network whose first service is the listed one. The test that fills both cards relies on
		/// there being exactly two cards. The test that checks the plan expects "One" to carry PMT
		/// PID 4164.
		/// </summary>
		private const string TunerFile = @"<tuners>
	<card name='Card A' devicePath='@device:pnp:\\?\standin#dvbt#a#{71985f48-1ca1-11d3-9cc8-00c04f7971e0}' />
	<card name='Card B' devicePath='@device:pnp:\\?\standin#dvbt#b#{71985f48-1ca1-11d3-9cc8-00c04f7971e0}' />
	<multiplex frequency='506000' bandwidth='8' networkId='9018' transportStreamId='4100' networkName='Test Network'>
		<service id='4164' name='One' type='1' pmtPid='4164' videoPid='601' audioPid='602' channelNumber='1' />
	</multiplex>
	<multiplex frequency='530000' bandwidth='8' networkId='9018' transportStreamId='8200' networkName='Test Network'>
		<service id='8261' name='Films' type='1' pmtPid='4301' videoPid='701' audioPid='702' channelNumber='3' />
	</multiplex>
	<multiplex frequency='554000' bandwidth='8' networkId='9018' transportStreamId='8300' networkName='Test Network'>
		<service id='8301' name='Third' type='1' pmtPid='4401' videoPid='801' audioPid='802' channelNumber='5' />
	</multiplex>
</tuners>";

		/// <summary>
		/// The data folder variable as it was before setup; teardown puts it back.
		/// </summary>
		private string oldFolder;
		private string folder;
		private Process service;
		private Manager manager;
		private MainForm form;
		/// <summary>
		/// Scanned channels keyed by service name ("One", "Films", "Third"), filled in setup and
		/// read by GuideShow.
		/// </summary>
		private readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

		[OneTimeSetUp]
		public void StartServiceAndProgram() {
			oldFolder = Environment.GetEnvironmentVariable(Utility.DataFolderVariable);
			// The variable must already be set, because Path.Combine throws on a null path; the
			// GUID keeps runs from sharing a folder.
			folder = Path.Combine(oldFolder, "record" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable(Utility.DataFolderVariable, folder);
			Directory.CreateDirectory(folder);
			DB.UpdateDatabase();
			if (ModuleManager.Current.IsInitialised) {
				// FrontEndTests has run and shut the modules down: a new window and recording module.
				form = new MainForm();
				Program.Modules[typeof(RecordingModule)] = new RecordingModule();
				RecordingModule.Current.Initialise();
			} else {
				form = Program.Start();
			}
			// Both branches end here, so the window is shown whether it was just created or the
			// program was started now.
			form.Show();
			File.WriteAllText(Path.Combine(folder, "tuners.xml"), TunerFile);
			// The service reads the tuner file just written into the new folder.
			service = ServiceTests.StartService(Path.Combine(folder, "tuners.xml"));
			manager = Manager.GetManager();
			Assert.That(FrontEndTests.WaitUntil(() => ServiceTests.Reachable(manager), 30), "service started");

			// The networks from a scan through the service, each channel mapped to its service.
			List<Channel> mapped = new List<Channel>();
			// The frequencies match the three multiplexes of TunerFile, in order, each with
			// bandwidth 8.
			foreach (int frequency in new[] { 506000, 530000, 554000 }) {
				ServiceTests.EventSink sink = new ServiceTests.EventSink();
				EpgScannerProxyStart(sink, new TuningInfo(frequency, 8));
				UserSettings.Current.Networks.Add(sink.Network);
				// Index 0 is the only service, because TunerFile gives each multiplex one.
				Service found = sink.Network.Services[0];
				Channel channel = new Channel(found.Name, null);
				channel.Services.Add(found);
				channel.DefaultService = found;
				channels[found.Name] = channel;
				mapped.Add(channel);
			}
			// Replaces the user's channel list with exactly the three scanned channels.
			UserSettings.Current.Channels = mapped;

			// Zero buffers make a plan start exactly at the show start, as the first test asserts;
			// the third test then moves the start by setting a 5-minute pre-buffer.
			RecordingModule.Current.DefaultFolder = folder;
			RecordingModule.Current.DefaultPreBuffer = TimeSpan.Zero;
			RecordingModule.Current.DefaultPostBuffer = TimeSpan.Zero;
		}

		/// <summary>
		/// Handlers are attached before Start so that no event is lost. The wait allows up to 45000
		/// ms for ScanComplete. Callers read sink.Network only after this returns.
		/// </summary>
		private void EpgScannerProxyStart(ServiceTests.EventSink sink, TuningInfo tuning) {
			EpgScannerProxy scanner = manager.GetEpgScanner(tuning);
			scanner.NetworkFound += sink.OnNetwork;
			scanner.ScanComplete += sink.OnScanComplete;
			Assert.That(scanner.Start(false), Is.True);
			Assert.That(sink.ScanDone.WaitOne(45000), Is.True);
			scanner.Dispose();
		}

		/// <summary>
		/// The service may already have exited, because the last test stops it, hence the HasExited
		/// check.
		/// </summary>
		[OneTimeTearDown]
		public void StopServiceAndProgram() {
			if (!service.HasExited) {
				ServiceTests.StopService(service);
			}
			RecordingModule.Current.Shutdown();
			form.Hide();
			Environment.SetEnvironmentVariable(Utility.DataFolderVariable, oldFolder);
		}

		[Test, Order(1)]
		public void AShowRecordedFromTheGuideIsPlannedRecordedAndListedInRecentRecordings() {
			// A 12-second show starting 4 seconds from now, short enough to be recorded in full
			// within the 40-unit wait below.
			Show show = GuideShow("One", DateTime.Now.AddSeconds(4), 12, "Quick News");
			Click(Menu(show), "Record");
			Recording recording;
			Assert.IsTrue(RecordingModule.Current.TryGetRecording(show, out recording));
			PlannedRecording plan = Plan(recording);
			Assert.AreEqual(show.StartTime, plan.StartTime);
			// 4164 is the pmtPid of "One" in TunerFile.
			Assert.AreEqual(4164, plan.PmtPid);

			// Gathered again, the show has a new id and is still the recorded one.
			Show gathered = new Show(show.StartTime) { Channel = show.Channel, EndTime = show.EndTime };
			gathered.Programmes.Add(new Programme("Quick News", null));
			ShowCacheModule.Current.AddShows(new ExpandedRegion(gathered), new List<Show> { gathered });
			Show again = ShowCacheModule.Current.GetShows(show.Channel, show.StartTime, show.EndTime)[0];
			Assert.AreNotEqual(show.Id, again.Id);
			// Find matches " recording" inside a longer item text, so this finds an item such as
			// "Cancel recording".
			Assert.IsNotNull(Find(Menu(again), "recording"));

			Assert.That(FrontEndTests.WaitUntil(() => recording.Status == RecordingStatus.Success, 40), "recorded");
			byte[] data = File.ReadAllBytes(recording.Target);
			// More than 100 transport packets of 188 bytes each, and the file must start on the
			// 0x47 sync byte.
			Assert.That(data.Length, Is.GreaterThan(188 * 100));
			Assert.AreEqual(0x47, data[0]);
			// The private method is run by reflection, and the private list is then read, so the
			// new recording is checked without opening the menu.
			typeof(MainForm).GetMethod("PopulateRecentRecordings", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
			List<ButtonItem> recent = (List<ButtonItem>)typeof(MainForm).GetField("recentItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
			StringAssert.StartsWith("Quick News", recent[0].Text);
		}

		[Test, Order(2)]
		public void RecordNowStartsRecordingAtOnce() {
			ContextMenuStrip menu = ContextModule.Current.GenerateMenu(channels["Films"]);
			ToolStripMenuItem recordNow = (ToolStripMenuItem)Find(menu, "Record now");
			// Record now offers exactly these three durations, in this order.
			Assert.AreEqual(new[] { "30 minutes", "1 hour", "2 hours" }, Texts(recordNow.DropDownItems));
			Click(recordNow.DropDownItems, "30 minutes");
			// The running recording is identified by the "Channel" extension property that the
			// front end set on its plan.
			Assert.That(FrontEndTests.WaitUntil(() => manager.RunningRecordings.Exists(r => r.PlannedRecording.ExtensionProperties["Channel"] == "Films"), 20), "recording");
			var running = manager.RunningRecordings.Find(r => r.PlannedRecording.ExtensionProperties["Channel"] == "Films");
			Assert.That(running.PlannedRecording.StopTime - running.PlannedRecording.StartTime, Is.EqualTo(TimeSpan.FromMinutes(30)));
			// Cancelling and waiting for no running recordings leaves the card free for the later
			// tests.
			running.Recording.Cancel();
			Assert.That(FrontEndTests.WaitUntil(() => manager.RunningRecordings.Count == 0, 20), "cancelled");
		}

		[Test, Order(3)]
		public void PropertiesMoveThePlanCancelRemovesItAndStopEndsTheRecording() {
			// Starts 30 minutes ahead, so nothing runs before the plan is cancelled.
			Show later = GuideShow("One", DateTime.Now.AddMinutes(30), 30, "Later");
			Click(Menu(later), "Record");
			Recording recording;
			RecordingModule.Current.TryGetRecording(later, out recording);
			RecordingConfiguration properties = new RecordingConfiguration(recording);
			((global::MelvaTec.Controls.TimeSpanPicker)properties.Controls.Find("dtpPreBuffer", true)[0]).Value = TimeSpan.FromMinutes(5);
			properties.Save();
			PlannedRecording plan = Plan(recording);
			Assert.AreEqual(later.StartTime.AddMinutes(-5), plan.StartTime);

			Click(Menu(later), "Cancel recording");
			Assert.IsFalse(RecordingModule.Current.TryGetRecording(later, out recording));
			// The plan loaded earlier must no longer be among the manager's recordings.
			Assert.IsFalse(manager.Recordings.Contains(plan));

			// Started 30 seconds ago and lasting 120 seconds, so Record begins at once.
			Show now = GuideShow("Films", DateTime.Now.AddSeconds(-30), 120, "Running");
			Click(Menu(now), "Record");
			RecordingModule.Current.TryGetRecording(now, out recording);
			// This test takes status New as the sign that the recording is under way.
			Assert.That(FrontEndTests.WaitUntil(() => recording.Status == RecordingStatus.New, 20), "recording");
			Click(Menu(now), "Stop recording");
			Assert.That(FrontEndTests.WaitUntil(() => recording.Status == RecordingStatus.Success && manager.RunningRecordings.Count == 0, 20), "stopped");
			Assert.That(new FileInfo(recording.Target).Length, Is.GreaterThan(0));
		}

		/// <summary>
		/// Two planned recordings take both cards: a show on a third multiplex then may not get one,
		/// while one on a busy multiplex shares its card.
		/// </summary>
		[Test, Order(4)]
		public void WithBothCardsPlannedAThirdMultiplexIsMaybe() {
			// Two hours ahead, so neither plan starts during the test.
			DateTime start = DateTime.Now.AddHours(2);
			Show one = GuideShow("One", start, 30, "One at two");
			Show films = GuideShow("Films", start, 30, "Films at two");
			Click(Menu(one), "Record");
			Click(Menu(films), "Record");
			IRecorder recorder = RecordingModule.Current.Recorder;
			// "One" and "Films" are on different multiplexes, so both cards are planned and a
			// third multiplex can only be Maybe. Another show on One's multiplex overlaps its plan
			// and can share that card, so it gets Yes.
			Assert.AreEqual(CanRecordResult.Maybe, recorder.CanRecord(GuideShow("Third", start, 30, "Third at two")));
			Assert.AreEqual(CanRecordResult.Yes, recorder.CanRecord(GuideShow("One", start.AddMinutes(10), 10, "One later")));
			// Both plans are cancelled so that later tests see no planned card use.
			Click(Menu(one), "Cancel recording");
			Click(Menu(films), "Cancel recording");
		}

		[Test, Order(5)]
		public void WithoutTheServiceTheMenusSayItCannotRecord() {
			// Must run last: every later use of the manager would find no service.
			Assert.IsTrue(ServiceTests.StopService(service));
			Show show = GuideShow("One", DateTime.Now.AddHours(3), 30, "Nobody records");
			ToolStripItem record = Find(Menu(show), "Record");
			Assert.IsFalse(record.Enabled);
			StringAssert.Contains("not running", record.Text);
			// Record now on a channel is disabled too, not only Record on a show.
			Assert.IsFalse(Find(ContextModule.Current.GenerateMenu(channels["One"]), "Record now").Enabled);
			FrontEndTests.Pump(2500);
		}

		/// <summary>
		/// The seconds argument is the duration. An unknown channel name throws
		/// KeyNotFoundException. The show is added to the cache so the menus and the recorder can
		/// find it.
		/// </summary>
		private Show GuideShow(string channel, DateTime start, int seconds, string title) {
			Show show = new Show(start) { Channel = channels[channel], EndTime = start.AddSeconds(seconds) };
			show.Programmes.Add(new Programme(title, null));
			ShowCacheModule.Current.AddShow(show);
			return show;
		}

		/// <summary>
		/// A new menu on each call, so its items reflect the current recording state.
		/// </summary>
		private static ContextMenuStrip Menu(Show show) {
			return ContextModule.Current.GenerateMenu(show);
		}

		/// <summary>
		/// Matches the plan through its "RecordingID" extension property and gives null when no
		/// plan has it.
		/// </summary>
		private static PlannedRecording Plan(Recording recording) {
			return PlannedRecording.LoadAll().Find(p => p.ExtensionProperties["RecordingID"] == recording.Id.ToString());
		}

		/// <summary>
		/// Looks only at top-level items and returns the first one whose text starts with the words
		/// or contains them after a space, such as "Stop recording" for "recording"; otherwise
		/// null.
		/// </summary>
		private static ToolStripItem Find(ContextMenuStrip menu, string text) {
			foreach (ToolStripItem item in menu.Items) {
				if (item.Text.StartsWith(text) || item.Text.Contains(" " + text)) {
					return item;
				}
			}
			return null;
		}

		private static void Click(ContextMenuStrip menu, string text) {
			Click(menu.Items, text);
		}

		/// <summary>
		/// Needs an exact text match. After the click, messages are pumped for 100 so the handler's
		/// effects can settle; when no item matches, the test fails and lists the texts that were
		/// offered.
		/// </summary>
		private static void Click(ToolStripItemCollection items, string text) {
			foreach (ToolStripItem item in items) {
				if (item.Text == text) {
					item.PerformClick();
					FrontEndTests.Pump(100);
					return;
				}
			}
			Assert.Fail("no item " + text + " among " + string.Join(", ", Texts(items)));
		}

		private static string[] Texts(ToolStripItemCollection items) {
			List<string> texts = new List<string>();
			foreach (ToolStripItem item in items) {
				texts.Add(item.Text);
			}
			return texts.ToArray();
		}
	}
}
