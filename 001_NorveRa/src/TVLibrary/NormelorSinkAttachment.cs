using System;
using DirectShowLib;
using DirectShowLib.Utils;

namespace NorveRa.TVLibrary
{
    /// <summary>
    /// Puts a NormelorSink filter on the source graph's tee. The sink publishes the whole transport
    /// stream under the attachment's name (its filter name), for any number of NormelorSourceGraphs
    /// to read, and counts the bytes for DataInfo.
    /// </summary>
    public class NormelorSinkAttachment : GraphAttachment
    {
        /// <summary>
        /// CLSID of the NormelorSink filter.
        /// </summary>
        internal static readonly Guid NormelorSinkClsid = new Guid("0C7A2E94-3B5D-4F18-A6E2-91D4C8B7F015");

        private string name;
        private IBaseFilter sink;

        public NormelorSinkAttachment(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The name the stream is published under.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The sink's byte counter; null before the attachment is initialised.
        /// </summary>
        public IDataInfo DataInfo
        {
            get { return sink as IDataInfo; }
        }

        public override void Initialise(TVGraph graph)
        {
            base.Initialise(graph);
            sink = FilterGraphTools.AddFilterFromClsid(graph.GraphBuilder, NormelorSinkClsid, name);
            FilterGraphTools.ConnectFilters(graph.GraphBuilder, TVGraph.FindFreeOutput(graph.Tee),
                DsFindPin.ByDirection(sink, PinDirection.Input, 0), false);
        }

        /// <summary>
        /// Takes the sink out of the graph, which ends the publication.
        /// </summary>
        public override void Dispose()
        {
            if (sink != null && Graph.GraphBuilder != null) Graph.GraphBuilder.RemoveFilter(sink);
            sink = null;
            base.Dispose();
        }
    }
}
