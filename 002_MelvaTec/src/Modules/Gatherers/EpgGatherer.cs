using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using NorveRa;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Utilities;
using MelvaTecCommon;
using CalneRix;
using CalneRix.CardObjects;

namespace MelvaTec.Modules.Gatherers
{
    /// <summary>
    /// Only fields not marked NonSerialized persist when this gatherer is serialized, which leaves
    /// just lastScan.
    /// </summary>
    [Name("DVB-T Gatherer")]
    [Description("Gathers data from the broadcast signal")]
    [Serializable]
    public class EpgGatherer : IDataGatherer
    {
        public EpgGatherer()
        {
        }

        public List<Network> Networks
        {
            get { return null; }
        }

        /// <summary>
        /// Read-only here. It holds DateTime.MinValue until lastScan is assigned, including after
        /// deserializing an instance that never scanned.
        /// </summary>
        public DateTime LastScan
        {
            get { return lastScan; }
        }

        public List<Channel> Channels
        {
            get { return null; }
        }

        public List<Show> GatherShows(List<ShowRegion> regions, bool userInitiated, ProgressInfo progressInfo)
        {
            return null;
        }

        public string Name
        {
            get { return null; }
        }

        public bool HasConfiguration
        {
            get { return true; }
        }

        public System.Windows.Forms.Control GetConfig()
        {
            return null;
        }

        public void GetChannelsAsync(List<Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler)
        {
        }

        private void PerformScan(bool includeEit, bool forceScan, ProgressInfo progressInfo, NormelorProgressChangedEventHandler progressHandler)
        {
        }

        private void Process(List<EpgEvent> currentEvents)
        {
        }

        private Channel GetChannel(Service service)
        {
            return null;
        }

        /// <summary>
        /// Holds the gatherer and progress sink together with a count. Its two handlers are named
        /// for a scanner's ScanComplete and Feedback events.
        /// </summary>
        private class CompleteMonitor : EndlessMarshalByRefObject
        {
            private int count;
            private EpgGatherer gatherer;
            private ProgressInfo progressInfo;

            public CompleteMonitor(EpgGatherer gatherer, ProgressInfo progressInfo, int count)
            {
            }

            public void scanner_ScanComplete(object sender, EventArgs e)
            {
            }

            public void scanner_Feedback(object sender, NormelorProgressChangedEventArgs args)
            {
            }
        }

        /// <summary>
        /// Public, unlike CompleteMonitor, and carries only a progress sink, so it can relay
        /// feedback without a gatherer reference.
        /// </summary>
        public class FeedbackMonitor : EndlessMarshalByRefObject
        {
            private ProgressInfo progressInfo;

            public FeedbackMonitor(ProgressInfo progressInfo)
            {
            }

            public void OnFeedback(object sender, NormelorProgressChangedEventArgs args)
            {
            }
        }

        /// <summary>
        /// Excluded from serialization, so this is null after deserialization and must be rebuilt
        /// before use.
        /// </summary>
        [NonSerialized]
        private List<Network> networks;
        private DateTime lastScan;
        /// <summary>
        /// Not serialized, so a deserialized gatherer starts with no shows.
        /// </summary>
        [NonSerialized]
        private List<Show> shows;
        /// <summary>
        /// Not serialized, so a deserialized gatherer starts with no channel list.
        /// </summary>
        [NonSerialized]
        private List<Channel> channels;
        /// <summary>
        /// An AutoResetEvent cannot be serialized. Each Set releases at most one waiting thread and
        /// then resets on its own.
        /// </summary>
        [NonSerialized]
        private AutoResetEvent scanComplete;

        /// <summary>
        /// The gatherer's icon
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return null; }
        }

        /// <summary>
        /// The regions the gatherer can supply
        /// </summary>
        public List<ShowRegion> GetRegions()
        {
            return null;
        }
    }
}
