using System;
using System.Collections.Generic;
using DirectShowLib;
using DirectShowLib.BDA;
using DirectShowLib.Utils;
using MelvaTec;

namespace NorveRa
{
    /// <summary>
    /// A BDA filter graph for one tuner card: network provider, tuner, then an infinite pin tee
    /// feeding the MPEG-2 demultiplexer and the PSI parser source (the sections filter). Attachments
    /// add their own filters to the tee or the demultiplexer.
    /// </summary>
    public class TVGraph : IDisposable
    {
        /// <summary>
        /// CLSID of the PSI parser source filter (INormelorPsiParserSource).
        /// </summary>
        private static readonly Guid PsiParserSourceClsid = new Guid("6E0A0B2D-3C4F-4B7A-9F1E-2D5C8A7B4E61");

        protected IFilterGraph2 graphBuilder;
        protected IBaseFilter tee;
        protected IBaseFilter demux;
        protected IBaseFilter sectionsFilter;
        protected TuningInfo tuningInfo;
        private IBaseFilter networkProvider;
        private ITuningSpace tuningSpace;
        private IBaseFilter tuner;
        private List<GraphAttachment> attachments = new List<GraphAttachment>();
        private bool isRunning;

        protected TVGraph()
        {
            graphBuilder = (IFilterGraph2)new FilterGraph();
        }

        /// <summary>
        /// Builds the graph for the card: a network provider of its type, its tuner filter (from its
        /// device path), the tee, the demultiplexer and the sections filter.
        /// </summary>
        public static TVGraph CreateGraph(TVCard card)
        {
            TVGraph graph = new TVGraph();
            try
            {
                graph.BuildGraph(card);
            }
            catch (Exception)
            {
                graph.Dispose();
                throw;
            }
            return graph;
        }

        private void BuildGraph(TVCard card)
        {
            DVBSystemType systemType = DVBSystemType.Terrestrial;
            switch (card.Type)
            {
                case CardType.DVBS:
                    networkProvider = (IBaseFilter)new DVBSNetworkProvider();
                    systemType = DVBSystemType.Satellite;
                    break;
                case CardType.DVBC:
                    networkProvider = (IBaseFilter)new DVBCNetworkProvider();
                    systemType = DVBSystemType.Cable;
                    break;
                case CardType.ATSC:
                    networkProvider = (IBaseFilter)new ATSCNetworkProvider();
                    break;
                default:
                    networkProvider = (IBaseFilter)new DVBTNetworkProvider();
                    break;
            }
            DsError.ThrowExceptionForHR(graphBuilder.AddFilter(networkProvider, "Network Provider"));

            IDVBTuningSpace2 space = (IDVBTuningSpace2)new DVBTuningSpace();
            DsError.ThrowExceptionForHR(space.put_SystemType(systemType));
            DsError.ThrowExceptionForHR(space.put_UniqueName("NorveRa " + card.Type));
            DsError.ThrowExceptionForHR(space.put_FriendlyName("NorveRa " + card.Type));
            DsError.ThrowExceptionForHR(((ITuner)networkProvider).put_TuningSpace(space));
            tuningSpace = space;

            tuner = FilterGraphTools.AddFilterByDevicePath(graphBuilder, card.DevicePath, card.Name);
            FilterGraphTools.ConnectFilters(graphBuilder, DsFindPin.ByDirection(networkProvider, PinDirection.Output, 0),
                DsFindPin.ByDirection(tuner, PinDirection.Input, 0), false);

            tee = (IBaseFilter)new InfTee();
            DsError.ThrowExceptionForHR(graphBuilder.AddFilter(tee, "Infinite Pin Tee"));
            FilterGraphTools.ConnectFilters(graphBuilder, DsFindPin.ByDirection(tuner, PinDirection.Output, 0),
                DsFindPin.ByDirection(tee, PinDirection.Input, 0), false);

            AddDemuxAndSections(tee);
        }

        /// <summary>
        /// Adds the demultiplexer and the sections filter, each fed from an output of the tee.
        /// </summary>
        protected void AddDemuxAndSections(IBaseFilter source)
        {
            AddDemux(source);
            sectionsFilter = FilterGraphTools.AddFilterFromClsid(graphBuilder, PsiParserSourceClsid, "PSI Parser");
            FilterGraphTools.ConnectFilters(graphBuilder, FindFreeOutput(source),
                DsFindPin.ByDirection(sectionsFilter, PinDirection.Input, 0), false);
        }

        /// <summary>
        /// Adds the demultiplexer, fed from a free output of the source.
        /// </summary>
        protected void AddDemux(IBaseFilter source)
        {
            demux = (IBaseFilter)new MPEG2Demultiplexer();
            DsError.ThrowExceptionForHR(graphBuilder.AddFilter(demux, "MPEG-2 Demultiplexer"));
            FilterGraphTools.ConnectFilters(graphBuilder, FindFreeOutput(source),
                DsFindPin.ByDirection(demux, PinDirection.Input, 0), false);
        }

