/*
 * Keeps the user's recordings by Guid and drives the Recording ribbon tab and the context menus
 * that create, cancel, stop, play and edit them. Initialise loads the saved Data, builds the tab,
 * starts the single recorder and a two-second timer. On each tick the timer writes any queued
 * ribbon edit and refreshes the recorder's status. Each add, change and removal goes through the
 * On methods, which raise the events the recorder listens to, save all data with TransferData and
 * repaint the schedule. UserShowInfo entries tie shows to their recording, and each lookup
 * refreshes that link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using NorveRa;
using MelvaTec.Controls;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Modules.Configuration;
using MelvaTec.Modules.Recorders;
using MelvaTec.Utilities;
using MelvaTecCommon;
using CalneRix;
using Control=System.Windows.Forms.Control;
using MessageBox=MelvaTec.Forms.MessageBox;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Dependency attributes name ShowCacheModule, ContextModule and UserSettings (the channels
    /// and services of the recordings) as modules this module depends on.
    /// </summary>
    [DependancyAttribute(typeof(ShowCacheModule))]
    [DependancyAttribute(typeof(ContextModule))]
    [DependancyAttribute(typeof(UserSettings))]
    [Name("recording module")]
    public class RecordingModule : IModule
    {
        public RecordingModule()
        {
        }

        public static RecordingModule Current
        {
            // Looked up in the program's module table, so it works only once that table holds this
            // module.
            get { return (RecordingModule)Program.Modules[typeof(RecordingModule)]; }
        }

        /// <summary>
        /// The name of the Recording ribbon tab.
        /// </summary>
        public const string RibbonTabName = "Recording";

        /// <summary>
        /// The file in the data folder that keeps the module's Data.
        /// </summary>
        private const string DataFileName = "Recordings.xml";

        #region Methods
        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <param name="shows">The shows.</param>
        /// <param name="includeShowID">if set to <c>true</c> includes the show ID.</param>
        public static string GetTarget(IList<Show> shows, bool includeShowID)
        {
            // E.g. "News + Weather 2026-12-14 20.00", without the characters a file name cannot hold.
            List<string> titles = new List<string>();
            foreach (Show show in shows)
            {
                titles.Add(show.Title);
            }
            // The first show gives the time, so shows must not be empty; the titles of several
            // shows are joined with " + ".
            string target = string.Format("{0} {1:yyyy-MM-dd HH.mm}", string.Join(" + ", titles.ToArray()), shows[0].StartTime);
            if (includeShowID)
            {
                // The N format writes the Guid as 32 hex digits without hyphens, which keeps two
                // targets with the same titles and start time apart.
                target += " " + shows[0].Id.ToString("N");
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                // Every character a file name cannot hold, path separators included, becomes an
                // underscore.
                target = target.Replace(c, '_');
            }
            return target;
        }

        public static string Canonicalize(string path)
        {
            // Makes the path absolute against the current directory, so a relative default folder
            // depends on where the program runs.
            return Path.GetFullPath(path);
        }

        public void Initialise()
        {
            // SetRibbonVisibility below reads contextModule, the buttons and the pickers, so it
            // must come after this assignment and after CreateRecordingTab.
            contextModule = ContextModule.Current;
            contextModule.ShowMenuGenerate += contextModule_ShowMenuGenerate;
            contextModule.ChannelMenuGenerate += contextModule_ChannelMenuGenerate;
            contextModule.PropertyChanged += contextModule_PropertyChanged;
            LoadData();
            CreateRecordingTab();
            InitRibbonBarProperties();
            SetRibbonVisibility(false);

            // The first availability is remembered so the timer can tell when the service starts
            // later.
            isManagerAvailable = Manager.IsManagerAvailable;
            if (!isManagerAvailable)
            {
                Log.WriteLine("The recording service is not running");
            }
            // The recorder comes from the loaded data, and it must be initialised before
            // ResyncRecordings, which reads this module's recordings and buffers.
            recorder.Initialise();
            recorder.ResyncRecordings();
            // Every two seconds, timer_Tick writes a ribbon save that is due and refreshes the
            // recorder.
            timer = MainForm.Current.AddTimer(2000, timer_Tick);
        }

        public void CheckForBadPmtPid()
        {
        }

        private void InitRibbonBarProperties()
        {
            // The stream buffer format cannot be recorded here (no stream buffer engine).
            cboType.Items.Add(RecordingFileType.TransportStream);
        }
        #region Recording Ribbon Tab

        /// <summary>
        /// The Recording tab: Record, Cancel and Play, and the selected recording's properties.
        /// </summary>
        private void CreateRecordingTab()
        {
            CreateRibbonTab();
            // CreateRibbonTab calls the same GetRibbonPanel first; the bars go into the first
            // control of the tab's panel.
            Control panel = MainForm.Current.GetRibbonPanel(RibbonTabName).Controls[0];

            ribbonBarRecording = new RibbonBar();
            ribbonBarRecording.Dock = DockStyle.Left;
            ribbonBarRecording.Style = eDotNetBarStyle.Office2007;
            ribbonBarRecording.Text = "Recording";
            cmdRecord = MainForm.AddButton(ribbonBarRecording, "Record", null, mnuRecord_Click);
            cmdCancelRecording = MainForm.AddButton(ribbonBarRecording, "Cancel", null, mnuCancelRecording_Click);
            cmdPlay = MainForm.AddButton(ribbonBarRecording, "Play", null, mnuPlay_Click);
            // The Tags start empty; contextModule_PropertyChanged sets them to the selected show,
            // which the click handlers read through GetTag.
            foreach (ButtonItem button in new ButtonItem[] { cmdRecord, cmdCancelRecording, cmdPlay })
            {
                button.CheckOnClick = false;
                button.Tag = null;
            }

            RibbonBar ribbonBarProperties = new RibbonBar();
            ribbonBarProperties.DialogLauncherVisible = true;
            ribbonBarProperties.Dock = DockStyle.Left;
            ribbonBarProperties.Style = eDotNetBarStyle.Office2007;
            ribbonBarProperties.Text = "Properties";
            // The dialog launcher opens the full property page of the selected recording.
            ribbonBarProperties.LaunchDialog += ribbonBarProperties_LaunchDialog;
            CreateBuffersPanel(ribbonBarProperties);
            CreatePropertiesPanel(ribbonBarProperties);

            // Docked left, the bar added last is the leftmost.
            panel.Controls.Add(ribbonBarProperties);
            panel.Controls.Add(ribbonBarRecording);
        }

        private static void CreateRibbonTab()
        {
            MainForm.Current.GetRibbonPanel(RibbonTabName);
        }

        private void CreateBuffersPanel(RibbonBar ribbonBarProperties)
        {
            ItemContainer container = new ItemContainer();
            container.LayoutOrientation = eOrientation.Vertical;
            // Each change queues the save (the pickers' editor, not the picker, has the focus).
            tspPreBuffer = new TimeSpanPicker();
            tspPreBuffer.ValueChanged += tspPreBuffer_ValueChanged;
            tspPostBuffer = new TimeSpanPicker();
            tspPostBuffer.ValueChanged += tspPostBuffer_ValueChanged;
            AddControlWithLabel(container, "Start early", tspPreBuffer);
            AddControlWithLabel(container, "End late", tspPostBuffer);
            ribbonBarProperties.Items.Add(container);
        }

        private void CreatePropertiesPanel(RibbonBar ribbonBarProperties)
        {
            ItemContainer container = new ItemContainer();
            container.LayoutOrientation = eOrientation.Vertical;
            cboChannel = new ComboBoxItem();
            // The combos queue a save when they lose focus, not on each selection.
            cboChannel.LostFocus += cboChannel_LostFocus;
            cboType = new ComboBoxItem();
            cboType.LostFocus += cboType_LostFocus;
            foreach (Pair<string, ComboBoxItem> row in new Pair<string, ComboBoxItem>[] { new Pair<string, ComboBoxItem>("Service", cboChannel), new Pair<string, ComboBoxItem>("File type", cboType) })
            {
                ItemContainer line = new ItemContainer();
                LabelItem label = new LabelItem();
                label.Text = row.First;
                line.SubItems.AddRange(new BaseItem[] { label, row.Second });
                container.SubItems.Add(line);
            }
            ribbonBarProperties.Items.Add(container);
        }

        private void ribbonBarProperties_LaunchDialog(object sender, EventArgs e)
        {
            // Nothing opens without a selected recording.
            if (currentRecording != null)
            {
                ShowDialog("Recording properties", new RecordingConfiguration(currentRecording));
            }
        }

        private void AddControlWithLabel(BaseItem container, string text, Control c)
        {
            ItemContainer line = new ItemContainer();
            LabelItem label = new LabelItem();
            label.Text = text;
            ControlContainerItem item = new ControlContainerItem();
            item.Control = c;
            line.SubItems.AddRange(new BaseItem[] { label, item });
            container.SubItems.Add(line);
        }

        /// <summary>
        /// Shows a page in a window with OK; OK saves it.
        /// </summary>
        private static void ShowDialog(string text, ConfigurationUserControl page)
        {
            // The form is disposed after it closes; the page saves only on OK, so closing it any
            // other way drops the edits.
            using (Form form = new Form())
            {
                Button ok = new Button();
                ok.DialogResult = DialogResult.OK;
                ok.Dock = DockStyle.Bottom;
                ok.Text = "OK";
                page.Dock = DockStyle.Fill;
                form.AcceptButton = ok;
                form.ClientSize = new System.Drawing.Size(420, 360);
                form.Controls.Add(page);
                form.Controls.Add(ok);
                form.StartPosition = FormStartPosition.CenterParent;
                form.Text = text;
                if (form.ShowDialog(MainForm.Current) == DialogResult.OK)
                {
                    page.Save();
                }
            }
        }

        #endregion
        #region Transfering data to Data module

        /// <summary>
        /// Copies the defaults and the recordings into the Data and saves it.
        /// </summary>
        private void TransferData()
        {
            // Every call copies all recordings into Data and rewrites the whole file, and each
            // add, change and removal triggers a call.
            data.DefaultFolder = DefaultFolder;
            data.DefaultPreBuffer = DefaultPreBuffer;
            data.DefaultPostBuffer = DefaultPostBuffer;
            data.FileType = FileType;
            data.Recordings.Clear();
            data.Recordings.AddRange(recordings.Values);
            Serialization.Save(DataFileName, data);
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
            // Without a saved file, new Data carries the registered recorders and the default
            // values.
            data = Serialization.Load<Data>(DataFileName) ?? new Data();
            // The first registered recorder is used; it must be a CalneRixInterface, or the cast
            // throws.
            recorder = (CalneRixInterface)data.Recorders[0];
            defaultFolder = data.DefaultFolder;
            // The default folder is created at load, and an existing folder is left as it is.
            Directory.CreateDirectory(defaultFolder);
            // The buffers and file type are set through the properties into nullable fields, which
            // the getters need filled.
            DefaultPreBuffer = data.DefaultPreBuffer;
            DefaultPostBuffer = data.DefaultPostBuffer;
            FileType = data.FileType;
            foreach (Recording recording in data.Recordings)
            {
                recordings[recording.Id] = recording;
            }
        }

        public void Shutdown()
        {
            // The timer stops before the handlers are unhooked, and the data is saved last.
            timer.Stop();
            timer.Dispose();
            contextModule.ShowMenuGenerate -= contextModule_ShowMenuGenerate;
            contextModule.ChannelMenuGenerate -= contextModule_ChannelMenuGenerate;
            contextModule.PropertyChanged -= contextModule_PropertyChanged;
            TransferData();
        }
        #endregion
        #region Configuration

        /// <summary>
        /// The defaults of new recordings: a new recording that carries them, whose page saves
        /// them back.
        /// </summary>
        public Control GetConfig()
        {
            // The defaults carrier has no shows and is not in recordings, which is how
            // RecordingConfiguration.Save knows to write its values back as the defaults.
            Recording defaults = new Recording();
            defaults.PreBuffer = DefaultPreBuffer;
            defaults.PostBuffer = DefaultPostBuffer;
            defaults.FileType = FileType;
            return new RecordingConfiguration(defaults);
        }
        #endregion
        #region Event handlers
        private void timer_Tick(object sender, EventArgs args)
        {
            // A queued save runs on the first tick at or after its time, so between one and three
            // seconds after the last edit.
            if (scheduledSaveTime.HasValue && scheduledSaveTime.Value <= DateTime.Now)
            {
                // Cleared before saving, so the same edit is not saved twice.
                scheduledSaveTime = null;
                SaveChangedRecordingSettings();
            }
            RefreshMelvaTecRecordings();
        }

        /// <summary>
        /// Reads the recordings' status, plans them again once the service has started, and
        /// repaints the guide's marks.
        /// </summary>
        private void RefreshMelvaTecRecordings()
        {
            bool available = Manager.IsManagerAvailable;
            // Only the moment the service becomes available triggers a resync, so plans lost while
            // it was down are made again once.
            if (available && !isManagerAvailable)
            {
                recorder.ResyncRecordings();
            }
            isManagerAvailable = available;
            recorder.RefreshRecordings();
            // Invalidate(true) repaints the schedule and its child controls, so the recording
            // marks follow the refreshed status.
            MainForm.Current.Schedule.Invalidate(true);
        }

        private void contextModule_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Show show = contextModule.SelectedShow;
            Recording recording = contextModule.SelectedRecording;
            // All three buttons carry the selected show, which may be null.
            cmdRecord.Tag = cmdCancelRecording.Tag = cmdPlay.Tag = show;
            cmdRecord.SubItems.Clear();
            // A show with no recording whose channel has several services gets one sub-item for
            // each service, so the user can pick one; with a single service the Record button
            // itself is used.
            if (show != null && recording == null && show.Channel.Services.Count > 1)
            {
                foreach (Service service in show.Channel.Services)
                {
                    AddRecordServiceSubItem(cmdRecord, show, service);
                }
            }
            SetRibbonVisibility(recording != null);
            SetRibbonBarProperties(recording);
        }

        private void SetRibbonVisibility(bool isRecordingSelected)
        {
            cmdRecord.Visible = !isRecordingSelected;
            cmdRecord.Enabled = contextModule.SelectedShow != null;
            cmdCancelRecording.Visible = isRecordingSelected;
            // Play is enabled only when the recording's file exists on disk.
            cmdPlay.Enabled = isRecordingSelected && File.Exists(contextModule.SelectedRecording.Target);
            tspPreBuffer.Enabled = tspPostBuffer.Enabled = cboChannel.Enabled = cboType.Enabled = isRecordingSelected;
        }

        private void AddRecordServiceSubItem(ButtonItem item, Show show, Service service)
        {
            ButtonItem subItem = new ButtonItem();
            subItem.Text = service.DisplayName;
            // The Pair tag tells mnuRecord_Click which service to use, skipping the mapping
            // prompt.
            subItem.Tag = new Pair<Show, Service>(show, service);
            subItem.Click += mnuRecord_Click;
            item.SubItems.Add(subItem);
        }

        private void SetRibbonBarProperties(Recording recording)
        {
            // Setting the pickers and combos fires their change handlers; the flag stops
            // QueueRibbonRecordingSave from queuing a save for these values set by code.
            initialisingRibbonBar = true;
            currentRecording = recording;
            cboChannel.Items.Clear();
            if (recording != null)
            {
                tspPreBuffer.Value = recording.PreBuffer;
                tspPostBuffer.Value = recording.PostBuffer;
                // A selected recording must have a channel; each of its services is offered.
                foreach (Service service in recording.Channel.Services)
                {
                    cboChannel.Items.Add(service);
                }
                cboChannel.SelectedItem = recording.Service;
                cboType.SelectedItem = recording.FileType;
            }
            initialisingRibbonBar = false;
        }

        private void tspPreBuffer_ValueChanged(object sender, EventArgs e)
        {
            QueueRibbonRecordingSave(sender, e);
        }

        private void tspPostBuffer_ValueChanged(object sender, EventArgs e)
        {
            QueueRibbonRecordingSave(sender, e);
        }

        private void cboChannel_LostFocus(object sender, EventArgs e)
        {
            QueueRibbonRecordingSave(sender, e);
        }

        private void cboType_LostFocus(object sender, EventArgs e)
        {
            QueueRibbonRecordingSave(sender, e);
        }

        /// <summary>
        /// The save waits a second, so moving between the editors saves once.
        /// </summary>
        private void QueueRibbonRecordingSave(object sender, EventArgs args)
        {
            if (!initialisingRibbonBar && currentRecording != null)
            {
                // Each edit pushes the time to one second from now, so a quick run of edits gives
                // a single save.
                scheduledSaveTime = DateTime.Now.AddSeconds(1);
            }
        }

        private void SaveChangedRecordingSettings()
        {
            // The selection may have changed to no recording between queuing and saving.
            if (currentRecording == null)
            {
                return;
            }
            currentRecording.PreBuffer = tspPreBuffer.Value;
            currentRecording.PostBuffer = tspPostBuffer.Value;
            // A null selection keeps the recording's service, and likewise below for the file
            // type.
            if (cboChannel.SelectedItem != null)
            {
                currentRecording.Service = (Service)cboChannel.SelectedItem;
            }
            if (cboType.SelectedItem != null)
            {
                currentRecording.FileType = (RecordingFileType)cboType.SelectedItem;
            }
            // Raising the change replans the recording and saves the data.
            OnRecordingChanged(currentRecording);
        }

        /// <summary>
        /// Record for a show that is not recorded; Stop or Cancel, Play and Properties for one that is.
        /// </summary>
        private void contextModule_ShowMenuGenerate(object sender, ContextModule.GenerateMenuHandler<Show> e)
        {
            Show show = e.Object;
            ToolStripItemCollection items = e.Menu.Items;
            Recording recording;
            if (!TryGetRecording(show, out recording))
            {
                CreateRecordMenuItem(items, "Record", recorder, show);
                return;
            }
            // GetUserInfo with true creates an entry when none exists and fills its Recording, so
            // IsRunning sees the recording just found.
            if (IsRunning(GetUserInfo(show, true)))
            {
                items.Add("Stop recording", null, mnuStopRecording_Click).Tag = show;
            }
            else
            {
                items.Add("Cancel recording", null, mnuCancelRecording_Click).Tag = show;
            }
            // Play is offered only when the recorded file exists.
            if (File.Exists(recording.Target))
            {
                items.Add("Play", null, mnuPlay_Click).Tag = show;
            }
            items.Add("Properties...", null, mnuRecordingProperties_Click).Tag = show;
        }

        private bool IsRunning(UserShowInfo info)
        {
            // The recorder returns null when it cannot tell, and that counts as not running, so
            // the menu offers Cancel.
            return info.Recording != null && recorder.IsRunning(info.Recording) == true;
        }

        private ToolStripItem CreateRecordMenuItem(ToolStripItemCollection parent, string text, IRecorder recorder, Show show)
        {
            ToolStripItem item = parent.Add(text, null, mnuRecord_Click);
            item.Tag = show;
            // Only No disables the item; Maybe leaves it enabled, and the click asks the user.
            if (recorder.CanRecord(show) == CanRecordResult.No)
            {
                item.Text += NotRunningText;
                item.Enabled = false;
            }
            return item;
        }

        private const string NotRunningText = " (cannot record: the recording service is not running)";

        private void contextModule_ChannelMenuGenerate(object sender, ContextModule.GenerateMenuHandler<Channel> e)
        {
            ToolStripMenuItem item = new ToolStripMenuItem("Record now");
            e.Menu.Items.Add(item);
            // This entry is added only while a show is on the channel.
            AddRecordNowMenuItem(item.DropDownItems, "To the end of the show", recorder, e.Object);
            AddRecordNowMenuItem(item.DropDownItems, "30 minutes", TimeSpan.FromMinutes(30), recorder, e.Object);
            AddRecordNowMenuItem(item.DropDownItems, "1 hour", TimeSpan.FromHours(1), recorder, e.Object);
            AddRecordNowMenuItem(item.DropDownItems, "2 hours", TimeSpan.FromHours(2), recorder, e.Object);
            // The two-hour entry is always added last, so its Enabled tells whether recording now
            // is possible; No disables the whole submenu.
            if (!item.DropDownItems[item.DropDownItems.Count - 1].Enabled)
            {
                item.Text += NotRunningText;
                item.Enabled = false;
            }
        }

        /// <summary>
        /// Records to the end of the show that is on, and its post-buffer; nothing without one.
        /// </summary>
        private ToolStripMenuItem AddRecordNowMenuItem(ToolStripItemCollection parent, string text, IRecorder recorder, Channel channel)
        {
            List<Show> shows = ShowCacheModule.Current.GetShows(channel, DateTime.Now, DateTime.Now);
            if (shows.Count == 0)
            {
                return null;
            }
            // Length is the show's end plus the post-buffer minus now; e.g. a show ending in 20
            // minutes with a 5-minute post-buffer records 25 minutes.
            return AddRecordNowMenuItem(parent, text, shows[0].EndTime + DefaultPostBuffer - DateTime.Now, recorder, channel);
        }

        private ToolStripMenuItem AddRecordNowMenuItem(ToolStripItemCollection parent, string text, TimeSpan length, IRecorder recorder, Channel channel)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, mnuRecordNow_Click);
            item.Tag = new Pair<Channel, TimeSpan>(channel, length);
            // Maybe still enables the item; the click asks the user.
            item.Enabled = recorder.CanRecordNow(channel) != CanRecordResult.No;
            parent.Add(item);
            return item;
        }

        /// <summary>
        /// The Tag of a menu item or a ribbon button.
        /// </summary>
        private static object GetTag(object sender)
        {
            ToolStripItem item = sender as ToolStripItem;
            // Menu items are ToolStripItems; ribbon buttons and their sub-items are BaseItems.
            return item != null ? item.Tag : ((BaseItem)sender).Tag;
        }

        private void mnuRecordNow_Click(object sender, EventArgs args)
        {
            Pair<Channel, TimeSpan> tag = (Pair<Channel, TimeSpan>)GetTag(sender);
            // An unmapped channel first opens the mapping dialog; if no mapping is saved the
            // service stays null and nothing is recorded.
            Service service = PromptForChannelMapping(tag.First);
            if (service == null || (recorder.CanRecordNow(tag.First) == CanRecordResult.Maybe && !recorder.DisplayMaybeRecordNowUI()))
            {
                return;
            }
            // The target is named after the channel's title and the current time to the second, as
            // yyyy-MM-dd HH.mm.ss.
            recorder.RecordNow(service, tag.Second, string.Format("{0} {1:yyyy-MM-dd HH.mm.ss}", tag.First.Title, DateTime.Now));
        }

        /// <summary>
        /// Records the show (a Show tag) on its channel's service, or on the service of a
        /// Pair tag (a service's sub-item).
        /// </summary>
        private void mnuRecord_Click(object sender, EventArgs args)
        {
            object tag = GetTag(sender);
            Pair<Show, Service> pair = tag as Pair<Show, Service>;
            Show show = pair != null ? pair.First : (Show)tag;
            Service service = pair != null ? pair.Second : PromptForChannelMapping(show.Channel);
            // A null service, left by a mapping that was not saved, ends the click; Maybe asks the
            // user first.
            if (service == null || (recorder.CanRecord(show) == CanRecordResult.Maybe && !recorder.DisplayMaybeRecordUI()))
            {
                return;
            }
            Record(show, recorder, service);
        }

        private void mnuPlay_Click(object sender, EventArgs args)
        {
            Recording recording;
            if (TryGetRecording((Show)GetTag(sender), out recording))
            {
                Play(recording.Target);
            }
        }

        /// <summary>
        /// Opens a recorded file with the desktop's program for it; the user is told when there is none.
        /// </summary>
        public static void Play(string file)
        {
            try
            {
                // Opened through the shell with the program set for the file's type; failures
                // surface as Win32Exception.
                Process.Start(file);
            }
            catch (Win32Exception)
            {
                MessageBox.Show("No program on this computer plays " + file, "Play", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void mnuCancelRecording_Click(object sender, EventArgs args)
        {
            // Removing the recording raises RecordingRemoved, so the recorder cancels or removes
            // its plan.
            CancelRecording((Show)GetTag(sender));
        }

        private void mnuStopRecording_Click(object sender, EventArgs args)
        {
            Recording recording;
            if (TryGetRecording((Show)GetTag(sender), out recording))
            {
                // Only a running plan is stopped; the recording stays in the module.
                recorder.UserStop(recording);
            }
        }

        private void mnuRecordingProperties_Click(object sender, EventArgs args)
        {
            Recording recording;
            if (TryGetRecording((Show)GetTag(sender), out recording))
            {
                ShowDialog("Recording properties", new RecordingConfiguration(recording));
            }
        }
        #endregion
        #region Implementation of IRecordingTimesModule

        public CalneRixInterface Recorder
        {
            get { return recorder; }
        }

        public ICollection<Recording> Recordings
        {
            get { return recordings.Values; }
        }

        public List<UserShowInfo> Infos
        {
            get { return new List<UserShowInfo>(infos.Values); }
        }

        public string DefaultFolder
        {
            get { return defaultFolder; }
            set { defaultFolder = value; }
        }

        public TimeSpan DefaultPreBuffer
        {
            // Throws until LoadData has set it, as the field is nullable and starts empty; the
            // same holds for the post-buffer and the file type.
            get { return defaultPreBuffer.Value; }
            set { defaultPreBuffer = value; }
        }

        public void ClearCaches()
        {
        }

        public TimeSpan DefaultPostBuffer
        {
            get { return defaultPostBuffer.Value; }
            set { defaultPostBuffer = value; }
        }

        public RecordingFileType FileType
        {
            get { return fileType.Value; }
            set
            {
                if (fileType != value)
                {
                    fileType = value;
                }
            }
        }

        /// <summary>
        /// Records the show with the default buffers, unless it clashes with a recording of its
        /// channel.
        /// </summary>
        private void Record(Show show, IRecorder recorder, Service service)
        {
            // A clash is a recording of the show's channel whose buffered span overlaps the show's
            // buffered span; e.g. a recording ending 21:00 with a 5-minute post-buffer runs to
            // 21:05, past the 20:58 start of a 21:00 show with a 2-minute pre-buffer.
            if (GetRecordings(show.StartTime - DefaultPreBuffer, show.EndTime + DefaultPostBuffer).Exists(delegate(Recording r) { return r.Channel.Equals(show.Channel); }))
            {
                ResolveRecordingClash(show, recorder, service);
                return;
            }
            // No clash: a new recording with the default buffers and file type.
            AddRecording(CreateRecording(GetUserInfo(show, true), service, DefaultPreBuffer, DefaultPostBuffer));
        }

        /// <summary>
        /// The show's buffers overlap a recording of its channel: the user records both into one
        /// file, or the show into a file of its own.
        /// </summary>
        private void ResolveRecordingClash(Show show, IRecorder recorder, Service service)
        {
            // The same search as in Record, taking the first clashing recording.
            Recording clash = GetRecordings(show.StartTime - DefaultPreBuffer, show.EndTime + DefaultPostBuffer).Find(delegate(Recording r) { return r.Channel.Equals(show.Channel); });
            if (MessageBox.Show(string.Format("'{0}' overlaps the recording of '{1}' on {2}. Record both into one file?", show.Title, clash.Title, show.Channel.Title), "Record", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Yes joins the show to the clashing recording and replans it; No records the show
                // on its own, overlap and all.
                clash.AddShow(show);
                OnRecordingChanged(clash);
            }
            else
            {
                AddRecording(CreateRecording(GetUserInfo(show, true), service, DefaultPreBuffer, DefaultPostBuffer));
            }
        }

        private void CancelRecording(Show show)
        {
            Recording recording;
            if (TryGetRecording(show, out recording))
            {
                RemoveRecording(recording);
            }
        }

        internal void RemoveRecording(Recording recording)
        {
            // Removed before the event, so handlers see the module without it.
            recordings.Remove(recording.Id);
            OnRecordingRemoved(recording);
        }

        internal void AddRecording(Recording recording)
        {
            // A recording with the same Guid is replaced; RecordingAdded is raised, then
            // RecordingChanged, which makes the recorder plan it.
            recordings[recording.Id] = recording;
            OnRecordingAdded(recording);
            OnRecordingChanged(recording);
        }

        public bool TryGetRecording(Guid recordingID, out Recording recording)
        {
            return recordings.TryGetValue(recordingID, out recording);
        }

        /// <summary>
        /// A recording is found from itself and from each of its shows, also once the guide has
        /// been gathered again (Recording.Covers).
        /// </summary>
        public bool TryGetRecording(Show show, out Recording recording)
        {
            // A recording keyed by the show's own id comes first; otherwise the first recording
            // that covers the show is returned.
            if (recordings.TryGetValue(show.Id, out recording))
            {
                return true;
            }
            foreach (Recording r in recordings.Values)
            {
                if (r.Covers(show))
                {
                    recording = r;
                    return true;
                }
            }
            return false;
        }

        public RecordingStatus? GetStatus(Recording recording)
        {
            return recorder.GetStatus(recording);
        }


        internal Recording CreateRecording(UserShowInfo info, Service service, TimeSpan preBuffer, TimeSpan postBuffer)
        {
            Recording recording = new Recording();
            recording.AddShow(info.Show);
            recording.Service = service;
            recording.PreBuffer = preBuffer;
            recording.PostBuffer = postBuffer;
            recording.FileType = FileType;
            // The info is linked to the new recording before InfoChanged is raised; the recording
            // is not in the module yet, which AddRecording does.
            info.Recording = recording;
            OnInfoChanged(info);
            return recording;
        }

        /// <summary>
        /// The recordings that record (with their buffers) at some time between start and stop.
        /// </summary>
        public List<Recording> GetRecordings(DateTime start, DateTime stop)
        {
            List<Recording> result = new List<Recording>();
            foreach (Recording recording in recordings.Values)
            {
                // An overlap test on the buffered span: a recording that ends exactly at start, or
                // starts exactly at stop, is not included.
                if (recording.StartTime - recording.PreBuffer < stop && recording.EndTime + recording.PostBuffer > start)
                {
                    result.Add(recording);
                }
            }
            return result;
        }

        /// <summary>
        /// addIfMissing selects between a plain lookup and creating an entry when none exists.
        /// The entry's Recording is looked up again each time.
        /// </summary>
        public UserShowInfo GetUserInfo(Show show, bool addIfMissing)
        {
            UserShowInfo info;
            if (!infos.TryGetValue(show.Id, out info))
            {
                if (!addIfMissing)
                {
                    return null;
                }
                info = new UserShowInfo(show);
                infos[show.Id] = info;
            }
            Recording recording;
            // The lookup result, null when there is none, overwrites the entry's Recording every
            // time.
            TryGetRecording(show, out recording);
            info.Recording = recording;
            return info;
        }

        /// <summary>
        /// The channel's service; a channel not mapped yet is mapped by the user first.
        /// </summary>
        public Service PromptForChannelMapping(Channel channel)
        {
            if (channel.DefaultService == null)
            {
                // The dialog maps only this channel against the user's networks; the default
                // service is read again afterwards, so a mapping saved there is used at once.
                ShowDialog("Map " + channel.Title, new ChannelsConfiguration(new List<Channel> { channel }, UserSettings.Current.Networks));
            }
            return channel.DefaultService;
        }

        #endregion

        #region Implementation of IRecordingTimesInternal

        public event EventHandler<UserShowInfoEventArgs> InfoChanged
        {
            // Subscriptions lock on the module; each On method copies the delegate before calling
            // it, so a handler removed in between cannot cause a null call.
            add { lock (this) infoChanged += value; }
            remove { lock (this) infoChanged -= value; }
        }

        internal void OnInfoChanged(UserShowInfo info)
        {
            EventHandler<UserShowInfoEventArgs> handler = infoChanged;
            if (handler != null)
            {
                handler(this, new UserShowInfoEventArgs(info));
            }
        }

        public event RecordingHandler RecordingAdded
        {
            add { lock (this) recordingAdded += value; }
            remove { lock (this) recordingAdded -= value; }
        }

        protected void OnRecordingAdded(Recording recording)
        {
            RecordingHandler handler = recordingAdded;
            if (handler != null)
            {
                handler(this, recording);
            }
        }

        public event RecordingHandler RecordingRemoved
        {
            add { lock (this) recordingRemoved += value; }
            remove { lock (this) recordingRemoved -= value; }
        }

        protected void OnRecordingRemoved(Recording recording)
        {
            RecordingHandler handler = recordingRemoved;
            if (handler != null)
            {
                handler(this, recording);
            }
            // After the handlers run, the data is saved, the schedule repainted and the ribbon
            // refreshed as if the selection had changed.
            TransferData();
            MainForm.Current.Schedule.Invalidate(true);
            contextModule_PropertyChanged(this, new PropertyChangedEventArgs("SelectedShow"));
        }

        public event RecordingHandler RecordingChanged
        {
            add { lock (this) recordingChanged += value; }
            remove { lock (this) recordingChanged -= value; }
        }

        /// <summary>
        /// Raised for a new recording too; the recorder plans or updates it.
        /// </summary>
        internal void OnRecordingChanged(Recording recording)
        {
            RecordingHandler handler = recordingChanged;
            if (handler != null)
            {
                handler(this, recording);
            }
            // Each change rewrites the whole data file.
            TransferData();
            MainForm.Current.Schedule.Invalidate(true);
            contextModule_PropertyChanged(this, new PropertyChangedEventArgs("SelectedShow"));
        }

        #endregion

        #region Implementation member IInternal

        public void Remove(UserShowInfo userShowInfo)
        {
            // The entry is removed before InfoChanged is raised for it.
            infos.Remove(userShowInfo.Show.Id);
            OnInfoChanged(userShowInfo);
        }

        #endregion
        #region Event classes

        public class UserShowInfoEventArgs : EventArgs
        {
            private readonly UserShowInfo info;

            public UserShowInfoEventArgs(UserShowInfo info)
            {
                this.info = info;
            }

            public UserShowInfo Info
            {
                get { return info; }
    }
}

        public class ShowEventArgs : EventArgs
        {
            private Show show;

            public ShowEventArgs(Show show)
            {
                this.show = show;
            }

            public Show Show
            {
                get { return show; }
                set { show = value; }
            }
        }

        #endregion

        /// <summary>
        /// The saved form of the module, holding the defaults and the recordings, read and written
        /// as XML element by element.
        /// </summary>
        public class Data : IXmlSerializable
        {
            private readonly List<IRecorder> recorders;
            private string defaultFolder;
            private TimeSpan defaultPreBuffer;
            private TimeSpan defaultPostBuffer;
            private RecordingFileType fileType;
            private readonly List<Recording> recordings = new List<Recording>();

            /// <summary>
            /// The registered recorders (RecorderAttribute), and the defaults until ReadXml reads
            /// the saved ones.
            /// </summary>
            public Data()
            {
                recorders = new List<IRecorder>();
                foreach (RecorderAttribute attribute in Program.FindAssemblyAttributes<RecorderAttribute>())
                {
                    // Each registered type is created with its parameterless constructor.
                    recorders.Add((IRecorder)Activator.CreateInstance(attribute.Type));
                }
                // Defaults: a Recordings folder under the documents folder, 2 minutes early and 5
                // minutes late.
                defaultFolder = Program.MyDocuments.FilePath("Recordings");
                defaultPreBuffer = TimeSpan.FromMinutes(2);
                defaultPostBuffer = TimeSpan.FromMinutes(5);
            }

            public List<IRecorder> Recorders
            {
                get { return recorders; }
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

            public RecordingFileType FileType
            {
                get { return fileType; }
                set { fileType = value; }
            }

            public List<Recording> Recordings
            {
                get { return recordings; }
            }

            #region Implementation of IXmlSerializable

            public XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(XmlReader reader)
            {
                // Reads the whole element the reader is on, wrapper included; WriteXml writes only
                // the content inside it.
                XElement root = (XElement)XNode.ReadFrom(reader);
                defaultFolder = (string)root.Element("DefaultFolder");
                defaultPreBuffer = (TimeSpan)root.Element("DefaultPreBuffer");
                defaultPostBuffer = (TimeSpan)root.Element("DefaultPostBuffer");
                // Enum names are parsed as WriteXml wrote them, so a saved value needs a member of
                // the same name.
                fileType = (RecordingFileType)Enum.Parse(typeof(RecordingFileType), (string)root.Element("FileType"));
                foreach (XElement element in root.Elements("Recording"))
                {
                    // The saved Id keeps the recording's Guid, and with it the link to the
                    // recorder's plan.
                    Recording recording = new Recording(new Guid((string)element.Attribute("Id")));
                    recording.Target = (string)element.Attribute("Target");
                    // The service is looked up in the user's settings by its saved id.
                    recording.Service = UserSettings.Current.FindService(((Guid?)element.Attribute("Service")).GetValueOrDefault());
                    recording.PreBuffer = (TimeSpan)element.Attribute("PreBuffer");
                    recording.PostBuffer = (TimeSpan)element.Attribute("PostBuffer");
                    recording.FileType = (RecordingFileType)Enum.Parse(typeof(RecordingFileType), (string)element.Attribute("FileType"));
                    recording.Shutdown = (ShutdownType)Enum.Parse(typeof(ShutdownType), (string)element.Attribute("Shutdown"));
                    // Status is optional; a recording saved without one keeps its default.
                    if (element.Attribute("Status") != null)
                    {
                        recording.Status = (RecordingStatus)Enum.Parse(typeof(RecordingStatus), (string)element.Attribute("Status"));
                    }
                    foreach (XElement showElement in element.Elements("Show"))
                    {
                        string channel = (string)showElement.Attribute("Channel");
                        Show show = new Show((DateTime)showElement.Attribute("Start"));
                        // An unknown channel name gives a placeholder channel without a title, so
                        // the show still loads.
                        show.Channel = UserSettings.Current.FindChannel(channel) ?? new Channel(channel, null);
                        show.EndTime = (DateTime)showElement.Attribute("End");
                        show.Programmes.Add(new Programme((string)showElement.Attribute("Title"), null));
                        recording.AddShow(show);
                    }
                    // A service no longer found (channels scanned again) is the channel's service.
                    recording.Service = recording.Service ?? recording.Channel.DefaultService;
                    recordings.Add(recording);
                }
            }

            /// <summary>
            /// The defaults, and each recording with its shows (channel, times and title).
            /// </summary>
            public void WriteXml(XmlWriter writer)
            {
                new XElement("DefaultFolder", defaultFolder).WriteTo(writer);
                new XElement("DefaultPreBuffer", defaultPreBuffer).WriteTo(writer);
                new XElement("DefaultPostBuffer", defaultPostBuffer).WriteTo(writer);
                new XElement("FileType", fileType).WriteTo(writer);
                foreach (Recording recording in recordings)
                {
                    // Target and Service are left out when null, since XElement ignores null
                    // content.
                    XElement element = new XElement("Recording",
                        new XAttribute("Id", recording.Id), recording.Target != null ? new XAttribute("Target", recording.Target) : null,
                        recording.Service != null ? new XAttribute("Service", recording.Service.Id) : null, new XAttribute("PreBuffer", recording.PreBuffer),
                        new XAttribute("PostBuffer", recording.PostBuffer), new XAttribute("FileType", recording.FileType),
                        new XAttribute("Shutdown", recording.Shutdown));
                    if (recording.Status.HasValue)
                    {
                        element.Add(new XAttribute("Status", recording.Status.Value));
                    }
                    foreach (Show show in recording.Shows)
                    {
                        // Shows are saved with the channel name, times and title only; programme
                        // descriptions are not kept.
                        element.Add(new XElement("Show", new XAttribute("Channel", show.Channel.Name), new XAttribute("Start", show.StartTime),
                            new XAttribute("End", show.EndTime), new XAttribute("Title", show.Title)));
                    }
                    element.WriteTo(writer);
                }
            }

            #endregion
        }
        #region Fields

        private ContextModule contextModule;
        private ButtonItem cmdRecord;
        private ButtonItem cmdCancelRecording;
        private ButtonItem cmdPlay;
        private RibbonBar ribbonBarRecording;
        private TimeSpanPicker tspPreBuffer;
        private TimeSpanPicker tspPostBuffer;
        private ComboBoxItem cboChannel;
        private ComboBoxItem cboType;
        private bool isManagerAvailable;
        private Timer timer;
        private bool initialisingRibbonBar;
        private DateTime? scheduledSaveTime;

        private Recording currentRecording;
        private CalneRixInterface recorder;
        private Data data;
        private string defaultFolder;
        private readonly Dictionary<Guid, Recording> recordings = new Dictionary<Guid, Recording>();
        private readonly Dictionary<Guid, UserShowInfo> infos = new Dictionary<Guid, UserShowInfo>();
        private TimeSpan? defaultPreBuffer;
        private TimeSpan? defaultPostBuffer;
        private RecordingFileType? fileType;
        
        private event EventHandler<UserShowInfoEventArgs> infoChanged;
        private event RecordingHandler recordingAdded;
        private event RecordingHandler recordingRemoved;
        private event RecordingHandler recordingChanged;

        #endregion

    }
}
