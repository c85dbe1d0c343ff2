using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using NorveRa;
using MelvaTec.Controls;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Modules.Recorders;
using MelvaTec.Utilities;
using MelvaTecCommon;
using CalneRix;
using Control=System.Windows.Forms.Control;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Dependency attributes name ShowCacheModule and ContextModule as modules this module depends
    /// on.
    /// </summary>
    [DependancyAttribute(typeof(ShowCacheModule))]
    [DependancyAttribute(typeof(ContextModule))]
    [Name("recording module")]
    public class RecordingModule : IModule
    {
        public RecordingModule()
        {
        }

        /// <summary>
        /// Static accessor, so other code can reach the module without holding a reference to it.
        /// </summary>
        public static RecordingModule Current
        {
            get { return null; }
        }

        #region Methods
        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <param name="shows">The shows.</param>
        /// <param name="includeShowID">if set to <c>true</c> includes the show ID.</param>
        public static string GetTarget(IList<Show> shows, bool includeShowID)
        {
            return null;
        }

        /// <summary>
        /// Static, so it depends only on the path it is given.
        /// </summary>
        public static string Canonicalize(string path)
        {
            return null;
        }

        public void Initialise()
        {
        }

        public void CheckForBadPmtPid()
        {
        }

        private void InitRibbonBarProperties()
        {
        }
        #region Recording Ribbon Tab

        private void CreateRecordingTab()
        {
        }

        private static void CreateRibbonTab()
        {
        }

        private void CreateBuffersPanel(RibbonBar ribbonBarProperties)
        {
        }

        private void CreatePropertiesPanel(RibbonBar ribbonBarProperties)
        {
        }

        private void ribbonBarProperties_LaunchDialog(object sender, EventArgs e)
        {
        }

        private void AddControlWithLabel(BaseItem container, string text, Control c)
        {
        }

        #endregion
        #region Transfering data to Data module

        private void TransferData()
        {
        }
        #endregion
        #region Database interface

        private static void UpdateDatabase()
        {
        }

        private static void CleanupData()
        {
        }
        #endregion

        private void LoadData()
        {
        }

        public void Shutdown()
        {
        }
        #endregion
        #region Configuration

        public Control GetConfig()
        {
            return null;
        }
        #endregion
        #region Event handlers
        private void timer_Tick(object sender, EventArgs args)
        {
        }

        private void RefreshMelvaTecRecordings()
        {
        }

        private void contextModule_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void SetRibbonVisibility(bool isRecordingSelected)
        {
        }

        private void AddRecordServiceSubItem(ButtonItem item, Show show, Service service)
        {
        }

        private void SetRibbonBarProperties(Recording recording)
        {
        }

        private void tspPreBuffer_LostFocus(object sender, EventArgs e)
        {
        }

        private void tspPostBuffer_LostFocus(object sender, EventArgs e)
        {
        }

        private void cboChannel_LostFocus(object sender, EventArgs e)
        {
        }

        private void cboType_LostFocus(object sender, EventArgs e)
        {
        }

        private void QueueRibbonRecordingSave(object sender, EventArgs args)
        {
        }

        private void SaveChangedRecordingSettings()
        {
        }

        private void contextModule_ShowMenuGenerate(object sender, ContextModule.GenerateMenuHandler<Show> e)
        {
        }

        /// <summary>
        /// Decides whether a show is running from its UserShowInfo, not from a Recording.
        /// </summary>
        private bool IsRunning(UserShowInfo info)
        {
            return true;
        }

        private ToolStripItem CreateRecordMenuItem(ToolStripItemCollection parent, string text, IRecorder recorder, Show show)
        {
            return null;
        }

        private void contextModule_ChannelMenuGenerate(object sender, ContextModule.GenerateMenuHandler<Channel> e)
        {
        }

        private ToolStripMenuItem AddRecordNowMenuItem(ToolStripItemCollection parent, string text, IRecorder recorder, Channel channel)
        {
            return null;
        }

        /// <summary>
        /// Overload with an explicit length. The other overload omits it.
        /// </summary>
        private ToolStripMenuItem AddRecordNowMenuItem(ToolStripItemCollection parent, string text, TimeSpan length, IRecorder recorder, Channel channel)
        {
            return null;
        }

        private void mnuRecordNow_Click(object sender, EventArgs args)
        {
        }

        private void mnuRecord_Click(object sender, EventArgs args)
        {
        }

        private void mnuPlay_Click(object sender, EventArgs args)
        {
        }

        private void mnuCancelRecording_Click(object sender, EventArgs args)
        {
        }

        private void mnuStopRecording_Click(object sender, EventArgs args)
        {
        }

        private void mnuRecordingProperties_Click(object sender, EventArgs args)
        {
        }
        #endregion
        #region Implementation of IRecordingTimesModule

        public CalneRixInterface Recorder
        {
            get { return recorder; }
        }

        public ICollection<Recording> Recordings
        {
            get { return null; }
        }

        public List<UserShowInfo> Infos
        {
            get { return null; }
        }

        public string DefaultFolder
        {
            get { return null; }
            set { }
        }

        public TimeSpan DefaultPreBuffer
        {
            // Reading throws InvalidOperationException while defaultPreBuffer is still null.
            // Assigning a TimeSpan converts it implicitly to the nullable field.
            get { return defaultPreBuffer.Value; }
            set { defaultPreBuffer = value; }
        }

        public void ClearCaches()
        {
        }

        public TimeSpan DefaultPostBuffer
        {
            // Reading throws InvalidOperationException while defaultPostBuffer is still null.
            get { return defaultPostBuffer.Value; }
            set { defaultPostBuffer = value; }
        }

        public RecordingFileType FileType
        {
            // Reading throws InvalidOperationException while fileType is still null.
            get { return fileType.Value; }
            set
            {
                // Lifted comparison: null != value is true, so the first assignment always goes
                // through. After that, only a different value is stored.
                if (fileType != value)
                {
                    fileType = value;
                }
            }
        }

        private void Record(Show show, IRecorder recorder, Service service)
        {
        }

        private void ResolveRecordingClash(Show show, IRecorder recorder, Service service)
        {
        }

        private void CancelRecording(Show show)
        {
        }

        internal void RemoveRecording(Recording recording)
        {
        }

        internal void AddRecording(Recording recording)
        {
        }

        /// <summary>
        /// Two Try lookups, one by recording ID and one by show. Check the return value before
        /// using the out value.
        /// </summary>
        public bool TryGetRecording(Guid recordingID, out Recording recording)
        {
            recording = null;
            return false;
        }

        public bool TryGetRecording(Show show, out Recording recording)
        {
            recording = null;
            return false;
        }

        public RecordingStatus? GetStatus(Recording recording)
        {
            return null;
        }


        /// <summary>
        /// Internal, with the pre- and post-buffers passed explicitly, not taken from the defaults.
        /// </summary>
        internal Recording CreateRecording(UserShowInfo info, Service service, TimeSpan preBuffer, TimeSpan postBuffer)
        {
            return null;
        }

        public List<Recording> GetRecordings(DateTime start, DateTime stop)
        {
            return null;
        }

        /// <summary>
        /// addIfMissing selects between a plain lookup and creating an entry when none exists.
        /// </summary>
        public UserShowInfo GetUserInfo(Show show, bool addIfMissing)
        {
            return null;
        }

        public Service PromptForChannelMapping(Channel channel)
        {
            return null;
        }

        #endregion

        #region Implementation of IRecordingTimesInternal

        public event EventHandler<UserShowInfoEventArgs> InfoChanged
        {
            // Subscribing and unsubscribing lock on this instance, so any other code that locks
            // the module contends with these accessors.
            add { lock (this) infoChanged += value; }
            remove { lock (this) infoChanged -= value; }
        }

        internal void OnInfoChanged(UserShowInfo info)
        {
        }

        public event RecordingHandler RecordingAdded
        {
            // Locks on the instance, like the other event accessors in this class.
            add { lock (this) recordingAdded += value; }
            remove { lock (this) recordingAdded -= value; }
        }

        protected void OnRecordingAdded(Recording recording)
        {
        }

        public event RecordingHandler RecordingRemoved
        {
            add { lock (this) recordingRemoved += value; }
            remove { lock (this) recordingRemoved -= value; }
        }

        protected void OnRecordingRemoved(Recording recording)
        {
        }

        public event RecordingHandler RecordingChanged
        {
            add { lock (this) recordingChanged += value; }
            remove { lock (this) recordingChanged -= value; }
        }

        internal void OnRecordingChanged(Recording recording)
        {
        }

        #endregion

        #region Implementation member IInternal

        public void Remove(UserShowInfo userShowInfo)
        {
        }

        #endregion
        #region Event classes

        /// <summary>
        /// Info is set only through the constructor and the field is readonly, so handlers see a
        /// fixed value.
        /// </summary>
        public class UserShowInfoEventArgs : EventArgs
        {
            private readonly UserShowInfo info;

            public UserShowInfoEventArgs(UserShowInfo info)
            {
            }

            public UserShowInfo Info
            {
                get { return info; }
    }
}

        /// <summary>
        /// Show is settable here, so a handler can replace the show that later handlers see.
        /// </summary>
        public class ShowEventArgs : EventArgs
        {
            private Show show;

            public ShowEventArgs(Show show)
            {
            }

            public Show Show
            {
                get { return show; }
                set { show = value; }
            }
        }

        #endregion

        /// <summary>
        /// Custom XML serialization, so only what ReadXml and WriteXml handle is saved and
        /// restored.
        /// </summary>
        public class Data : IXmlSerializable
        {
            /// <summary>
            /// The reference is readonly, but the list itself can still be changed.
            /// </summary>
            private readonly List<IRecorder> recorders;
            private string defaultFolder;
            private TimeSpan defaultPreBuffer;
            private TimeSpan defaultPostBuffer;

            public Data()
            {
            }

            public List<IRecorder> Recorders
            {
                get { return null; }
            }

            public string DefaultFolder
            {
                get { return defaultFolder; }
                set { defaultFolder = value;}
            }

            public TimeSpan DefaultPreBuffer
            {
                get { return defaultPreBuffer; }
                set { defaultPreBuffer = value; }
            }

            public TimeSpan DefaultPostBuffer
            {
                get { return defaultPostBuffer; }
                set { defaultPostBuffer = value; }
            }

            #region Implementation of IXmlSerializable

            public XmlSchema GetSchema()
            {
                // IXmlSerializable expects GetSchema to return null.
                return null;
            }

            public void ReadXml(XmlReader reader)
            {
            }

            public void WriteXml(XmlWriter writer)
            {
            }

            #endregion
        }
        #region Fields

        private ContextModule contextModule;
        private ButtonItem cmdRecord;
        private ButtonItem cmdRecord2;
        private ButtonItem cmdPlay;
        private RibbonBar ribbonBarRecording;
        private TimeSpanPicker tspPreBuffer;
        private TimeSpanPicker tspPostBuffer;
        private ComboBoxItem cboChannel;
        private ComboBoxItem cboType;
        private bool isManagerAvailable;
        private Timer timer;
        private bool initialisingRibbonBar;
        /// <summary>
        /// Nullable, so "no save scheduled" is a separate state from any real time.
        /// </summary>
        private DateTime? scheduledSaveTime;

        private Recording currentRecording;
        private CalneRixInterface recorder;
        /// <summary>
        /// Keyed by Guid. The reference is readonly, but the contents can change.
        /// </summary>
        private readonly Dictionary<Guid, Recording> recordings = new Dictionary<Guid, Recording>();
        private readonly Dictionary<Guid, UserShowInfo> infos = new Dictionary<Guid, UserShowInfo>();
        /// <summary>
        /// Nullable backing fields for the defaults: reading them through the properties while null
        /// throws.
        /// </summary>
        private TimeSpan? defaultPreBuffer;
        private TimeSpan? defaultPostBuffer;
        private RecordingFileType? fileType;
        
        /// <summary>
        /// Backing delegates for the locked event accessors above.
        /// </summary>
        private event EventHandler<UserShowInfoEventArgs> infoChanged;
        private event RecordingHandler recordingAdded;
        private event RecordingHandler recordingRemoved;
        private event RecordingHandler recordingChanged;

        #endregion

    }
}
