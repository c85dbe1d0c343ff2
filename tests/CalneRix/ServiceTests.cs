/*
 * Runs one recording-service process for the whole fixture, against a tuner file written into a
 * fresh data folder, and drives it through a Manager handle in this process while EventSink
 * receives its events. Setup saves an already-ended plan and a plan for tomorrow before the
 * service starts, so the first test can see which plans are loaded. Tests run in their Order, and
 * most wait for their card helpers to end, because later tests count helpers and share the only
 * card. Card helpers are found as the service's child processes in /proc, and recorded files are
 * checked packet by packet. The last test stops the service with SIGTERM; teardown kills whatever
 * is left and restores the data-folder variable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CalneRix;
using CalneRix.CardObjects;
using MelvaTec;
using NorveRa;
using NUnit.Framework;

namespace Tests.CalneRix {
	/// <summary>
	/// The jobs of the recording service, run against one service process (mono CalneRix.exe) with
	/// its card helpers, on a tuner file with one stand-in card and two multiplexes.
	/// </summary>
	[TestFixture, NonParallelizable]
	public class ServiceTests {
		/// <summary>
		/// One card and three multiplexes. Films on the second multiplex competes with the first
		/// for the card, and the multiplex with dataStopsAfter serves the NoData test. Only service
		/// One has events, which the guide-scan test expects.
		/// </summary>
		private const string TunerFile = @"<tuners>
	<card name='Card A' devicePath='@device:pnp:\\?\standin#dvbt#a#{71985f48-1ca1-11d3-9cc8-00c04f7971e0}' />
	<multiplex frequency='506000' bandwidth='8' networkId='9018' transportStreamId='4100' networkName='Test Network'>
		<service id='4164' name='One' type='1' pmtPid='4164' videoPid='601' audioPid='602' channelNumber='1'>
			<event start='-0:20' length='60' title='Morning Report' text='News.' />
			<event start='0:40' length='30' title='Garden Hour' text='Bulbs.' />
		</service>
		<service id='4228' name='Two' type='1' pmtPid='4228' videoPid='611' audioPid='612' channelNumber='2' />
	</multiplex>
	<multiplex frequency='530000' bandwidth='8' networkId='9018' transportStreamId='8200' networkName='Test Network'>
		<service id='8261' name='Films' type='1' pmtPid='4301' videoPid='701' audioPid='702' channelNumber='3' />
	</multiplex>
	<multiplex frequency='554000' bandwidth='8' networkId='9018' transportStreamId='8300' networkName='Test Network' dataStopsAfter='4'>
		<service id='8301' name='Fading' type='1' pmtPid='4401' videoPid='801' audioPid='802' channelNumber='5' />
	</multiplex>
</tuners>";

		/// <summary>
		/// These frequencies and bandwidths match the multiplexes of TunerFile; the tuning info the
		/// tests pass must match them.
		/// </summary>
		private static readonly TuningInfo MuxA = new TuningInfo(506000, 8);
		private static readonly TuningInfo MuxB = new TuningInfo(530000, 8);
		private static readonly TuningInfo MuxFading = new TuningInfo(554000, 8);

		/// <summary>
		/// Holds the data-folder variable as it was before setup, so that teardown can put it back.
		/// </summary>
		private string oldFolder;
		private string folder;
		private Process service;
		private Manager manager;
		private EventSink sink;
		private PlannedRecording ended;
		private PlannedRecording tomorrow;

		/// <summary>
		/// Receives the service's events in this process; remoting calls public methods only.
		/// </summary>
		public class EventSink : EndlessMarshalByRefObject {
			/// <summary>
			/// Remoting delivers events on other threads, so Started and Stopped are written under
			/// their own lock, and IsRecording reads Started under the same lock.
			/// </summary>
			public readonly List<string> Started = new List<string>();
			public readonly List<string> Stopped = new List<string>();
			public Network Network;
			public List<EpgEvent> Events;
			public readonly ManualResetEvent ScanDone = new ManualResetEvent(false);

			public void OnStarted(object sender, ActiveRecordingProxy recording) {
				lock (Started) Started.Add(recording.PlannedRecording.Target);
			}

			public void OnStopped(object sender, ActiveRecordingProxy recording) {
				lock (Stopped) Stopped.Add(recording.PlannedRecording.Target);
			}

			public void OnNetwork(object sender, Network network) {
				Network = network;
			}

			public void OnEvents(object sender, List<EpgEvent> events) {
				Events = events;
			}

			public void OnScanComplete(object sender, EventArgs e) {
				ScanDone.Set();
			}
		}

		internal static Process StartService(string tuners) {
			// The service is started with the tuner file named in DIRECTSHOW_TUNER_FILE and with
			// this process's data folder, so that it reads the plans and database the tests write.
			ProcessStartInfo info = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "CalneRix.exe") + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["DIRECTSHOW_TUNER_FILE"] = tuners;
			info.EnvironmentVariables[Utility.DataFolderVariable] = Utility.DataFolder;
			Process process = Process.Start(info);
			// Redirected output is read and discarded, so a full pipe cannot block the service's
			// writes.
			process.OutputDataReceived += delegate { };
			process.BeginOutputReadLine();
			return process;
		}

		/// <summary>
		/// Ends the service as the system does (SIGTERM); false when it has not exited in 30 s.
		/// </summary>
		internal static bool StopService(Process service) {
			// WaitForExit here waits for the kill command only; the service itself is awaited on
			// the next line.
			Process.Start("kill", "-TERM " + service.Id).WaitForExit();
			return service.WaitForExit(30000);
		}

		/// <summary>
		/// Checks the condition, then the deadline, then sleeps. With seconds 10 and interval 250,
		/// a condition that stays false is tried about 40 times before false is returned.
		/// </summary>
		private static bool WaitUntil(Func<bool> condition, int seconds, int interval = 250) {
			DateTime stop = DateTime.Now.AddSeconds(seconds);
			while (!condition()) {
				if (DateTime.Now > stop)
					return false;
				Thread.Sleep(interval);
			}
			return true;
		}

		/// <summary>
		/// The plan starts now and stops the given number of seconds from now. A negative count
		/// puts the stop in the past. Recordings are written to Target plus ".ts".
		/// </summary>
		private PlannedRecording Plan(TuningInfo tuning, short pmtPid, int seconds, string name) {
			PlannedRecording plan = new PlannedRecording();
			plan.Target = Path.Combine(folder, name);
			plan.TuningInfo = tuning;
			plan.PmtPid = pmtPid;
			plan.StartTime = DateTime.Now;
			plan.StopTime = DateTime.Now.AddSeconds(seconds);
			return plan;
		}

		private ActiveRecordingProxy Running(PlannedRecording plan) {
			// Matched by Id, because the proxies carry their own copies of the plan.
			return manager.RunningRecordings.Find(r => r.PlannedRecording.Id == plan.Id);
		}

		/// <summary>
		/// True once the plan's recording has started (RecordingStarted) and while it runs.
		/// </summary>
		private bool IsRecording(PlannedRecording plan) {
			// Both are required: Started keeps a target after its recording ends, so Running rules
			// out a recording that has already stopped.
			lock (sink.Started)
				return sink.Started.Contains(plan.Target) && Running(plan) != null;
		}

		private RecordingStatus StoredStatus(PlannedRecording plan) {
			// The test's copy does not see a status the service stored until it is refreshed.
			plan.RefreshStatus();
			return plan.Status;
		}

		/// <summary>
		/// The PIDs of the 188-byte packets of a transport stream file; fails on a lost sync byte.
		/// </summary>
		private static HashSet<int> Pids(string file) {
			// A stream of more than 100 whole packets is required, and each packet must start with
			// the sync byte 0x47.
			byte[] data = File.ReadAllBytes(file);
			Assert.That(data.Length, Is.GreaterThan(188 * 100));
			Assert.That(data.Length % 188, Is.Zero);
			HashSet<int> pids = new HashSet<int>();
			for (int i = 0; i < data.Length; i += 188) {
				Assert.That(data[i], Is.EqualTo(0x47));
				// The PID is the low 5 bits of byte 1 followed by byte 2. For example, bytes 0x50
				// and 0x44 give (0x10 << 8) | 0x44 = 0x1044 = 4164.
				pids.Add(((data[i + 1] & 0x1F) << 8) | data[i + 2]);
			}
			return pids;
		}

		/// <summary>
		/// The card helpers: the service's child processes.
		/// </summary>
		private List<int> Helpers() {
			// Lists every numeric /proc entry whose parent PID equals the service's PID.
			List<int> helpers = new List<int>();
			foreach (string dir in Directory.GetDirectories("/proc")) {
				int pid;
				if (!int.TryParse(Path.GetFileName(dir), out pid))
					continue;
				try {
					string stat = File.ReadAllText(Path.Combine(dir, "stat"));
					// The stat line is "pid (comm) state ppid ...". Reading after the last ')'
					// copes with a command name that holds spaces or parentheses, and field 1
					// after it is the parent PID.
					if (int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]) == service.Id)
						helpers.Add(pid);
				} catch (IOException) {
				}
			}
			return helpers;
		}

		/// <summary>
		/// The service holds its lock before it listens, so it is up once a call gets through.
		/// </summary>
		internal static bool Reachable(Manager manager) {
			try {
				// Any remote call will do; until the service listens, the call throws a
				// RemotingException, which counts as not reachable.
				return manager.CardManager != null;
			} catch (System.Runtime.Remoting.RemotingException) {
				return false;
			}
		}

		[OneTimeSetUp]
		public void StartTheService() {
			oldFolder = Environment.GetEnvironmentVariable(Utility.DataFolderVariable);
			// A new folder for each run, inside the previous data folder, so plans and the
			// database start empty.
			folder = Path.Combine(oldFolder, "service" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable(Utility.DataFolderVariable, folder);
			Directory.CreateDirectory(folder);
			// The database is brought up to date in the new folder before any plan is saved.
			DB.UpdateDatabase();
			// The ended plan starts an hour and a minute ago and stopped a minute ago.
			ended = Plan(MuxA, 4164, -60, "ended");
			ended.StartTime = ended.StartTime.AddHours(-1);
			ended.Save();
			// The tomorrow plan runs for 10 minutes, starting a day from now.
			tomorrow = Plan(MuxB, 4301, 600, "tomorrow");
			tomorrow.StartTime = tomorrow.StartTime.AddDays(1);
			tomorrow.StopTime = tomorrow.StopTime.AddDays(1);
			tomorrow.Save();
			File.WriteAllText(Path.Combine(folder, "tuners.xml"), TunerFile);

			service = StartService(Path.Combine(folder, "tuners.xml"));
			manager = Manager.GetManager();
			// Waiting stops early if the service dies; the second check then fails the setup
			// rather than letting it hang.
			Assert.That(WaitUntil(() => service.HasExited || Reachable(manager), 30) && !service.HasExited, "service started");
			sink = new EventSink();
			manager.RecordingStarted += sink.OnStarted;
			manager.RecordingStopped += sink.OnStopped;
		}

		[OneTimeTearDown]
		public void EndTheService() {
			if (service != null && !service.HasExited) {
				// Helpers are killed before the service, because once their parent is gone they
				// are reparented and Helpers no longer finds them.
				foreach (int helper in Helpers())
					Process.GetProcessById(helper).Kill();
				service.Kill();
			}
			Environment.SetEnvironmentVariable(Utility.DataFolderVariable, oldFolder);
		}

		[Test, Order(1)]
		public void TheServiceStartsOnceWithItsCardsAndPlansAndWithoutEndedPlans() {
			// The one enabled card, the future plan loaded, and the ended plan neither loaded nor
			// kept in storage.
			Assert.That(manager.CardManager.EnabledCardCount, Is.EqualTo(1));
			Assert.That(manager.Recordings.Contains(tomorrow), Is.True);
			Assert.That(manager.Recordings.Contains(ended), Is.False);
			Assert.That(PlannedRecording.LoadAll().Contains(ended), Is.False);

			// A second instance finds the first one running and exits with code 1.
			Process second = StartService(Path.Combine(folder, "tuners.xml"));
			Assert.That(second.WaitForExit(15000), Is.True);
			Assert.That(second.ExitCode, Is.EqualTo(1));

			// Removing a plan also deletes it from storage.
			manager.RemoveRecording(tomorrow);
			Assert.That(manager.Recordings.Contains(tomorrow), Is.False);
			Assert.That(PlannedRecording.LoadAll().Contains(tomorrow), Is.False);
		}

		[Test, Order(2)]
		public void APlanIsRecordedToItsFileByACardHelper() {
			// A 12-second plan, given 40 s to finish.
			PlannedRecording plan = Plan(MuxA, 4164, 12, "record");
			manager.AddRecording(plan);
			Assert.That(WaitUntil(() => sink.Stopped.Contains(plan.Target), 40), "recording stopped");

			Assert.That(sink.Started, Has.Member(plan.Target));
			Assert.That(StoredStatus(plan), Is.EqualTo(RecordingStatus.Success));
			Assert.That(Running(plan), Is.Null);
			// PID 0 is the PAT. 4164, 601 and 602 are One's PMT, video and audio. 611, which is
			// Two's video on the same multiplex, must be left out.
			HashSet<int> pids = Pids(plan.Target + ".ts");
			Assert.That(pids, Is.SupersetOf(new[] { 0, 4164, 601, 602 }));
			Assert.That(pids, Has.No.Member(611));
			// A recording that ended at its stop time is counted.
			Assert.That(WaitUntil(() => Convert.ToInt32(new DB().ExecuteScalar("SELECT Value FROM Statistics WHERE Counter = ?", "RecordingCount")) == 1, 10), "counted");
		}
		[Test, Order(3)]
		public void ChangingAPlanWhileItRecordsMovesItsEnd() {
			// A 120-second plan whose stop is moved to 3 s from now once it records.
			PlannedRecording plan = Plan(MuxA, 4164, 120, "change");
			manager.AddRecording(plan);
			Assert.That(WaitUntil(() => IsRecording(plan), 20), "recording started");

			plan.StopTime = DateTime.Now.AddSeconds(3);
			manager.UpdateRecording(plan);
			Assert.That(WaitUntil(() => sink.Stopped.Contains(plan.Target), 15), "recording stopped");
			Assert.That(StoredStatus(plan), Is.EqualTo(RecordingStatus.Success));
			// The stored stop time must match the new one to within a second.
			Assert.That(PlannedRecording.LoadAll().Find(p => p.Equals(plan)).StopTime, Is.EqualTo(plan.StopTime).Within(1).Seconds);
		}

		/// <summary>
		/// Two plans on one multiplex share the only card; one is stopped by the user, the other
		/// cancelled, and neither starts again.
		/// </summary>
		[Test, Order(4)]
		public void PlansOnOneMultiplexShareTheCardAndStopOrCancelForGood() {
			// Both plans are on the first multiplex, so they share one card and one helper.
			PlannedRecording stop = Plan(MuxA, 4164, 120, "stop");
			PlannedRecording cancel = Plan(MuxA, 4228, 120, "cancel");
			manager.AddRecording(stop);
			manager.AddRecording(cancel);
			Assert.That(WaitUntil(() => IsRecording(stop) && IsRecording(cancel), 30), "both recording");
			Assert.That(Helpers().Count, Is.EqualTo(1));

			Running(stop).Recording.UserStop();
			Running(cancel).Recording.Cancel();
			Assert.That(WaitUntil(() => sink.Stopped.Contains(stop.Target) && sink.Stopped.Contains(cancel.Target), 15), "both stopped");
			Assert.That(StoredStatus(stop), Is.EqualTo(RecordingStatus.Success));
			Assert.That(PlannedRecording.LoadAll().Find(p => p.Equals(cancel)).IsCancelled, Is.True);
			Assert.That(WaitUntil(() => Helpers().Count == 0, 10), "helper ended");
			// Both plans are still inside their time windows, so only the stop and the cancel keep
			// them from starting again during this pause.
			Thread.Sleep(2000);
			Assert.That(manager.RunningRecordings, Is.Empty);
		}

		/// <summary>
		/// With one card busy on one multiplex, a plan on the other gets NotEnoughCards and is tried
		/// again 30 s later, once the card is free.
		/// </summary>
		[Test, Order(5)]
		public void APlanWithoutAFreeCardIsRetriedThirtySecondsLater() {
			// The first plan lasts 8 s, so the card is free before the retry. Meanwhile the first
			// multiplex can still be shared, but the second cannot get a card, neither for a plan
			// nor for a viewer.
			PlannedRecording first = Plan(MuxA, 4164, 8, "first");
			manager.AddRecording(first);
			Assert.That(WaitUntil(() => IsRecording(first), 20), "first recording");
			Assert.That(manager.CanRecord(MuxA, DateTime.Now, DateTime.Now.AddSeconds(5)), Is.True);
			Assert.That(manager.CanRecord(MuxB, DateTime.Now, DateTime.Now.AddSeconds(5)), Is.False);
			Assert.That(manager.GetViewer(Path.Combine(folder, "busy.ts"), MuxB, 4301), Is.Null);

			PlannedRecording second = Plan(MuxB, 4301, 120, "second");
			manager.AddRecording(second);
			Assert.That(WaitUntil(() => StoredStatus(second) == RecordingStatus.NotEnoughCards, 10), "no card");
			// The time of the failed attempt, against which the retry is timed.
			DateTime attempt = manager.Recordings.Find(p => p.Equals(second)).LastStartAttempt.Value;

			Assert.That(WaitUntil(() => IsRecording(second), 45), "retried");
			// 29 rather than 30 leaves a second of slack for the timing of the checks.
			Assert.That(DateTime.Now, Is.GreaterThan(attempt.AddSeconds(29)));
			Assert.That(sink.Stopped, Has.Member(first.Target));
			Running(second).Recording.Cancel();
			Assert.That(WaitUntil(() => Helpers().Count == 0, 15), "helper ended");
		}

		[Test, Order(6)]
		public void TheGuideIsScannedThroughTheService() {
			// A scan on the first multiplex only, so the network shows services One and Two, and
			// the events come only from One.
			EpgScannerProxy scanner = manager.GetEpgScanner(MuxA);
			scanner.NetworkFound += sink.OnNetwork;
			scanner.EventsFound += sink.OnEvents;
			scanner.ScanComplete += sink.OnScanComplete;
			Assert.That(scanner.Start(true), Is.True);
			Assert.That(sink.ScanDone.WaitOne(45000), Is.True);
			// The scanner is disposed before the results are checked, so its helper can end.
			scanner.Dispose();

			Assert.That(sink.Network.Name, Is.EqualTo("Test Network"));
			Assert.That(sink.Network.Services.ConvertAll(s => s.Name + "/" + s.PmtPid), Is.EquivalentTo(new[] { "One/4164", "Two/4228" }));
			Assert.That(sink.Events.ConvertAll(e => e.Service.Name + "/" + e.Title), Is.EquivalentTo(new[] { "One/Morning Report", "One/Garden Hour" }));
			Assert.That(WaitUntil(() => Helpers().Count == 0, 15), "helper ended");
		}

		/// <summary>
		/// Two viewers asked for at once share one helper; a frequency without signal gives none.
		/// </summary>
		[Test, Order(7)]
		public void AViewerWritesTheServiceToItsFile() {
			string file = Path.Combine(folder, "view.ts");
			// One viewer is asked for on a task while the other is asked for on this thread, so
			// both requests are in flight at once.
			Task<ViewerProxy> other = Task.Run(() => manager.GetViewer(Path.Combine(folder, "other.ts"), MuxB, 4301));
			ViewerProxy viewer = manager.GetViewer(file, MuxB, 4301);
			Assert.That(other.Wait(20000) && other.Result != null, "second viewer");
			Assert.That(Helpers().Count, Is.EqualTo(1));
			// The viewer must have written more than 1000 packets before it is disposed, so Pids
			// gets enough data.
			Assert.That(WaitUntil(() => File.Exists(file) && new FileInfo(file).Length > 188 * 1000, 20), "viewer writing");
			viewer.Dispose();
			other.Result.Dispose();
			// PID 0, then Films' PMT, video and audio.
			Assert.That(Pids(file), Is.SupersetOf(new[] { 0, 4301, 701, 702 }));
			Assert.That(WaitUntil(() => Helpers().Count == 0, 15), "helper ended");

			// 578000 is not a frequency of the tuner file, so no viewer is given, and the helper
			// started for it must still end.
			Assert.That(manager.GetViewer(Path.Combine(folder, "silent.ts"), new TuningInfo(578000, 8), 4401), Is.Null);
			Assert.That(WaitUntil(() => Helpers().Count == 0, 15), "silent helper ended");
		}

		/// <summary>
		/// A viewer gives its card up to a recording on another multiplex (at once or on its retry),
		/// also once a recording that shared the card with it has stopped.
		/// </summary>
		[Test, Order(7)]
		public void AViewerGivesItsCardToARecording() {
			ViewerProxy viewer = manager.GetViewer(Path.Combine(folder, "yield.ts"), MuxB, 4301);
			PlannedRecording shared = Plan(MuxB, 4301, 120, "shared");
			manager.AddRecording(shared);
			Assert.That(WaitUntil(() => IsRecording(shared), 20), "shared recording");
			Running(shared).Recording.UserStop();
			Assert.That(WaitUntil(() => sink.Stopped.Contains(shared.Target), 15), "shared stopped");
			// The only helper now is the one that serves the viewer.
			int helper = Helpers()[0];

			PlannedRecording taker = Plan(MuxA, 4164, 120, "taker");
			manager.AddRecording(taker);
			Assert.That(WaitUntil(() => !Helpers().Contains(helper), 10), "card given up");
			// Up to 45 s allows the recording to start on the retry rather than at once.
			Assert.That(WaitUntil(() => IsRecording(taker), 45), "taker recording");
			Running(taker).Recording.Cancel();
			viewer.Dispose();
			Assert.That(WaitUntil(() => Helpers().Count == 0, 15), "helper ended");
		}

		[Test, Order(8)]
		public void ARecordingWhoseStreamStopsCarryingDataEndsWithNoData() {
			// The fading multiplex carries data only at first, so this 40-second plan is expected
			// to stop well within 30 s of starting.
			PlannedRecording plan = Plan(MuxFading, 4401, 40, "fading");
			manager.AddRecording(plan);
			Assert.That(WaitUntil(() => IsRecording(plan), 20), "recording started");
			Assert.That(WaitUntil(() => sink.Stopped.Contains(plan.Target), 30), "recording stopped");
			Assert.That(StoredStatus(plan), Is.EqualTo(RecordingStatus.NoData));
			manager.RemoveRecording(plan);
			Assert.That(WaitUntil(() => Running(plan) == null && Helpers().Count == 0, 20), "helper ended");
		}

		[Test, Order(8)]
		public void ACardHelperThatDiesIsNoticed() {
			PlannedRecording plan = Plan(MuxA, 4164, 120, "died");
			manager.AddRecording(plan);
			Assert.That(WaitUntil(() => IsRecording(plan), 20), "recording started");
			// The running recording's ID tells the killed run apart from the one that replaces it.
			Guid recording = Running(plan).ID;

			Process.GetProcessById(Helpers()[0]).Kill();
			Assert.That(WaitUntil(() => !manager.RunningRecordings.Exists(r => r.ID == recording), 12), "noticed");
			// The plan is still due, so it is recorded again by a new helper.
			Assert.That(WaitUntil(() => sink.Started.FindAll(t => t == plan.Target).Count == 2, 20), "restarted");
			Running(plan).Recording.Cancel();
			Assert.That(WaitUntil(() => Helpers().Count == 0, 15), "helper ended");

			// A helper that dies before it registers leaves its request without a card, not waiting.
			Task<ViewerProxy> lost = Task.Run(() => manager.GetViewer(Path.Combine(folder, "lost.ts"), MuxB, 4301));
			// Polls every 10 ms, so the helper can be killed before it registers.
			Assert.That(WaitUntil(() => Helpers().Count == 1, 10, 10), "helper started");
			Process.GetProcessById(Helpers()[0]).Kill();
			Assert.That(lost.Wait(15000) && lost.Result == null, "request answered");

			// A reservation whose helper the service did not start is left to that helper.
			TVCard card = manager.CardManager.Cards[0];
			// A reservation registered from this process. The service waits 6 s and must neither
			// end it nor exit, and the reservation must still release on request.
			CardReservation own = new CardReservation(manager.CardManager, card, MuxA, false);
			manager.CardManager.Register(own, card, MuxA);
			Thread.Sleep(6000);
			Assert.That(service.HasExited, Is.False);
			Assert.That(own.RequestRelease(), Is.True);
		}

		[Test, Order(9)]
		public void StoppingTheServiceStopsItsRecordingsAndHelpers() {
			PlannedRecording plan = Plan(MuxB, 4301, 120, "last");
			manager.AddRecording(plan);
			Assert.That(WaitUntil(() => IsRecording(plan), 20), "recording started");
			// Taken before the stop, because once the service exits its helpers can no longer be
			// found as its children.
			List<int> helpers = Helpers();

			Assert.That(StopService(service), Is.True);
			Assert.That(service.ExitCode, Is.Zero);
			Assert.That(sink.Stopped, Has.Member(plan.Target));
			Assert.That(WaitUntil(() => helpers.TrueForAll(h => !Directory.Exists("/proc/" + h)), 10), "helpers ended");
			// After the service exits, its mutex name is free again.
			Assert.That(AppMutex.IsRunning("CalneRix"), Is.False);
			Assert.That(new FileInfo(plan.Target + ".ts").Length, Is.GreaterThan(0));
		}
	}
}