        /// <summary>
        /// The first output pin of the filter that is not connected yet, or null.
        /// </summary>
        internal static IPin FindFreeOutput(IBaseFilter filter)
        {
            IPin pin;
            for (int i = 0; (pin = DsFindPin.ByDirection(filter, PinDirection.Output, i)) != null; i++)
            {
                IPin peer;
                if (pin.ConnectedTo(out peer) < 0 || peer == null) return pin;
            }
            return null;
        }

        public IFilterGraph2 GraphBuilder
        {
            get { return graphBuilder; }
        }

        /// <summary>
        /// The PSI parser source, for ScanningManager's scans; null when the graph has none.
        /// </summary>
        public IBaseFilter SectionsFilter
        {
            get { return sectionsFilter; }
        }

        /// <summary>
        /// The tuning last submitted.
        /// </summary>
        public TuningInfo TuningInfo
        {
            get { return tuningInfo; }
        }

        public bool IsRunning
        {
            get { return isRunning; }
        }

        internal IBaseFilter Tee
        {
            get { return tee; }
        }

        internal IBaseFilter Demux
        {
            get { return demux; }
        }

        /// <summary>
        /// Adds the attachment's filters to this graph; it is disposed with the graph.
        /// </summary>
        public void Attach(GraphAttachment attachment)
        {
            attachment.Initialise(this);
            attachments.Add(attachment);
        }

        /// <summary>
        /// Lets every attachment prepare, then runs the graph. Returns false when either fails.
        /// </summary>
        public bool RunGraph()
        {
            try
            {
                foreach (GraphAttachment attachment in attachments) attachment.OnPreRun();
                int hr = ((IMediaControl)graphBuilder).Run();
                if (hr < 0)
                {
                    Log.WriteLine("Unable to run graph: 0x{0:X8}", hr);
                    return false;
                }
                isRunning = true;
                return true;
            }
            catch (Exception e)
            {
                Log.WriteError(e, "Unable to run graph");
                return false;
            }
        }

        public void Stop()
        {
            if (graphBuilder != null) ((IMediaControl)graphBuilder).Stop();
            isRunning = false;
        }

        public void SubmitTuneRequest(TuningInfo tuningInfo)
        {
            SubmitTuneRequest(tuningInfo, -1);
        }

        /// <summary>
        /// Tunes to the service's multiplex (the current one when the service has no network) and
        /// names the service in the request.
        /// </summary>
        public void SubmitTuneRequest(Service service)
        {
            SubmitTuneRequest(service.Network != null ? service.Network.TuningInfo : tuningInfo, service.ProgramNumber);
        }

        /// <summary>
        /// A DVB tune request with a DVB-T locator for the frequency (kHz) and bandwidth (MHz). A graph
        /// without network provider is fed already tuned and only takes note.
        /// </summary>
        protected virtual void SubmitTuneRequest(TuningInfo tuningInfo, int serviceId)
        {
            if (tuningInfo == null) return;
            if (networkProvider != null)
            {
                ITuneRequest request;
                DsError.ThrowExceptionForHR(tuningSpace.CreateTuneRequest(out request));
                IDVBTuneRequest dvbRequest = request as IDVBTuneRequest;
                if (dvbRequest != null)
                {
                    dvbRequest.put_ONID(-1);
                    dvbRequest.put_TSID(-1);
                    dvbRequest.put_SID(serviceId);
                }
                IDVBTLocator locator = (IDVBTLocator)new DVBTLocator();
                DsError.ThrowExceptionForHR(locator.put_CarrierFrequency(tuningInfo.Frequency));
                DsError.ThrowExceptionForHR(locator.put_Bandwidth(tuningInfo.Bandwidth));
                DsError.ThrowExceptionForHR(request.put_Locator(locator));
                DsError.ThrowExceptionForHR(((ITuner)networkProvider).put_TuneRequest(request));
            }
            this.tuningInfo = tuningInfo;
        }

        /// <summary>
        /// The tuner's report on the signal, or null when the graph has no tuner that gives one.
        /// </summary>
        public virtual SignalStatistics GetSignalStatistics()
        {
            IBDA_SignalStatistics statistics = tuner as IBDA_SignalStatistics;
            if (statistics == null) return null;
            int strength, quality;
            bool present, locked;
            if (statistics.get_SignalStrength(out strength) < 0 || statistics.get_SignalQuality(out quality) < 0
                || statistics.get_SignalPresent(out present) < 0 || statistics.get_SignalLocked(out locked) < 0)
            {
                return null;
            }
            return new SignalStatistics(strength, quality, present && locked);
        }

        /// <summary>
        /// Stops the graph and disposes every attachment.
        /// </summary>
        public virtual void Dispose()
        {
            if (graphBuilder == null) return;
            Stop();
            foreach (GraphAttachment attachment in attachments)
            {
                try
                {
                    attachment.Dispose();
                }
                catch (Exception e)
                {
                    Log.WriteError(e, "Unable to dispose graph attachment");
                }
            }
            attachments.Clear();
            graphBuilder = null;
        }
    }
}
