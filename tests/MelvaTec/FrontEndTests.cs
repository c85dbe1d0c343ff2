/*
 * Runs the shared program window through startup, guide browsing, the tray, a second start, the
 * about boxes and exit. The Order attributes fix this sequence, because Exit in the last test
 * shuts down the modules the earlier tests use. Helpers reach private menu items and handlers by
 * reflection, and pump the Windows Forms message queue so that timers and repaints happen between
 * steps. StartWindowManager, WaitUntil, Pump and MessageText are internal and reused by the other
 * fixtures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec;
using MelvaTec.Controls;
using MelvaTec.Data;
using MelvaTec.Modules;
using NUnit.Framework;

namespace Tests.MelvaTec {
	/// <summary>
	/// The jobs of the front end on one started program, in their order: the modules start once
	/// per process and Exit shuts them down.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
	public class FrontEndTests {
		private MainForm form;
		private Process windowManager;

		/// <summary>
		/// Minimising needs a window manager on the X display (openbox).
		/// </summary>
		[OneTimeSetUp]
		public void StartProgram() {
			windowManager = StartWindowManager();
			form = RunningProgram.Form;
			form.Show();
			// Pumping lets the form finish showing and run its startup work before the first test.
			Pump(300);
		}

		[OneTimeTearDown]
		public void CloseProgram() {
			if (form != null && !form.IsDisposed) {
				form.Close();
			}
			if (!windowManager.HasExited) {
				windowManager.Kill();
			}
			windowManager.Dispose();
		}

		[Test, Order(1)]
		public void StartOpensMainWindowWithEveryModuleInitialised() {
			List<string> tabs = new List<string>();
			foreach (BaseItem item in form.Ribbon.Items) {
				tabs.Add(item.Text);
			}
			CollectionAssert.AreEqual(new[] { "View", "TV Guide", "Recording" }, tabs);
			Assert.IsTrue(form.Schedule.Visible && form.showDetailsPanel.Visible && form.statusBar.Visible);

			string log = ReadLog();
			List<IModule> modules = ModuleManager.Current.Modules;
			// The log is read once and searched for one start line per module. There must be
			// eleven modules, and each must be the same instance that Program.Modules keeps under
			// its type.
			Assert.AreEqual(11, modules.Count);
			foreach (IModule module in modules) {
				StringAssert.Contains("Module " + module.GetType().Name + " initialised", log);
				Assert.AreSame(module, Program.Modules[module.GetType()]);
			}
			Assert.AreSame(ShowCacheModule.Current, ModuleManager.Current.GetModule<ShowCacheModule>());
		}

		[Test, Order(2)]
		public void ModulesStartAfterTheirDependencies() {
			List<IModule> modules = ModuleManager.Current.Modules;
			// The first two modules are fixed. For every module, each type named in a
			// DependancyAttribute on it must appear earlier in the list.
			Assert.IsInstanceOf<LicensingModule>(modules[0]);
			Assert.IsInstanceOf<CoreModule>(modules[1]);
			foreach (IModule module in modules) {
				foreach (DependancyAttribute dependancy in module.GetType().GetCustomAttributes(typeof(DependancyAttribute), true)) {
					Assert.Less(modules.IndexOf(Program.Modules[dependancy.Type]), modules.IndexOf(module), module.GetType().Name);
				}
			}
		}

		[Test]
		public void HeldBackgroundWorkRunsOnResumeAndAFailureReachesItsCaller() {
			// A separate ModuleManager is used so that pausing its pool does not hold back the
			// shared program's work.
			ModuleManager manager = new ModuleManager();
			manager.Pool.Start();
			int ran = 0;
			// Two named pauses are taken, with one work item queued under each. A single
			// ResumeThreadPool call must release both, which brings ran to 2.
			manager.PauseThreadPool("first");
			manager.QueueWorkItem(delegate { return Interlocked.Increment(ref ran); }, null);
			manager.PauseThreadPool("second");
			manager.QueueWorkItem(delegate { return Interlocked.Increment(ref ran); }, null);
			manager.ResumeThreadPool();
			Assert.IsTrue(WaitUntil(() => ran == 2, 5), "work held by both pauses runs");

			// The exception from the background delegate comes back wrapped, with the IOException
			// as its InnerException.
			Exception thrown = Assert.Catch(delegate { manager.RunInBackground(delegate { throw new IOException("disk full"); }, null); });
			Assert.IsInstanceOf<IOException>(thrown.InnerException);
		}

		[Test, Order(3)]
		public void BrowseTheGuide() {
			Channel one = new Channel("one", "Channel One");
			Channel two = new Channel("two", "Channel Two");
			UserSettings.Current.Channels = new List<Channel> { one, two };
			// Tonight is 20:00 today, or the current time if 20:00 has passed.
			DateTime tonight = DateTime.Now.Hour < 20 ? DateTime.Today.AddHours(20) : DateTime.Now;
			// Rounds down to a half hour. For 21:47, 1307 minutes / 30 = 43.57, floored to 43,
			// times 30 = 1290 minutes, which is 21:30.
			DateTime slot = tonight.Date.AddMinutes(Math.Floor(tonight.TimeOfDay.TotalMinutes / 30) * 30);
			Show news = CacheShow(one, slot, 30, "News");
			Show film = CacheShow(two, slot.AddMinutes(30), 90, "Film");

			Click("cmdJumpToTonight");
			Assert.Less(Math.Abs((tonight - form.Schedule.CurrentTime).TotalSeconds), 5, "Tonight");
			EpgGridControl grid = (EpgGridControl)form.Schedule.Controls[0];
			Assert.IsTrue(WaitForShowAt(grid, news, 0), "News in its slot");
			Assert.IsTrue(WaitForShowAt(grid, film, 1), "Film in its slot");

			DateTime before = form.Schedule.CurrentTime;
			Click("mnuJumpForward24");
			Assert.AreEqual(before.AddHours(24), form.Schedule.CurrentTime);
			Click("mnuJumpBack24");
			Assert.AreEqual(before, form.Schedule.CurrentTime);
			Assert.IsTrue(WaitForShowAt(grid, film, 1));

			System.Drawing.Point at = SlotPoint(grid, film, 1);
			// OnMouseClick is invoked directly at the film's slot point, as a real click would be,
			// to select the show.
			Invoke(grid, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
			Assert.AreEqual(film.Id, ContextModule.Current.SelectedShow.Id);
			Assert.AreEqual(two, ContextModule.Current.SelectedChannel);
			Control details = (Control)Field("showDetails");
			Assert.AreEqual("Film", details.Controls["lblTitle"].Text);

			int expanded = form.showDetailsPanel.Height;
			// A first click on the details panel collapses it below 30 pixels; a second click
			// restores its earlier height.
			Invoke(form.showDetailsPanel, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			Assert.Less(form.showDetailsPanel.Height, 30, "collapsed");
			Invoke(form.showDetailsPanel, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			Assert.AreEqual(expanded, form.showDetailsPanel.Height, "expanded");

			Click("cmdJumpToNow");
			Assert.Less((DateTime.Now - form.Schedule.CurrentTime).TotalSeconds, 5);
		}

		[Test, Order(4)]
		public void MinimiseToTrayAndRestore() {
			// With MinimiseToTray on, minimising hides the form. The tray icon's double-click
			// handler is then called directly to restore it.
			UserSettings.Current.MinimiseToTray = true;
			form.WindowState = FormWindowState.Minimized;
			Pump(500);
			Assert.IsFalse(form.Visible, "hidden to the tray");

			Invoke(form, "notifyIcon_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
			Pump(200);
			Assert.IsTrue(form.Visible);
			Assert.AreEqual(FormWindowState.Normal, form.WindowState);
		}

		[Test, Order(5)]
		public void SecondStartBringsTheFirstForwardAndExits() {
			form.WindowState = FormWindowState.Minimized;
			Pump(500);
			Assert.IsFalse(form.Visible);

			// Starts a second copy of the program, which must exit with code 0 after bringing this
			// minimised window back to normal. Pumping while it runs lets this process act on that
			// request.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\"");
			info.UseShellExecute = false;
			using (Process second = Process.Start(info)) {
				Stopwatch watch = Stopwatch.StartNew();
				while (!second.HasExited && watch.Elapsed < TimeSpan.FromSeconds(30)) {
					Pump(50);
				}
				Assert.IsTrue(second.HasExited, "the second start exits");
				Assert.AreEqual(0, second.ExitCode);
			}
			Pump(200);
			Assert.IsTrue(form.Visible);
			Assert.AreEqual(FormWindowState.Normal, form.WindowState);
		}

		[Test, Order(6)]
		public void AboutAndModuleVersionBoxesShowTheirText() {
			string about = ShownMessage("mnuAbout");
			StringAssert.StartsWith("MelvaTec" + Environment.NewLine + "Version 1.0.", about);

			((BaseItem)Field("mnuGetModuleVersion")).Text = "MelvaTec";
			string version = ShownMessage("mnuGetModuleVersion");
			StringAssert.StartsWith("MelvaTec" + Environment.NewLine + "Version 1.0.", version);
		}

		[Test, Order(7)]
		public void ExitShutsDownEveryModule() {
			// A changed setting that a fresh UserSettings reads back shows that Exit saved the
			// settings.
			UserSettings.Current.Country = "Australia";
			Click("mnuExit");
			Pump(200);
			Assert.IsTrue(form.IsDisposed || !form.Visible);
			Assert.IsTrue(ModuleManager.Current.IsShutdown);
			Assert.IsNull(global::MelvaTec.Forms.GuideForm.Current);

			UserSettings saved = new UserSettings();
			saved.Initialise();
			Assert.AreEqual("Australia", saved.Country, "the settings were saved");
		}

		private static Show CacheShow(Channel channel, DateTime start, int minutes, string title) {
			Show show = new Show(start);
			show.Channel = channel;
			show.EndTime = start.AddMinutes(minutes);
			show.Programmes.Add(new Programme(title, null));
			ShowCacheModule.Current.AddShow(show);
			return show;
		}

		private static System.Drawing.Point SlotPoint(EpgGridControl grid, Show show, int row) {
			// The point sits 3 pixels inside the show's cell. For a show 1.5 hours after the grid
			// start in row 1, x = ChannelWidth + 1.5 × HourWidth + 3 and y = HeaderHeight +
			// RowHeight + 3.
			double hours = (show.StartTime - grid.StartTime).TotalHours;
			return new System.Drawing.Point(EpgGridControl.ChannelWidth + (int)(hours * EpgGridControl.HourWidth) + 3, EpgGridControl.HeaderHeight + row * EpgGridControl.RowHeight + 3);
		}

		private static bool WaitForShowAt(EpgGridControl grid, Show expected, int row) {
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.Elapsed < TimeSpan.FromSeconds(10)) {
				Show show;
				Channel channel;
				// The check is repeated with pumping for up to ten seconds, until a hit test at
				// the show's slot returns a show with the same Id.
				if (grid.HitTest(SlotPoint(grid, expected, row), out show, out channel) && show != null && show.Id == expected.Id) {
					return true;
				}
				Pump(50);
			}
			return false;
		}

		/// <summary>
		/// Clicks the item and returns the text of the message box it shows, closing the box.
		/// </summary>
		private string ShownMessage(string item) {
			string message = null;
			// The timer must be started before the click. The box is modal, so Click does not
			// return until the box closes, and the timer keeps ticking inside the box's own
			// message loop.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 200;
			timer.Tick += delegate {
				foreach (Form open in Application.OpenForms) {
					// The first modal form other than the main window is taken to be the message
					// box.
					if (open != form && open.Modal) {
						timer.Stop();
						message = MessageText(open);
						open.Close();
						return;
					}
				}
			};
			timer.Start();
			Click(item);
			timer.Dispose();
			return message;
		}

		/// <summary>
		/// The text of a shown message box: its only string field besides its caption.
		/// </summary>
		internal static string MessageText(Form box) {
			// Looks through the box's private instance string fields for the first non-null value
			// that differs from its title. Returns null when there is none.
			foreach (FieldInfo field in box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
				if (field.FieldType == typeof(string) && field.GetValue(box) != null && (string)field.GetValue(box) != box.Text) {
					return (string)field.GetValue(box);
				}
			}
			return null;
		}

		private void Click(string itemName) {
			// OnClick is not public on BaseItem, so it is called by reflection to stand for a user
			// click.
			typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field(itemName), null);
			Pump(100);
		}

		private object Field(string name) {
			return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		private static void Invoke(object target, string method, params object[] args) {
			MethodInfo info = null;
			// Walks up from the object's own type until some class declares the method, because
			// DeclaredOnly finds only members declared on that exact type.
			for (Type type = target.GetType(); info == null; type = type.BaseType) {
				info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			}
			info.Invoke(target, args);
			Pump(100);
		}

		private static string ReadLog() {
			string text = "";
			// Reads every rotated log file. FileShare.ReadWrite lets a file be read while the
			// program may still be writing to it.
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(Log.BasePath), Path.GetFileName(Log.BasePath) + "_*.log")) {
				using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
					text += reader.ReadToEnd();
				}
			}
			return text;
		}

		/// <summary>
		/// Starts openbox on the X display, for the fixtures that minimise the window.
		/// </summary>
		internal static Process StartWindowManager() {
			ProcessStartInfo info = new ProcessStartInfo("openbox");
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			Process process = Process.Start(info);
			// The pause gives openbox time to take over the display before any window is
			// minimised.
			Thread.Sleep(1500);
			return process;
		}

		/// <summary>
		/// Pumps the window's messages (and so its timers) until the condition holds, or false after seconds.
		/// </summary>
		internal static bool WaitUntil(Func<bool> condition, int seconds) {
			Stopwatch watch = Stopwatch.StartNew();
			// The condition is checked before any pumping, so a condition that already holds
			// returns at once.
			while (!condition()) {
				if (watch.Elapsed > TimeSpan.FromSeconds(seconds)) {
					return false;
				}
				Pump(50);
			}
			return true;
		}

		internal static void Pump(int milliseconds) {
			Stopwatch watch = Stopwatch.StartNew();
			do {
				Application.DoEvents();
				// DoEvents handles pending messages, timers included, and the short sleep keeps
				// the loop from spinning. At least one pass runs even when milliseconds is 0.
				Thread.Sleep(10);
			} while (watch.ElapsedMilliseconds < milliseconds);
		}
	}
}
