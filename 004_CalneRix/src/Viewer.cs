using NorveRa;
using NorveRa.TVLibrary;

namespace CalneRix
{
	/// <summary>
	/// Writes one service's stream to a file for the front end to play while it is written. A viewer
	/// does not lock its card: asked for the card, it agrees, and the reservation's disposal stops it.
	/// </summary>
	public class Viewer : CardObject
	{
		private readonly string filename;
		private readonly short pmtPid;

		internal Viewer(CardReservation reservation, TuningInfo tuningInfo, string filename, short pmtPid)
			: base(reservation, tuningInfo, false)
		{
			this.filename = filename;
			this.pmtPid = pmtPid;
		}

		public bool Start()
		{
			return ObtainReservation(1);
		}

		public override bool RequestRelease()
		{
			return true;
		}

		protected override bool PrepareAndRunGraph(NormelorSourceGraph graph)
		{
			Service service = ScanningManager.ScanPmt(null, TuningInfo, pmtPid);
			FileSinkAttachment sink = RecordingFileTypeUtilities.GetAttachment(RecordingFileType.TransportStream, service);
			sink.FileName = filename;
			graph.Attach(sink);
			return graph.RunGraph() && sink.TunePmt(pmtPid);
		}
	}
}
