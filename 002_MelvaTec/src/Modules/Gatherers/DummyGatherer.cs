using System;
using System.Collections.Generic;
using System.ComponentModel;
using MelvaTec.Data;
using System.Windows.Forms;
using System.Xml.Serialization;

using MelvaTec.Forms;
using MelvaTec.Utilities;

namespace MelvaTec.Modules.Gatherers
{
    /// <summary>
    /// Dummy gatherer for channels which don't have guides.
    /// </summary>
    [Description("Dummy gatherer for channels which don't have guides.")]
    [Name("Dummy Gatherer")]
    [AllowMultiple]
    [Serializable]
    public class DummyGatherer : IDataGatherer
    {
        List<Channel> channels;

        /// <summary>
        /// Create new DummyGatherer
        /// </summary>
        public DummyGatherer()
        { }
        /// <summary>
        /// Create new DummyGatherer with list of channels
        /// </summary>
        /// <param name="channels"></param>
        public DummyGatherer(List<Channel> channels)
        {
            // The list is kept as given, so later changes the caller makes to it show up in
            // Channels.
            this.channels = channels;
        }

        /// <summary>
        /// Returns all channels constructed with the constructor
        /// </summary>
        [XmlIgnore]
        public List<Channel> Channels
        {
            // Empty when the parameterless constructor was used.
            get { return channels ?? (channels = new List<Channel>()); }
        }

        /// <summary>
        /// Returns no shows
        /// </summary>
        /// <returns></returns>
        public List<Show> GatherShows(List<ShowRegion> regions, bool userInitiated, ProgressInfo progressInfo)
        {
            // A new empty list, so the caller never receives null and can add to the result.
            return new List<Show>();
        }
        /// <summary>
        /// The name of this class
        /// </summary>
        public String Name
        {
            get { return GetType().Name; }
        }
        /// <summary>
        /// This class does not have configuration
        /// </summary>
        public bool HasConfiguration { get { return false; } }
        /// <summary>
        /// Return null
        /// </summary>
        /// <returns>Null</returns>
        public System.Windows.Forms.Control GetConfig()
        { return null; }

        /// <summary>
        /// Calls completedHandler asyncronously
        /// </summary>
        /// <param name="networks">Ignored</param>
        /// <param name="completedHandler">Callback to call when completed</param>
        /// <param name="progressHandler">Ignored</param>
        public void GetChannelsAsync(List<NorveRa.Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler)
        {
            // Post runs the callback through the synchronisation context in effect at this call,
            // so on the UI thread the handler runs there after this method has returned.
            AsyncOperationManager.CreateOperation(null).Post(delegate {
                completedHandler(this, new AsyncCompletedEventArgs(null, false, null)); }, null);
        }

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
            // It never has shows to gather
            return new List<ShowRegion>();
        }
    }
}
