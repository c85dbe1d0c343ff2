/*
 * For each ViewingAttachmentType, builds a graph on the first detected card, tunes a service with
 * video through a viewer on a host control, and uses PassesOnly to check that the demultiplexer's
 * video and audio pins each carry only that service's PID.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using DirectShowLib;
using DirectShowLib.BDA;
using NorveRa;
using NUnit.Framework;

namespace Tests.NorveRa {
	[TestFixture]
	public class ViewerTests {
		/// <summary>
		/// Whether the demultiplexer pin of that name passes the PID and no other: samples flow from
		/// it (to a counter put in place of its renderer) until that PID is unmapped.
		/// </summary>
		private static bool PassesOnly(TVGraph graph, string pinName, int pid) {
			IBaseFilter demux;
			graph.GraphBuilder.FindFilterByName("MPEG-2 Demultiplexer", out demux);
			IPin pin;
			demux.FindPin(pinName, out pin);
			PayloadCounter counter = new PayloadCounter();
			graph.GraphBuilder.AddFilter(counter, pinName + " Counter");
			counter.Run(0);
			// The counter is already running, so the pin, taken from its renderer and connected
			// straight to the counter, is counted from its first sample.
			graph.GraphBuilder.Disconnect(pin);
			graph.GraphBuilder.ConnectDirect(pin, DsFindPin.ByDirection(counter, PinDirection.Input, 0), null);
			bool flows = counter.CountFor(500) > 0;
			((IMPEG2PIDMap)pin).UnmapPID(1, new[] { pid });
			// This short count after the unmap is discarded, so samples already in flight are not
			// counted; the final 500 ms window must then see none.
			counter.CountFor(100);
			return flows && counter.CountFor(500) == 0;
		}

		[Test]
		public void AViewerOnAHostControlMapsTheServicesVideoAndAudio([Values] ViewingAttachmentType type) {
			XmlElement multiplex = Air.Multiplex();
			XmlElement expected = (XmlElement)multiplex.SelectSingleNode("service[@videoPid != '']");
			TuningInfo tuning = Air.Tuning(multiplex);
			using (Control host = new Control())
			using (TVGraph graph = TVCard.DetectCards()[0].CreateGraph()) {
				// Gives the host a window handle before the viewer is created on it.
				host.CreateControl();
				ViewingGraphAttachment viewer = ViewingGraphAttachment.CreateViewer(type, host, 1);
				graph.Attach(viewer);
				graph.SubmitTuneRequest(tuning);
				Assert.That(graph.RunGraph(), Is.True);
				Service service = ScanningManager.ScanPmt(graph.SectionsFilter, tuning, (short)Air.Number(expected, "pmtPid"));

				Assert.That(viewer.Tune(service, 0), Is.True);
				Assert.That(PassesOnly(graph, "Video 0", Air.Number(expected, "videoPid")), Is.True);
				Assert.That(PassesOnly(graph, "Audio", Air.Number(expected, "audioPid")), Is.True);
			}
		}
	}
}
