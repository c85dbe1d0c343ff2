/*
 * Drives File menu items on the shared running program through RunningProgram.Click. Its callback
 * answers each dialog that opens, and its result lists the message texts shown. Register is fed an
 * invalid licence file and a missing one. Show Grid and Statistics are read back from data placed
 * in the show cache and the statistics table. The exit test instead starts the program as separate
 * mono processes with their own data folder, finds their windows with xdotool and closes them with
 * Alt+F4.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec;
using MelvaTec.Controls.Debug;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Modules;
using NUnit.Framework;

namespace Tests.MelvaTec {
	/// <summary>
	/// File > Register, File > Debug > Show Grid and Statistics on the running program, and File >
	/// Exit of a program of its own.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
	public class FileMenuTests {
		[OneTimeSetUp]
		public void StartProgram() {
			RunningProgram.Form.Show();
		}

		[Test]
		public void RegisterRefusesALicenceFileAndSaysSo() {
			string licence = Path.GetTempFileName();
			File.WriteAllBytes(licence, new byte[] { 1, 2, 3 });
			// Three bytes are not accepted as a licence, and the program must stay unlicensed.
			StringAssert.Contains("not accepted", Register(licence));
			Assert.IsFalse(LicenseManager.Licensed);
			StringAssert.Contains("does not exist", Register(licence + ".missing"));
		}

		[Test]
		public void ShowGridListsTheCachedShowsOfEachChannel() {
			Channel one = new Channel("grid1", "Grid One");
			Channel two = new Channel("grid2", "Grid Two");
			// Only these two channels are set, so the grid should hold exactly their two shows, in
			// channel order.
			UserSettings.Current.Channels = new List<Channel> { one, two };
			DateTime start = DateTime.Today.AddHours(9);
			CacheShow(one, start, "Morning News");
			CacheShow(two, start.AddHours(1), "Cartoons");

			List<string> rows = new List<string>();
			RunningProgram.Click(DebugItem("cmdShowGrid"), delegate(Form grid) {
				foreach (DataGridViewRow row in ((DataGridView)grid.Controls["gridShows"]).Rows) {
					// Each row is read as channel, start time and title, taken from cells 0, 1 and
					// 3.
					rows.Add(row.Cells[0].Value + " " + ((DateTime)row.Cells[1].Value).ToString("HH:mm") + " " + row.Cells[3].Value);
				}
				grid.Close();
				return true;
			}, delegate { return rows.Count > 0; });
			CollectionAssert.AreEqual(new[] { "Grid One 09:00 Morning News", "Grid Two 10:00 Cartoons" }, rows);
		}

		[Test]
		public void StatisticsShowsTheRecordingCounters() {
			// Emptying the table first makes the counters exactly 1 recording and 90 minutes,
			// which is shown as 01:30:00.
			new DB().ExecuteNonQuery("DELETE FROM Statistics");
			StatisticsManager.Increment("RecordingCount");
			StatisticsManager.Add("RecordingTime", TimeSpan.FromMinutes(90));
			// Returning false answers no dialog, so the statistics text comes back as the single
			// shown message.
			List<string> shown = RunningProgram.Click(DebugItem("mnuStatistics"), delegate { return false; }, null);
			Assert.AreEqual("Recordings: 1\nRecording time: 01:30:00", shown.Single());
		}

		/// <summary>
		/// Closing the main window ends MelvaTec.exe, so that the next start opens its window at once.
		/// </summary>
		[Test]
		public void ExitEndsTheProcessAndANewStartWorks() {
			string data = Path.Combine(Path.GetTempPath(), "TalteRelExit" + Guid.NewGuid().ToString("N"));
			using (Process windowManager = FrontEndTests.StartWindowManager()) {
				// Windows with that title that are already open, such as the shared program's own,
				// are noted so that only the new process's window is picked.
				string[] running = Xdotool("search --name ^MelvaTec$").Split('\n');
				// Two starts in a row: the second start shows its window only if the first one
				// really ended.
				for (int start = 0; start < 2; start++) {
					using (Process program = Start(data)) {
						string window = "";
						Stopwatch watch = Stopwatch.StartNew();
						while (window == "" && watch.Elapsed < TimeSpan.FromSeconds(60)) {
							Thread.Sleep(500);
							window = Xdotool("search --name ^MelvaTec$").Split('\n').Except(running).FirstOrDefault() ?? "";
						}
						Assert.AreNotEqual("", window, "start " + start + " shows its window");
						// The --sync option waits until the window is active before Alt+F4 is
						// sent.
						Xdotool("windowactivate --sync " + window + " key alt+F4");
						Assert.IsTrue(program.WaitForExit(20000), "start " + start + " ends");
					}
				}
				if (!windowManager.HasExited) {
					windowManager.Kill();
				}
			}
		}

		private static string Register(string licence) {
			return RunningProgram.Click((BaseItem)RunningProgram.Field("mnuRegister"), delegate(Form dialog) {
				RegistrationForm form = dialog as RegistrationForm;
				if (form == null) {
					return false;
				}
				form.Controls.Find("txtLicensePath", true)[0].Text = licence;
				((Button)form.AcceptButton).PerformClick();
				return true;
			}, null).Single();
		}

		private static BaseItem DebugItem(string name) {
			return RunningProgram.Form.DebugMenu.SubItems[name];
		}

		private static void CacheShow(Channel channel, DateTime start, string title) {
			Show show = new Show(start);
			show.Channel = channel;
			show.EndTime = start.AddMinutes(30);
			show.Programmes.Add(new Programme(title, null));
			ShowCacheModule.Current.AddShow(show);
		}

		/// <summary>
		/// MelvaTec.exe in a process of its own, on the data folder.
		/// </summary>
		private static Process Start(string data) {
			// Runs the program's own assembly under mono, with the data folder passed in the
			// variable named by Utility.DataFolderVariable.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			info.EnvironmentVariables[Utility.DataFolderVariable] = data;
			return Process.Start(info);
		}

		private static string Xdotool(string arguments) {
			ProcessStartInfo info = new ProcessStartInfo("xdotool", arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process process = Process.Start(info)) {
				// Output is read fully before WaitForExit, so a full pipe cannot block the child
				// process.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output.Trim();
			}
		}
	}
}
