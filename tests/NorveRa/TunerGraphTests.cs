/*
 * Runs one tuned graph for the whole fixture and checks what the graph and ScanningManager produce
 * against the multiplex element from Air: the signal, the scanned and stored network, PMT scans
 * with and without a sections filter, a recording made through a second graph fed by the sink, and
 * the guide events. Every test shares the fields set in RunTheGraph, so all of them use the same
 * graph and sink, and the graph is disposed only after the last test. AssertStreams and Pids
 * compare a scanned service's PIDs with its element's attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using MelvaTec;
using NorveRa;
using NorveRa.MPEG2SI;
using NorveRa.TVLibrary;
using NUnit.Framework;

namespace Tests.NorveRa {
	/// <summary>
	/// One graph on the first stand-in card, tuned to a listed multiplex and running with a
	/// NormelorSink, as a card helper holds it.
	/// </summary>
	[TestFixture]
	public class TunerGraphTests {
		/// <summary>
		/// The multiplex element the tuning is built from; its service and event children hold the
		/// values every test expects.
		/// </summary>
		private XmlElement multiplex;
		private TuningInfo tuning;
		/// <summary>
		/// Named with a fresh GUID, so each run gets its own sink name; the recording test reads
		/// its DataInfo counter and builds a second graph on it.
		/// </summary>
		private NormelorSinkAttachment sink;
		private TVGraph graph;

		[OneTimeSetUp]
		public void RunTheGraph() {
			// The order matters: the tuning is read from the multiplex, and the graph needs both
			// the tuning and the sink.
			multiplex = Air.Multiplex();
			tuning = Air.Tuning(multiplex);
			sink = new NormelorSinkAttachment("Tests " + Guid.NewGuid());
			graph = Air.RunGraph(tuning, sink);
		}

		[OneTimeTearDown]
		public void DisposeTheGraph() {
			graph.Dispose();
		}

		private XmlElement ServiceWithAc3() {
			// Prefers a service with a non-empty ac3Pid, so the Private-stream check in
			// AssertStreams has something to match, and falls back to the first service when none
			// has one.
			return (XmlElement)multiplex.SelectSingleNode("service[@ac3Pid != '']") ?? (XmlElement)multiplex.SelectSingleNode("service");
		}

		/// <summary>
		/// Collects the PIDs of the service's streams of one type, in stream order; for Private
		/// streams, only those flagged IsAC3 count, so other private data stays out of the
		/// comparison.
		/// </summary>
		private static List<int> Pids(Service service, StreamType type) {
			List<int> pids = new List<int>();
			foreach (global::NorveRa.Stream stream in service.Streams)
				if (stream.Type == type && (type != StreamType.Private || stream.IsAC3))
					pids.Add(stream.PID);
			return pids;
		}

		/// <summary>
		/// The streams the tuner file gives the service, as the PMT must list them.
		/// </summary>
		private static void AssertStreams(XmlElement expected, Service service) {
			Assert.That(service.PmtPid, Is.EqualTo(Air.Number(expected, "pmtPid")));
			// A negative videoPid is taken as no video, and the PMT must then list no MPEG-2 video
			// stream.
			int video = Air.Number(expected, "videoPid");
			Assert.That(Pids(service, StreamType.MPEG2Video), Is.EqualTo(video < 0 ? new int[0] : new[] { video }));
			// Exactly one audio stream, MPEG-1 or MPEG-2, is allowed, and the next line requires
			// it to carry audioPid.
			Assert.That(Pids(service, StreamType.MPEG2Audio).Count + Pids(service, StreamType.MPEG1Audio).Count, Is.EqualTo(1));
			Assert.That(Pids(service, StreamType.MPEG2Audio).Contains(Air.Number(expected, "audioPid")) || Pids(service, StreamType.MPEG1Audio).Contains(Air.Number(expected, "audioPid")));
			// The same rule as for video: a negative ac3Pid requires that no AC-3 private stream
			// is listed.
			int ac3 = Air.Number(expected, "ac3Pid");
			Assert.That(Pids(service, StreamType.Private), Is.EqualTo(ac3 < 0 ? new int[0] : new[] { ac3 }));
		}

		[Test]
		public void AListedFrequencyHasAGoodSignalAndItsScanStoresTheNetwork() {
			// The fixture graph is tuned to a listed frequency, so its signal must be good and
			// must report the multiplex's quality attribute.
			SignalStatistics statistics = graph.GetSignalStatistics();
			Assert.That(statistics.IsGood, Is.True);
			Assert.That(statistics.Quality, Is.EqualTo(Air.Number(multiplex, "quality")));

			// Reads the tables through the running graph's sections filter; the row count at the
			// end checks that the services were also stored.
			Network network = ScanningManager.ScanNetwork(graph.SectionsFilter, tuning);
			Assert.That(network.Name, Is.EqualTo(multiplex.GetAttribute("networkName")));
			Assert.That(network.TuningInfo, Is.EqualTo(tuning));
			XmlNodeList expected = multiplex.SelectNodes("service");
			Assert.That(network.Services.Count, Is.EqualTo(expected.Count));
			foreach (XmlElement element in expected) {
				// Services are matched by program number against the id attribute; if no service
				// matches, service is null and the next line throws.
				Service service = network.Services.Find(s => s.ProgramNumber == Air.Number(element, "id"));
				Assert.That(service.Name, Is.EqualTo(element.GetAttribute("name")));
				Assert.That(service.ChannelNumber, Is.EqualTo(Air.Number(element, "channelNumber")));
				AssertStreams(element, service);
			}
			// Counts the Services rows under the network's Id, which must equal the number of
			// service elements.
			object stored = new DB().ExecuteScalar("SELECT COUNT(*) FROM Services WHERE NetworkID = ?", network.Id);
			Assert.That(Convert.ToInt32(stored), Is.EqualTo(expected.Count));
		}

		[Test]
		public void AnUnlistedFrequencyHasNoSignal() {
			// Adding 1000 gives a frequency that is not listed; this second graph runs without a
			// sink and is disposed at the end of the using.
			using (TVGraph other = Air.RunGraph(new TuningInfo(tuning.Frequency + 1000, tuning.Bandwidth), null))
				Assert.That(other.GetSignalStatistics().IsGood, Is.False);
		}

		[Test]
		public void ScanPmtReadsTheServiceFromTheRunningGraph() {
			XmlElement expected = ServiceWithAc3();
			// With a filter, ScanPmt reads the PMT from the running graph; it takes the PID as a
			// short.
			Service service = ScanningManager.ScanPmt(graph.SectionsFilter, tuning, (short)Air.Number(expected, "pmtPid"));
			Assert.That(service.ProgramNumber, Is.EqualTo(Air.Number(expected, "id")));
			AssertStreams(expected, service);
		}

		[Test]
		public void ScanPmtWithoutAFilterReadsTheStoredService() {
			XmlElement expected = ServiceWithAc3();
			short pmtPid = (short)Air.Number(expected, "pmtPid");
			// Scanning first puts the services in the database, where the filterless ScanPmt below
			// looks them up.
			Network network = ScanningManager.ScanNetwork(graph.SectionsFilter, tuning);

			// With a null filter, the service comes back with the stored Id and its Network filled
			// in, as the next lines check.
			Service service = ScanningManager.ScanPmt(null, tuning, pmtPid);
			Assert.That(service.Id, Is.EqualTo(network.Services.Find(s => s.PmtPid == pmtPid).Id));
			Assert.That(service.Network.Name, Is.EqualTo(network.Name));
			AssertStreams(expected, service);
			// For a tuning under which nothing was scanned, ScanPmt returns null.
			Assert.That(ScanningManager.ScanPmt(null, new TuningInfo(1000, 8), pmtPid), Is.Null);
		}

		[Test]
		public void AFileSinkWritesTheServicesPacketsAndDataInfoCountsThem() {
			XmlElement expected = ServiceWithAc3();
			short pmtPid = (short)Air.Number(expected, "pmtPid");
			Service service = ScanningManager.ScanPmt(graph.SectionsFilter, tuning, pmtPid);
			string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ts");
			long counted = 0;
			// Each call reads and resets the sink's count; this first value is dropped, so the
			// next reset covers only the recording.
			sink.DataInfo.ResetDataProcessed(ref counted);

			// A second graph takes its input from the sink; the file sink is attached before
			// RunGraph, and the PMT is tuned only after the graph runs.
			using (NormelorSourceGraph recorder = new NormelorSourceGraph(sink)) {
				FileSinkAttachment fileSink = new FileSinkAttachment(service);
				fileSink.FileName = fileName;
				recorder.Attach(fileSink);
				Assert.That(recorder.RunGraph(), Is.True);
				Assert.That(fileSink.TunePmt(pmtPid), Is.True);
				// Records for two seconds; disposing the recorder leaves the fixture graph
				// running, which the last assertion checks.
				Thread.Sleep(2000);
				recorder.Stop();
			}
			sink.DataInfo.ResetDataProcessed(ref counted);
			// More than 188 × 500 = 94,000 bytes must have passed the sink during the recording.
			Assert.That(counted, Is.GreaterThan(188 * 500));

			byte[] data = File.ReadAllBytes(fileName);
			File.Delete(fileName);
			// The file must hold only whole 188-byte transport packets.
			Assert.That(data.Length % 188, Is.EqualTo(0));
			// The allowed PIDs are the PAT (0), the PMT, the PCR PID and the service's own
			// streams.
			List<int> allowed = new List<int> { 0, pmtPid, service.PcrPid };
			foreach (global::NorveRa.Stream stream in service.Streams)
				allowed.Add(stream.PID);
			Dictionary<int, int> packets = new Dictionary<int, int>();
			for (int offset = 0; offset < data.Length; offset += 188) {
				// The PID has 13 bits: the low five bits of byte 1 form the high part and byte 2
				// the low part, e.g. 0x41 0x00 gives 0x100 = 256.
				int pid = ((data[offset + 1] & 0x1F) << 8) | data[offset + 2];
				Assert.That(allowed, Does.Contain(pid));
				packets[pid] = packets.ContainsKey(pid) ? packets[pid] + 1 : 1;
			}
			// Video, PAT and PMT must each appear at least once.
			Assert.That(packets.Keys, Does.Contain(Air.Number(expected, "videoPid")).And.Contain(0).And.Contain((int)pmtPid));

			// The counter was just reset, so after half a second a positive count shows that data
			// still reaches the sink.
			Thread.Sleep(500);
			sink.DataInfo.ResetDataProcessed(ref counted);
			Assert.That(graph.IsRunning && counted > 0, Is.True, "the source graph runs on after the recording graph is gone");
		}

		/// <summary>
		/// Parses "h:mm" or "-h:mm" into signed minutes; the sign covers both parts, e.g. "-1:30"
		/// gives -(60 + 30) = -90.
		/// </summary>
		private static int Minutes(string time) {
			bool negative = time.StartsWith("-");
			string[] parts = time.TrimStart('-').Split(':');
			int minutes = int.Parse(parts[0], CultureInfo.InvariantCulture) * 60 + int.Parse(parts[1], CultureInfo.InvariantCulture);
			return negative ? -minutes : minutes;
		}

		/// <summary>
		/// Each service's events must be the tuner file's, less those already over, at the same
		/// distances from each other.
		/// </summary>
		[Test]
		public void TheGuideComesOutAsEpgEventsOfEachService() {
			// One list holds the events of all services, and each service's share is picked out by
			// program number.
			List<EpgEvent> events = ScanningManager.ScanEpg(graph.SectionsFilter, tuning);
			foreach (XmlElement element in multiplex.SelectNodes("service")) {
				List<EpgEvent> found = events.FindAll(e => e.Service.ProgramNumber == Air.Number(element, "id"));
				XmlNodeList expected = element.SelectNodes("event");
				// Events that are already over are missing from the scan, so the found events line
				// up with the last found.Count expected ones, and skipped is how many come before
				// them.
				int skipped = expected.Count - found.Count;
				Assert.That(found.Count, Is.GreaterThan(0));
				Assert.That(skipped, Is.GreaterThanOrEqualTo(0));
				for (int i = 0; i < found.Count; i++) {
					XmlElement item = (XmlElement)expected[skipped + i];
					Assert.That(found[i].Service.Name, Is.EqualTo(element.GetAttribute("name")));
					Assert.That(found[i].Title, Is.EqualTo(item.GetAttribute("title")));
					Assert.That(found[i].Text, Is.EqualTo(item.GetAttribute("text")));
					Assert.That(found[i].Length, Is.EqualTo(TimeSpan.FromMinutes(Air.Number(item, "length"))));
					// Starts are compared as offsets from the first found event, e.g. expected
					// starts "1:00" and "1:45" give 105 - 60 = 45 minutes, which must equal the
					// gap between the two found starts.
					Assert.That((found[i].Start - found[0].Start).TotalMinutes,
						Is.EqualTo(Minutes(item.GetAttribute("start")) - Minutes(((XmlElement)expected[skipped]).GetAttribute("start"))));
				}
			}
		}
	}
}
