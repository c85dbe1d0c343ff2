/*
 * Reads programme guide events from the broadcast signal through the recording service and turns
 * them into shows and channels. GatherShows starts a fresh show list and runs PerformScan.
 * PerformScan asks the service's Manager for one guide scanner per network, hooks a
 * CompleteMonitor to its events and blocks until the scan-complete signal arrives or 90 seconds
 * pass. Found events go to Process, which builds a Show for each one and attaches it to a channel
 * from GetChannel, matched by service name. The scanner callbacks share the show and channel lists
 * with the gatherer, so additions to them take a lock, and the scan-complete event links the
 * monitor to the waiting loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using NorveRa;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Utilities;
using MelvaTecCommon;
using CalneRix;
using CalneRix.CardObjects;

namespace MelvaTec.Modules.Gatherers
{
    [Name("DVB-T Gatherer")]
    [Description("Gathers data from the broadcast signal")]
    [Serializable]
    public class EpgGatherer : IDataGatherer
    {
        public EpgGatherer()
        {
        }

        /// <summary>
        /// The networks scanned: those given to GetChannelsAsync, else the user's
        /// </summary>
        [XmlIgnore]
        public List<Network> Networks
        {
            // The field is NonSerialized, so after deserialization it is null and the user's
            // networks are scanned until GetChannelsAsync stores a list again.
            get { return networks ?? UserSettings.Current.Networks; }
        }

        public DateTime LastScan
        {
            get { return lastScan; }
        }

        [XmlIgnore]
        public List<Channel> Channels
        {
            // Created on first read, so GetChannel can lock on it and callers never get null.
            get { return channels ?? (channels = new List<Channel>()); }
        }

        public List<Show> GatherShows(List<ShowRegion> regions, bool userInitiated, ProgressInfo progressInfo)
        {
            // A fresh list for each call; the scanner callbacks add to whatever list this field
            // holds, so it must be assigned before the scan starts.
            shows = new List<Show>();
            try
            {
                // No progress handler is passed; feedback reaches the user only through
                // progressInfo.
                PerformScan(true, userInitiated, progressInfo, null);
            }
            catch (Exception e)
            {
                // Any failure (service not running, no free tuner, failed tuning, timeout) stops
                // the scan of the remaining networks, but the shows gathered so far are still
                // returned below.
                Log.WriteLine("The broadcast guide was not read: {0}", e.Message);
                // The message box is posted to the main window with BeginInvoke, so this thread
                // does not wait for the user to close it.
                if (userInitiated)
                    Program.MainForm.BeginInvoke(new MethodInvoker(delegate {
                        MelvaTec.Forms.MessageBox.Show(e.Message, Name, MessageBoxButtons.OK, MessageBoxIcon.Error); }));
            }
            // Returns a copy taken under the lock, so later additions by scanner callbacks do not
            // reach the caller's list.
            lock (shows)
                return new List<Show>(shows);
        }

        public string Name
        {
            get { return NameAttribute.GetName(GetType()); }
        }

        public bool HasConfiguration
        {
            get { return false; }
        }

        public System.Windows.Forms.Control GetConfig()
        {
            return null;
        }

        /// <summary>
        /// The channels are the services of the networks, which a scan has found already
        /// </summary>
        public void GetChannelsAsync(List<Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler)
        {
            // Storing the list here also makes later scans by GatherShows use it (see Networks).
            this.networks = networks;
            // Channels come only from the services the networks already list; no tuning is done
            // here, so a network that has not been scanned yet adds none.
            foreach (Network network in Networks)
                foreach (Service service in network.Services)
                    GetChannel(service);
            // Completion is posted through an AsyncOperation created on the calling thread's
            // synchronization context, so the handler runs there after this method has returned;
            // for a UI caller that is the UI thread. The error passed is always null.
            AsyncOperationManager.CreateOperation(null).Post(delegate {
                completedHandler(this, new AsyncCompletedEventArgs(null, false, null)); }, null);
        }

        /// <summary>
        /// Reads each network's guide through the recording service's scanner, one network at a time
        /// </summary>
        private void PerformScan(bool includeEit, bool forceScan, ProgressInfo progressInfo, NormelorProgressChangedEventHandler progressHandler)
        {
            // Checked before anything else, so the user is told why nothing was read.
            if (!Manager.IsManagerAvailable)
                throw new InvalidOperationException("The recording service is not running, so the broadcast guide cannot be read. Start the service and update the data again.");
            Manager manager = Manager.GetManager();
            // A new auto-reset event for each scan; each ScanComplete sets it once and each
            // WaitOne consumes it, so the networks are waited for one after another.
            scanComplete = new AutoResetEvent(false);
            // One monitor serves the scanners of every network.
            CompleteMonitor monitor = new CompleteMonitor(this, progressInfo, Networks.Count);
            foreach (Network network in Networks)
            {
                // The scanner is tuned from the network's TuningInfo; null means no tuner card is
                // free.
                EpgScannerProxy scanner = manager.GetEpgScanner(network.TuningInfo);
                if (scanner == null)
                    throw new InvalidOperationException("No tuner card is free to read the broadcast guide of " + network.Name + ". Update the data again when a recording has ended.");
                try
                {
                    scanner.ScanComplete += monitor.scanner_ScanComplete;
                    scanner.Feedback += monitor.scanner_Feedback;
                    // Events are hooked only when they are asked for, matching the flag passed to
                    // Start.
                    if (includeEit)
                        scanner.EventsFound += monitor.scanner_EventsFound;
                    if (!scanner.Start(includeEit))
                        throw new InvalidOperationException("The tuner card could not be tuned to " + network.Name + ".");
                    // Blocks this thread until the monitor's ScanComplete handler sets the event;
                    // 90 seconds without it abandons this network and, through the exception,
                    // every network after it.
                    if (!scanComplete.WaitOne(TimeSpan.FromSeconds(90)))
                        throw new TimeoutException("The broadcast guide of " + network.Name + " did not arrive in time.");
                }
                finally
                {
                    // Disposed whether the scan finished, failed or timed out.
                    scanner.Dispose();
                }
            }
            // Set only when every network has finished; a failed scan keeps the previous time.
            lastScan = DateTime.Now;
        }

        private void Process(List<EpgEvent> currentEvents)
        {
            foreach (EpgEvent epgEvent in currentEvents)
            {
                // Each event becomes a show with a single programme; the end is the start plus the
                // length, e.g. 20:00 plus 30 minutes gives 20:30.
                Show show = new Show(epgEvent.Start);
                show.Channel = GetChannel(epgEvent.Service);
                show.EndTime = epgEvent.Start + epgEvent.Length;
                Programme programme = new Programme(epgEvent.Title, null);
                programme.Description = epgEvent.Text;
                show.Programmes.Add(programme);
                // Called from scanner callbacks, so the add takes the same lock GatherShows takes
                // for its copy.
                lock (shows)
                    shows.Add(show);
                // dataEnd only moves forward, so GetRegions asks for data from the latest end
                // seen.
                if (show.EndTime > dataEnd)
                    dataEnd = show.EndTime;
            }
        }

        /// <summary>
        /// The gatherer's channel of the service, named as the service; services arrive by value, so
        /// the name is compared
        /// </summary>
        private Channel GetChannel(Service service)
        {
            lock (Channels)
            {
                // Matched by name: two services with the same name share one channel, whose
                // default service stays the first one seen.
                Channel channel = channels.Find(delegate(Channel c) { return c.Name == service.Name; });
                if (channel == null)
                {
                    channel = new Channel(service.Name, service.Name);
                    channel.Services.Add(service);
                    channel.DefaultService = service;
                    channels.Add(channel);
                }
                return channel;
            }
        }

        /// <summary>
        /// Receives the scanner's events for the gatherer: ScanComplete releases the waiting
        /// PerformScan, Feedback copies the message into progressInfo when there is one, and
        /// EventsFound passes the events to Process.
        /// </summary>
        private class CompleteMonitor : EndlessMarshalByRefObject
        {
            private int count;
            private EpgGatherer gatherer;
            private ProgressInfo progressInfo;

            public CompleteMonitor(EpgGatherer gatherer, ProgressInfo progressInfo, int count)
            {
                this.gatherer = gatherer;
                this.progressInfo = progressInfo;
                this.count = count;
            }

            public void scanner_ScanComplete(object sender, EventArgs e)
            {
                Interlocked.Decrement(ref count);
                gatherer.scanComplete.Set();
            }

            public void scanner_Feedback(object sender, NormelorProgressChangedEventArgs args)
            {
                if (progressInfo != null)
                    progressInfo.Text = args.Message;
            }

            public void scanner_EventsFound(object sender, List<EpgEvent> events)
            {
                gatherer.Process(events);
            }
        }

        /// <summary>
        /// Copies each feedback message into the ProgressInfo it was built with.
        /// </summary>
        public class FeedbackMonitor : EndlessMarshalByRefObject
        {
            private ProgressInfo progressInfo;

            public FeedbackMonitor(ProgressInfo progressInfo)
            {
                this.progressInfo = progressInfo;
            }

            public void OnFeedback(object sender, NormelorProgressChangedEventArgs args)
            {
                progressInfo.Text = args.Message;
            }
        }

        [NonSerialized]
        private List<Network> networks;
        /// <summary>
        /// lastScan and dataEnd carry no NonSerialized mark, so they are saved with the gatherer;
        /// the networks, the lists and the wait event are rebuilt on each run.
        /// </summary>
        private DateTime lastScan;
        /// <summary>
        /// The end of the last show gathered; the time new data is needed from
        /// </summary>
        private DateTime dataEnd = DateTime.MinValue;
        [NonSerialized]
        private List<Show> shows;
        [NonSerialized]
        private List<Channel> channels;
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
            // Each channel of the networks, from the end of the data gathered so far
            return ShowRegion.ForChannels(Channels, dataEnd);
        }
    }
}
