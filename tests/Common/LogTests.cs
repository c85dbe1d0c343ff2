/*
 * Checks the rotating text log that Log writes as BasePath plus _0.log, _1.log and so on. Each
 * test points the static BasePath at a fresh folder and restores it afterwards, because every
 * later test shares that value. The last test runs logging on its own STA thread with a message
 * loop, so that the dialog shown on a failed write can be answered.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MelvaTec;
using NUnit.Framework;

namespace Tests.Common {
	[TestFixture]
	public class LogTests {
		private string folder;
		private string oldBasePath;

		[SetUp]
		public void UseTemporaryFolder() {
			folder = Path.Combine(Utility.DataFolder, "logs" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			oldBasePath = Log.BasePath;
			Log.BasePath = Path.Combine(folder, "Program");
		}

		[TearDown]
		public void RestoreBasePath() {
			Log.BasePath = oldBasePath;
		}

		private string LogPath(int n) {
			return Path.Combine(folder, "Program_" + n + ".log");
		}

		[Test]
		public void WriteLineGoesToTheFirstFileBehindTheDatePrefix() {
			Log.WriteLine("value {0}", 42);
			// The cast selects the object overload, and the braces come out unchanged.
			Log.WriteLine((object)"plain {braces}");

			string[] lines = File.ReadAllLines(LogPath(0));
			Assert.That(lines, Has.Length.EqualTo(2));
			Assert.That(lines[0], Does.Match(@"^\d\d/\d\d \d\d:\d\d:\d\d - [\d.]+: value 42$"));
			Assert.That(lines[1], Does.EndWith(": plain {braces}"));
		}

		[Test]
		public void PastFiftyKilobytesTheNextFileIsUsedWrappingRound() {
			string filler = new string('x', 1000);
			// Sixty lines of a thousand characters carry the first file past 50 KB, so the
			// remaining lines go to the second file.
			for (int i = 0; i < 60; i++)
				Log.WriteLine((object)filler);
			Assert.That(File.Exists(LogPath(1)), Is.True);
			Assert.That(new FileInfo(LogPath(0)).Length, Is.GreaterThan(50 * 1024));

			// The newest file is the fourth and is full: the next line starts the first afresh.
			File.WriteAllText(LogPath(3), new string('y', 50 * 1024 + 1));
			// The later write time makes the fourth file the newest. Because it is over the limit,
			// the next line wraps round and starts the first file empty.
			File.SetLastWriteTimeUtc(LogPath(3), DateTime.UtcNow.AddMinutes(1));
			Log.WriteLine((object)"wrapped");
			Assert.That(File.ReadAllLines(LogPath(0)), Has.Length.EqualTo(1));
			StringAssert.EndsWith(": wrapped", File.ReadAllText(LogPath(0)).TrimEnd());
		}

		[Test]
		public void AFailedWriteInAProgramWithWindowsAsksForAnotherFolderOrStopsLogging() {
			string blocked = Path.Combine(folder, "file");
			File.WriteAllText(blocked, "");
			string chosen = Path.Combine(folder, "chosen");
			Directory.CreateDirectory(chosen);

			// A path under a plain file cannot be created, so the write fails and the dialog
			// appears. Answering OK with a folder moves the log there.
			Log.BasePath = Path.Combine(blocked, "Program");
			RunOnWindowThread(DialogResult.OK, chosen, () => Log.WriteLine("moved"));
			StringAssert.EndsWith(": moved", File.ReadAllText(Path.Combine(chosen, "Program_0.log")).TrimEnd());

			Log.BasePath = Path.Combine(blocked, "Program");
			// Cancel stops logging. The second line raises no further dialog, and neither line
			// reaches the chosen folder's file.
			int asked = RunOnWindowThread(DialogResult.Cancel, chosen, () => { Log.WriteLine("dropped"); Log.WriteLine("dropped again"); });
			Assert.That(asked, Is.EqualTo(1));
			Assert.That(File.ReadAllLines(Path.Combine(chosen, "Program_0.log")), Has.Length.EqualTo(1));
		}

		/// <summary>
		/// Runs the action inside a message loop and answers every LogFailedDialog it shows; returns
		/// how many were shown.
		/// </summary>
		private static int RunOnWindowThread(DialogResult answer, string folder, Action action) {
			int asked = 0;
			Thread thread = new Thread(() => {
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += delegate {
					foreach (Form form in Application.OpenForms) {
						LogFailedDialog dialog = form as LogFailedDialog;
						// Checking for DialogResult None skips a dialog that has been answered but
						// not yet closed, so each shown dialog is counted once.
						if (dialog != null && dialog.Visible && dialog.DialogResult == DialogResult.None) {
							asked++;
							dialog.Folder = folder;
							dialog.DialogResult = answer;
							break;
						}
					}
				};
				timer.Start();
				Form host = new Form();
				host.Shown += delegate { action(); host.Close(); };
				// Application.Run provides the message loop that both the modal dialog and the
				// polling timer need. The host form runs the action once it is shown and then
				// closes, which ends the loop.
				Application.Run(host);
				timer.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.That(thread.Join(30000), Is.True);
			return asked;
		}
	}
}
