/*
 * Drives File > Report errors on the shared running program window. Setup stores two errors and
 * turns automatic submitting off. It then forces one tick of the error module's private timer, so
 * the status-bar count reads "2 errors". Teardown resets SubmitErrors to null and deletes the
 * stored errors. One test sends to a local web server process; the other sends to a free port
 * where nothing listens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using ICSharpCode.SharpZipLib.Zip;
using MelvaTec;
using MelvaTec.Modules;
using NUnit.Framework;

namespace Tests.MelvaTec {
	/// <summary>
	/// Errors that the program stored, counted in the status bar and sent with File > Report errors.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
	public class ErrorReportTests {
		[OneTimeSetUp]
		public void StartProgram() {
			RunningProgram.Form.Show();
		}

		[SetUp]
		public void StoreTwoErrors() {
			// GetErrorCount gives how many rows to delete, so this empties the store whatever
			// earlier fixtures left behind.
			Log.ErrorItem.DeleteItems(Log.GetErrorCount());
			DebugException.CheckException(new WebException("guide source one failed"));
			DebugException.CheckException(new WebException("guide source two failed"));
			ErrorHandlingModule.Current.SubmitErrors = false;
			// The periodic check counts them; with SubmitErrors false it asks nothing.
			System.Windows.Forms.Timer timer = (System.Windows.Forms.Timer)typeof(ErrorHandlingModule).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ErrorHandlingModule.Current);
			// Calling the timer's protected OnTick runs its Tick handlers at once instead of
			// waiting for the interval.
			typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(timer, new object[] { EventArgs.Empty });
			Assert.AreEqual("2 errors", Count());
		}

		[TearDown]
		public void Forget() {
			ErrorHandlingModule.Current.SubmitErrors = null;
			Log.ErrorItem.DeleteItems(Log.GetErrorCount());
		}

		[Test]
		public void ReportErrorsSendsTheErrorsTheLogsAndTheUsersWords() {
			using (WebServerProcess web = new WebServerProcess()) {
				RunningProgram.SetAppSetting("WebServiceUrl", web.BaseUrl + "MelvaTec/Service.asmx");
				// The click waits until the count text is empty, meaning the errors were sent and
				// cleared. Shown collects message texts, and none is expected.
				List<string> shown = RunningProgram.Click(MenuItem("Report errors"), Answer, delegate { return Count() == ""; });
				CollectionAssert.IsEmpty(shown);
				Assert.AreEqual("", Count());

				// The report is stored as an XML file with a zip of the same name beside it. The
				// file holding the first error is the one picked.
				string file = Directory.GetFiles(web.ReportsFolder, "*.xml").Single(xml => File.ReadAllText(xml).Contains("guide source one failed"));
				string report = File.ReadAllText(file);
				StringAssert.Contains("guide source two failed", report);
				StringAssert.Contains("viewer@example.org", report);
				StringAssert.Contains("The guide stopped", report);
				StringAssert.Contains(Environment.OSVersion.VersionString, report);
				using (ZipFile zip = new ZipFile(Path.ChangeExtension(file, ".zip"))) {
					Assert.IsNotNull(zip.GetEntry(Path.GetFileName(Log.BasePath) + "_0.log"));
				}
			}
		}

		[Test]
		public void AReportTheServiceDoesNotGetKeepsTheErrors() {
			RunningProgram.SetAppSetting("WebServiceUrl", "http://localhost:" + WebServerProcess.FreePort() + "/MelvaTec/Service.asmx");
			List<string> shown = RunningProgram.Click(MenuItem("Report errors"), Answer, null);
			StringAssert.StartsWith("The error report could not be sent", shown.Single());
			// Pumping gives the program time to change the count if it would; the count must stay
			// at 2.
			FrontEndTests.Pump(300);
			Assert.AreEqual("2 errors", Count());
		}

		/// <summary>
		/// Fills in and accepts only the report dialog. Returning false leaves any other form to
		/// the caller.
		/// </summary>
		private static bool Answer(Form dialog) {
			ReportErrorsDialog report = dialog as ReportErrorsDialog;
			if (report == null) {
				return false;
			}
			report.Email = "viewer@example.org";
			report.Comments = "The guide stopped";
			((Button)report.AcceptButton).PerformClick();
			return true;
		}

		private static string Count() {
			return ((BaseItem)RunningProgram.Field("mnuErrorCount")).Text;
		}

		private static BaseItem MenuItem(string text) {
			foreach (BaseItem item in ((BaseItem)RunningProgram.Field("mnuLeftContainer")).SubItems) {
				if (item.Text == text) {
					return item;
				}
			}
			return null;
		}
	}
}
