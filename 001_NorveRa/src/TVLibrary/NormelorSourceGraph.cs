using System;
using DirectShowLib;
using DirectShowLib.Utils;

namespace NorveRa.TVLibrary
{
    /// <summary>
    /// A graph fed by the NormelorSource filter with the stream that a NormelorSinkAttachment
    /// publishes, rather than by a tuner. By default the source feeds a tee with the demultiplexer
    /// and a sections filter; without the tee it feeds the demultiplexer alone. Disposing it leaves
    /// the source graph of the sink running.
    /// </summary>
    public class NormelorSourceGraph : TVGraph
    {
        /// <summary>
        /// CLSID of the NormelorSource filter.
        /// </summary>
        private static readonly Guid NormelorSourceClsid = new Guid("5F3B9D61-0E2A-4C7D-B8F4-6A1E3C9D2B70");

        private NormelorSinkAttachment sink;
        private IBaseFilter source;
        private bool includeTee = true;

        public NormelorSourceGraph(NormelorSinkAttachment sink)
        {
            this.sink = sink;
            if (sink.Graph != null) tuningInfo = sink.Graph.TuningInfo;
            source = FilterGraphTools.AddFilterFromClsid(graphBuilder, NormelorSourceClsid, "NormelorSource");
            DsError.ThrowExceptionForHR(((IFileSourceFilter)source).Load(sink.Name, null));
            ConnectSource();
        }

        /// <summary>
        /// Whether a tee (with the sections filter) sits between the source and the demultiplexer.
        /// Set it before attaching anything.
        /// </summary>
        public bool IncludeTee
        {
            get { return includeTee; }
            set
            {
                if (value == includeTee) return;
                includeTee = value;
                foreach (IBaseFilter filter in new IBaseFilter[] { tee, demux, sectionsFilter })
                {
                    if (filter != null) graphBuilder.RemoveFilter(filter);
                }
                ConnectSource();
            }
        }

        private void ConnectSource()
        {
            tee = null;
            demux = null;
            sectionsFilter = null;
            if (includeTee)
            {
                tee = (IBaseFilter)new InfTee();
                DsError.ThrowExceptionForHR(graphBuilder.AddFilter(tee, "Infinite Pin Tee"));
                FilterGraphTools.ConnectFilters(graphBuilder, DsFindPin.ByDirection(source, PinDirection.Output, 0),
                    DsFindPin.ByDirection(tee, PinDirection.Input, 0), false);
                AddDemuxAndSections(tee);
            }
            else
            {
                AddDemux(source);
            }
        }

        /// <summary>
        /// The source graph does the tuning; this graph receives whatever it is tuned to.
        /// </summary>
        protected override void SubmitTuneRequest(TuningInfo tuningInfo, int serviceId)
        {
        }

        /// <summary>
        /// The signal of the source graph's tuner.
        /// </summary>
        public override SignalStatistics GetSignalStatistics()
        {
            return sink.Graph == null ? null : sink.Graph.GetSignalStatistics();
        }
    }
}
