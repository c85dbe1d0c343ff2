using System;
using System.Collections.Generic;
using DirectShowLib;
using DirectShowLib.BDA;
using DirectShowLib.Utils;
using MelvaTec;
using NorveRa.TVLibrary;

namespace NorveRa
{
    /// <summary>
    /// Records one service as a transport stream file: a demultiplexer pin passes the transport
    /// packets of the service's PAT, PMT, PCR and elementary stream PIDs to a NormelorSink that
    /// writes them to FileName.
    /// </summary>
    public class FileSinkAttachment : GraphAttachment
    {
        private Service service;
        private string fileName;
        private IBaseFilter sink;
        private IMPEG2PIDMap pin;

        /// <summary>
        /// service may be null; TunePmt then reads the PMT from the graph.
        /// </summary>
        public FileSinkAttachment(Service service)
        {
            this.service = service;
        }

        /// <summary>
        /// The file to write; set it before the attachment is attached.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public override void Initialise(TVGraph graph)
        {
            base.Initialise(graph);
            AMMediaType mediaType = new AMMediaType();
            mediaType.majorType = MediaType.Stream;
            mediaType.subType = MediaSubType.Mpeg2Transport;
            pin = (IMPEG2PIDMap)CreateDemuxOutputPin(mediaType, "Transport Stream", false);

            sink = FilterGraphTools.AddFilterFromClsid(graph.GraphBuilder, NormelorSinkAttachment.NormelorSinkClsid, "File Sink");
            DsError.ThrowExceptionForHR(((IFileSinkFilter)sink).SetFileName(fileName, null));
            FilterGraphTools.ConnectFilters(graph.GraphBuilder, (IPin)pin, DsFindPin.ByDirection(sink, PinDirection.Input, 0), false);
        }

        /// <summary>
        /// Maps the PIDs of the service whose PMT is on pmtPid: the service given at creation, or the
        /// one ScanningManager reads from the graph. Returns false when no such service is found.
        /// </summary>
        public bool TunePmt(short pmtPid)
        {
            Service tuned = service;
            if (tuned == null || tuned.PmtPid != pmtPid) tuned = ScanningManager.ScanPmt(Graph.SectionsFilter, Graph.TuningInfo, pmtPid);
            if (tuned == null)
            {
                Log.WriteLine("Unable to find PMT {0}", pmtPid);
                return false;
            }

            List<int> pids = new List<int>();
            pids.Add((int)MPEG2SI.DVBReservedPID.PAT);
            pids.Add(pmtPid);
            if (tuned.PcrPid != 0x1FFF && !pids.Contains(tuned.PcrPid)) pids.Add(tuned.PcrPid);
            foreach (Stream stream in tuned.Streams)
            {
                if (!pids.Contains(stream.PID)) pids.Add(stream.PID);
            }
            int hr = pin.MapPID(pids.Count, pids.ToArray(), MediaSampleContent.TransportPacket);
            if (hr < 0)
            {
                Log.WriteLine("Unable to map PIDs: 0x{0:X8}", hr);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the sink out of the graph, which closes the file.
        /// </summary>
        public override void Dispose()
        {
            if (sink != null && Graph.GraphBuilder != null) Graph.GraphBuilder.RemoveFilter(sink);
            sink = null;
            base.Dispose();
        }
    }
}
