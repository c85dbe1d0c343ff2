using System;
using System.Collections.Generic;
using DirectShowLib;
using DirectShowLib.BDA;

namespace NorveRa
{
    /// <summary>
    /// Something a TVGraph carries besides its source: viewers, sinks. Initialise adds its filters
    /// to the graph; the demultiplexer output pins it makes are removed again on Dispose.
    /// </summary>
    public abstract class GraphAttachment : IDisposable
    {
        private TVGraph graph;
        private List<string> demuxPins = new List<string>();
        private Dictionary<IMPEG2PIDMap, int> mappedPids = new Dictionary<IMPEG2PIDMap, int>();

        public TVGraph Graph
        {
            get { return graph; }
        }

        /// <summary>
        /// Called by TVGraph.Attach.
        /// </summary>
        public virtual void Initialise(TVGraph graph)
        {
            this.graph = graph;
        }

        /// <summary>
        /// Called by TVGraph.RunGraph just before the graph runs.
        /// </summary>
        public virtual void OnPreRun()
        {
        }

        /// <summary>
        /// A new demultiplexer output pin that is rendered.
        /// </summary>
        protected IPin CreateDemuxOutputPin(AMMediaType mediaType, string pinName)
        {
            return CreateDemuxOutputPin(mediaType, pinName, true);
        }

        /// <summary>
        /// A new demultiplexer output pin (it also implements IMPEG2PIDMap); with render, the graph
        /// connects it to a renderer for its media type.
        /// </summary>
        protected IPin CreateDemuxOutputPin(AMMediaType mediaType, string pinName, bool render)
        {
            IPin pin;
            DsError.ThrowExceptionForHR(((IMpeg2Demultiplexer)graph.Demux).CreateOutputPin(mediaType, pinName, out pin));
            demuxPins.Add(pinName);
            if (render) DsError.ThrowExceptionForHR(graph.GraphBuilder.Render(pin));
            return pin;
        }

        /// <summary>
        /// Maps the PID to the pin in place of the one mapped before.
        /// </summary>
        protected void MapPid(IMPEG2PIDMap pin, MediaSampleContent content, short pid)
        {
            int previous;
            if (mappedPids.TryGetValue(pin, out previous)) pin.UnmapPID(1, new int[] { previous });
            DsError.ThrowExceptionForHR(pin.MapPID(1, new int[] { pid }, content));
            mappedPids[pin] = pid;
        }

        public virtual void Dispose()
        {
            if (graph != null && graph.Demux != null)
            {
                foreach (string pinName in demuxPins) ((IMpeg2Demultiplexer)graph.Demux).DeleteOutputPin(pinName);
            }
            demuxPins.Clear();
            mappedPids.Clear();
        }
    }
}
