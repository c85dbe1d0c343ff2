using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using MelvaTec.WebServices;
using NUnit.Framework;
using RegionSettingsUtil;

namespace Tests.MelvaTec {
	/// <summary>
	/// The front end's client of the maker's web service (ErrorReporter) against the web stand-in.
	/// </summary>
	[TestFixture, NonParallelizable]
	public class WebServiceTests {
		private WebServerProcess server;
		private ErrorReporter reporter;

		[OneTimeSetUp]
		public void StartServer() {
			server = new WebServerProcess();
			reporter = new ErrorReporter();
			reporter.Url = server.BaseUrl + "MelvaTec/Service.asmx";
		}

		[OneTimeTearDown]
		public void StopServer() {
			server.Dispose();
			reporter.Dispose();
		}

		/// <summary>
		/// The wizard's calls: the regions, then a region's express-scan frequencies (the tuner file's), its guide
		/// sources and channels.
		/// </summary>
		[Test]
		public void RegionsComeFromTheService() {
			Region[] regions = null;
			RegionSettings settings = null;
			ManualResetEvent done = new ManualResetEvent(false);
			reporter.GetRegionsCompleted += delegate(object sender, GetRegionsCompletedEventArgs e) { regions = e.Result; done.Set(); };
			reporter.GetRegionCompleted += delegate(object sender, GetRegionCompletedEventArgs e) { settings = e.Result; done.Set(); };
			reporter.GetRegionsAsync();
			Assert.That(done.WaitOne(20000), Is.True);
			done.Reset();
			reporter.GetRegionAsync(regions[0].Country, regions[0].Name);
			Assert.That(done.WaitOne(20000), Is.True);

			XElement[] multiplexes = XDocument.Load(Path.Combine(TestContext.CurrentContext.TestDirectory, "tuners.xml")).Root.Elements("multiplex").ToArray();
			Assert.That(settings.Frequencies, Is.EqualTo(multiplexes.Select(m => (int)m.Attribute("frequency"))));
			Assert.That(settings.Bandwidths, Is.EqualTo(multiplexes.Select(m => (int)m.Attribute("bandwidth"))));
			Assert.That(settings.GathererSettings[0].Source, Is.EqualTo(server.BaseUrl + "xmltv.xml"));
			Assert.That(settings.ChannelSettings.Select(c => c.Title), Is.EquivalentTo(multiplexes.Elements("service").Select(s => (string)s.Attribute("name"))));
		}

		/// <summary>
		/// An error report (its errors and words, then its zip) is kept by the service; a report it never began is refused.
		/// </summary>
		[Test]
		public void ErrorReportIsStored() {
			string id = reporter.BeginAddErrorLog(new ErrorItem[] { new ErrorItem() }, "user", "user@example.org", "It stopped.");
			Assert.That(reporter.FinishSendErrorLogs(id, new byte[] { 80, 75, 5, 6 }), Is.True);
			Assert.That(File.ReadAllText(Path.Combine(server.ReportsFolder, id + ".xml")), Does.Contain("It stopped.").And.Contain("ErrorItem"));
			Assert.That(File.ReadAllBytes(Path.Combine(server.ReportsFolder, id + ".zip")), Is.EqualTo(new byte[] { 80, 75, 5, 6 }));
			Assert.That(reporter.FinishSendErrorLogs("unknown", new byte[0]), Is.False);
		}
	}
}
