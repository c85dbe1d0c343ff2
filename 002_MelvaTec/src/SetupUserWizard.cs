using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using MelvaTec.WebServices;
using RegionSettings = RegionSettingsUtil.RegionSettings;
using MelvaTec.Modules;
using ICSharpCode.SharpZipLib.Zip;
using RegionSettingsUtil;
using MelvaTec.Modules.Gatherers;
using NorveRa;
using CalneRix.CardObjects;
using MelvaTec.Utilities;
using MelvaTec.Data;
using CalneRixUI;
using MelvaTec.Modules.Configuration;
using CalneRix;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using DirectShowLib;

namespace MelvaTec
{
	/// <summary>
	/// Handles first-time user setup, and re-running the connection settings table
	/// </summary>
	public partial class SetupUserWizard : Office2007Form
	{
        WebServices.ErrorReporter reporter;

		#region Pages
		/// <summary>
		/// The list is readonly. Its contents, the wizard pages in order, may still change.
		/// </summary>
		protected readonly List<WizardPage> pageOrder;
		#endregion

		#region Page 2

        private RegionSettings region;
        private bool regionsLoaded;

        private void StyleWizardButton(ButtonX button)
        {
            button.ColorTable = eButtonColor.OrangeWithBackground;
            button.Style = eDotNetBarStyle.Office2007;
            button.TextAlign = ContentAlignment.MiddleLeft;
            button.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		}
		#endregion

		#region Locate Page
        private Dictionary<string, List<string>> regions;
        private WebServices.Region[] webRegions;
		/// <summary>
		/// Stops on the scan type page while a manual scan has no frequency, and passes over the
		/// pages that the choices made leave out, in the direction of travel.
		/// </summary>
		private void wizard_WizardPageChanging(object sender, WizardCancelPageChangeEventArgs e)
        {
            int step = pageOrder.IndexOf(e.NewPage) > pageOrder.IndexOf(e.OldPage) ? 1 : -1;
            if (step > 0 && e.OldPage == scanTypePage)
            {
                if (radManualScan.Checked && txtScanFrequency.Text.Length == 0)
                {
                    MessageBoxEx.Show("Enter the frequency to scan, in kHz.", Text);
                    e.Cancel = true;
                    return;
                }
                if (radSkipScanning.Checked)
                {
                    networks.Clear();
                    networks.AddRange(UserSettings.Current.Networks);
                }
            }
            while ((e.NewPage == scanPage && radSkipScanning.Checked)
                || (e.NewPage == customSourcePage && (dataSetupSkipped || (gathererSettings != null && !gathererSettings.NeedsCredentials)))
                || (e.NewPage == autoDataSetupPage && dataSetupSkipped)
                || (e.NewPage == channelMappingsPage && (dataSetupSkipped || radUseDefaultMappings.Checked)))
                e.NewPage = pageOrder[pageOrder.IndexOf(e.NewPage) + step];
        }

        private void locationPage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
            if (!regionsLoaded)
            {
                locationPage.NextButtonEnabled = eWizardButtonState.False;
                reporter.GetRegionsAsync();
            }
        }

        private void reporter_GetRegionsCompleted(object sender, GetRegionsCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                lblLoading.Text = "The list of regions could not be loaded: " + e.Error.Message;
                return;
            }
            webRegions = e.Result;
            regions = new Dictionary<string, List<string>>();
            foreach (WebServices.Region webRegion in webRegions)
            {
                if (!regions.ContainsKey(webRegion.Country))
                {
                    regions.Add(webRegion.Country, new List<string>());
                    cboCountries.Items.Add(webRegion.Country);
                }
                regions[webRegion.Country].Add(webRegion.Name);
            }
            regionsLoaded = true;
            panLoading.Visible = false;
            locationPage.NextButtonEnabled = eWizardButtonState.Auto;
            cboCountries.SelectedItem = UserSettings.Current.Country;
            if (cboCountries.SelectedIndex < 0 && cboCountries.Items.Count > 0)
                cboCountries.SelectedIndex = 0;
        }

        private void cboCountries_SelectedIndexChanged(object sender, EventArgs e)
        {
            cboRegion.Items.Clear();
            cboRegion.Items.AddRange(regions[(string)cboCountries.SelectedItem].ToArray());
            cboRegion.SelectedItem = UserSettings.Current.Region;
            if (cboRegion.SelectedIndex < 0)
                cboRegion.SelectedIndex = 0;
        }

        /// <summary>
        /// Goes on once the chosen region's settings are here; until then it asks for them and
        /// stays.
        /// </summary>
        private void locationPage_NextButtonClick(object sender, CancelEventArgs e)
        {
            string country = (string)cboCountries.SelectedItem;
            string name = (string)cboRegion.SelectedItem;
            if (region != null && region.Country == country && region.Region == name)
                return;
            e.Cancel = true;
            if (name == null)
                return;
            panLoadingRegion.Visible = true;
            locationPage.NextButtonEnabled = eWizardButtonState.False;
            reporter.GetRegionAsync(country, name);
        }

		#endregion

		#region Retrieving region

        private void reporter_GetRegionCompleted(object sender, GetRegionCompletedEventArgs e)
        {
            panLoadingRegion.Visible = false;
            locationPage.NextButtonEnabled = eWizardButtonState.Auto;
            if (e.Error != null)
            {
                MessageBoxEx.Show("The settings of the region could not be loaded: " + e.Error.Message, Text);
                return;
            }
            region = e.Result;
            wizard.NavigateNext();
        }
		#endregion

		#region Scan types page

		/// <summary>
		/// Lists the service's enabled cards, and offers the express scan when the region has
		/// frequencies. A scan made before is made again.
		/// </summary>
		private void scanTypePage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
            CancelScan();
            haveScanned = false;
            lstCards.Items.Clear();
            try
            {
                foreach (TVCard card in Manager.GetManager().CardManager.Cards)
                    if (card.Enabled)
                        lstCards.Items.Add(card);
            }
            catch (Exception ex)
            {
                Log.WriteError(ex, "Listing the service's cards");
            }
            if (lstCards.Items.Count > 0)
                lstCards.SelectedIndex = 0;
            radExpressScan.Enabled = region != null && region.Frequencies != null && region.Frequencies.Length > 0;
            if (!radExpressScan.Enabled && radExpressScan.Checked)
                radManualScan.Checked = true;
            SetupScanType();
        }

        private void radScanType_CheckedChanged(object sender, EventArgs e)
        {
            SetupScanType();
        }

        private void SetupScanType()
        {
            txtScanFrequency.Enabled = updBandwidth.Enabled = radManualScan.Checked;
            lstCards.Enabled = !radSkipScanning.Checked;
        }

		#endregion

		#region Scan feedback page

        bool haveScanned;
        /// <summary>
        /// totalFrequencies pairs with the queue for progress reporting.
        /// </summary>
        int totalFrequencies;
        /// <summary>
        /// Frequencies are queued for the scan and taken one at a time by ScanNextFrequency.
        /// </summary>
        readonly Queue<int> scanFrequencies = new Queue<int>();
        int currentFrequency;

        private void scanPage_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
        {
            if (haveScanned || scanner != null)
                return;
            networks.Clear();
            lstScanFeedback.Items.Clear();
            lstScanFeedback.Groups.Clear();
            scanPage.NextButtonEnabled = eWizardButtonState.False;
            cmdCancelScan.Enabled = true;
            if (radExpressScan.Checked)
                BeginExpressScan();
            else if (radFullScan.Checked)
                BeginFullScan();
            else
                BeginManualScan();
        }

        private EpgScannerProxy scanner;
        /// <summary>
        /// Scans the current frequency with the chosen card; a frequency that cannot be scanned
        /// is passed over.
        /// </summary>
        private void BeginScan()
        {
            int bandwidth = radManualScan.Checked ? (int)updBandwidth.Value : region.Bandwidths[Array.IndexOf(region.Frequencies, currentFrequency)];
            if (!BeginScan((TVCard)lstCards.SelectedItem, scanner_NetworkFound, currentFrequency, bandwidth))
                ScanNextFrequency();
        }

        private void OnScanComplete()
        {
            if (scanner == null)
                return;
            scanner.Dispose();
            scanner = null;
            ScanNextFrequency();
        }

        private void cmdCancelScan_Click(object sender, EventArgs e)
        {
            CancelScan();
        }

        private void BeginExpressScan()
        {
            foreach (int frequency in region.Frequencies)
                scanFrequencies.Enqueue(frequency);
            totalFrequencies = scanFrequencies.Count;
            ScanNextFrequency();
        }

        /// <summary>
        /// No table of every channel frequency is known, so the full scan has nothing to scan.
        /// </summary>
        private void BeginFullScan()
        {
            totalFrequencies = 0;
            ScanNextFrequency();
        }

        private void BeginManualScan()
        {
            scanFrequencies.Enqueue(int.Parse(txtScanFrequency.Text));
            totalFrequencies = 1;
            ScanNextFrequency();
        }

        NetworkHandler feedback;
        /// <summary>
        /// The frequency is typed in kHz: digits only.
        /// </summary>
        private void txtScanFrequency_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        private void ScanNextFrequency()
        {
            if (scanFrequencies.Count == 0)
            {
                haveScanned = true;
                cmdCancelScan.Enabled = false;
                SetProgress(expressScanProgress, 1, string.Format("Scan complete: {0} networks found", networks.Count));
                scanPage.NextButtonEnabled = eWizardButtonState.Auto;
                return;
            }
            currentFrequency = scanFrequencies.Dequeue();
            SetProgress(expressScanProgress, (totalFrequencies - scanFrequencies.Count - 1) / (double)totalFrequencies, string.Format("Scanning {0} MHz", currentFrequency / 1000.0));
            BeginScan();
        }
        /// <summary>
        /// This public overload starts a scan on one card at one frequency and bandwidth, and
        /// reports through the given handler.
        /// </summary>
        public bool BeginScan(TVCard card, NetworkHandler feedback, int frequency, int bandwidth)
        {
            this.feedback = feedback;
            try
            {
                scanner = Manager.GetManager().GetEpgScanner(card, new TuningInfo(frequency, bandwidth));
                scanner.SignalObtained += scanner_SignalObtained;
                scanner.NetworkFound += scanner_NetworkFound;
                scanner.ScanComplete += scanner_ScanComplete;
                scanner.Feedback += scanner_Feedback;
                if (scanner.Start(false))
                    return true;
                scanner.Dispose();
            }
            catch (Exception ex)
            {
                Log.WriteError(ex, "Scanning {0} kHz", frequency);
            }
            scanner = null;
            return false;
        }

        // The scanner calls these public methods over IPC, on a thread of the channel; they hand
        // the work to the window's thread.
        public void scanner_ScanComplete(object sender, EventArgs args)
        {
            BeginInvoke(new MethodInvoker(OnScanComplete));
        }

        public void scanner_SignalObtained(object sender, NorveRa.SignalStatistics stats)
        {
            currentStats = stats;
        }

        public void scanner_Feedback(object sender, NormelorProgressChangedEventArgs args)
        {
            BeginInvoke(new MethodInvoker(delegate { expressScanProgress.Text = args.Message; }));
        }

        public void scanner_NetworkFound(object sender, Network network)
        {
            BeginInvoke(feedback, network);
        }

        /// <summary>
        /// Stops the scan, keeping the networks found so far.
        /// </summary>
        private void CancelScan()
        {
            scanFrequencies.Clear();
            if (scanner != null)
            {
                scanner.Dispose();
                scanner = null;
                ScanNextFrequency();
            }
        }

        SignalStatistics currentStats;
        private void scanner_NetworkFound(Network network)
        {
            AddNetwork(network);
        }

        /// <summary>
        /// The Networks property exposes this list directly, so callers can modify it.
        /// </summary>
        readonly List<Network> networks = new List<Network>();
        public List<Network> Networks { get { return networks; } }

        /// <summary>
        /// Lists the network's visible services under its frequency.
        /// </summary>
        private void AddNetwork(Network network)
        {
            networks.Add(network);
            ListViewGroup group = GetGroup(network.TuningInfo.Frequency);
            group.Header += ": " + network.Name + (currentStats == null ? "" : string.Format(" (signal {0}%)", currentStats.Strength));
            foreach (Service service in network.Services)
                if (service.Attributes == ServiceAttributes.IsVisible)
                    lstScanFeedback.Items.Add(new ListViewItem(service.DisplayName, group));
        }

        private ListViewGroup GetGroup(int frequency)
        {
            foreach (ListViewGroup group in lstScanFeedback.Groups)
                if ((int)group.Tag == frequency)
                    return group;
            ListViewGroup created = new ListViewGroup(string.Format("{0} MHz", frequency / 1000.0));
            created.Tag = frequency;
            lstScanFeedback.Groups.Add(created);
            return created;
        }

		#endregion

		#region Data source page

        /// <summary>
        /// The marker is held as a boxed object.
        /// </summary>
        object skipMarker = 21;
        /// <summary>
        /// True when the user chose to set up guide data later.
        /// </summary>
        bool dataSetupSkipped;
        
        /// <summary>
        /// One button per source of the region, then the custom source and skipping.
        /// </summary>
        private void dataSourcePage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
            panGathererChoices.Controls.Clear();
            List<Control> choices = new List<Control>();
            if (region != null && region.GathererSettings != null)
                foreach (RegionSettingsUtil.GathererSettings settings in region.GathererSettings)
                    choices.Add(CreateGathererChoiceButton(settings));
            choices.Add(cmdChooseGatherer);
            RegionSettingsUtil.GathererSettings skip = new RegionSettingsUtil.GathererSettings();
            skip.Name = "Skip";
            skip.Description = "Set up guide data later";
            Control skipButton = CreateGathererChoiceButton(skip);
            skipButton.Tag = skipMarker;
            choices.Add(skipButton);
            for (int i = 0; i < choices.Count; i++)
            {
                choices[i].SetBounds(0, i * 54, panGathererChoices.Width, 48);
                panGathererChoices.Controls.Add(choices[i]);
            }
        }

        /// <summary>
        /// A button's Tag is its GathererSettings, the skip marker, or null for a custom source.
        /// </summary>
        private void cmdGathererChoice_Click(object sender, EventArgs e)
        {
            object choice = ((Control)sender).Tag;
            if (choice == skipMarker)
            {
                SkipDataSetup();
                return;
            }
            dataSetupSkipped = false;
            gathererSettings = (RegionSettingsUtil.GathererSettings)choice;
            txtCustomUrl.Text = gathererSettings == null ? "" : gathererSettings.Source;
            wizard.NavigateNext();
        }

        private void SkipDataSetup()
        {
            dataSetupSkipped = true;
            gathererSettings = null;
            gatherer = null;
            wizard.NavigateNext();
        }

        RegionSettingsUtil.GathererSettings gathererSettings;
        private Control CreateGathererChoiceButton(RegionSettingsUtil.GathererSettings gatherer)
        {
            ButtonX button = new ButtonX();
            button.Text = gatherer.Name + Environment.NewLine + gatherer.Description;
            button.Tag = gatherer;
            button.Click += new EventHandler(cmdGathererChoice_Click);
            StyleWizardButton(button);
            return button;
        }

        private void txtCustomUrl_TextChanged(object sender, EventArgs e)
        {
            customSourcePage.NextButtonEnabled = txtCustomUrl.Text.Length > 0 ? eWizardButtonState.Auto : eWizardButtonState.False;
        }
		#endregion

        #region Auto data setup

        IDataGatherer gatherer;
        /// <summary>
        /// Channel lists use MelvaTec.Data.Channel.
        /// </summary>
        List<MelvaTec.Data.Channel> channels;
        /// <summary>
        /// Makes the chosen gatherer (a custom source is XMLTV) and has it find its channels.
        /// </summary>
        private void autoDataSetupPage_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
        {
            if (e.OldPage == channelMappingsPage || e.OldPage == recorderPage)
                return;
            channels = null;
            txtGathererErrorDetails.Visible = false;
            autoDataSetupPage.NextButtonEnabled = eWizardButtonState.False;
            SetProgress(autoDownloadProgress, 0, "Finding the guide's channels...");
            Type type = gathererSettings == null ? typeof(XmlTvGatherer) : Type.GetType(gathererSettings.GathererType);
            gatherer = (IDataGatherer)Activator.CreateInstance(type);
            XmlTvGatherer xmlTvGatherer = gatherer as XmlTvGatherer;
            if (xmlTvGatherer != null)
            {
                xmlTvGatherer.Source = txtCustomUrl.Text;
                xmlTvGatherer.Username = txtUsername.Text;
                xmlTvGatherer.Password = txtPassword.Text;
            }
            try
            {
                gatherer.GetChannelsAsync(networks, GetChannels_Completed, GetChannels_Progress);
            }
            catch (Exception ex)
            {
                DataDownloadFailed(ex, gatherer);
            }
        }
        private void DataDownloadFailed(Exception ex, IDataGatherer gatherer)
        {
            Log.WriteError(ex, "Finding the channels of {0}", gatherer.Name);
            SetProgress(autoDownloadProgress, 0, "The guide's channels could not be found");
            txtGathererErrorDetails.Text = ex.Message;
            txtGathererErrorDetails.Visible = true;
        }

        private void GetChannels_Completed(object sender, AsyncCompletedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new AsyncCompletedEventHandler(GetChannels_Completed), sender, args);
                return;
            }
            if (args.Error != null)
            {
                DataDownloadFailed(args.Error, gatherer);
                return;
            }
            channels = gatherer.Channels.ConvertAll(delegate(Channel channel) { return new Channel(channel.Name, channel.Title); });
            SetProgress(autoDownloadProgress, 1, string.Format("{0} channels found", channels.Count));
            autoDataSetupPage.NextButtonEnabled = eWizardButtonState.Auto;
        }

        public void GetChannels_Progress(object sender, MelvaTec.Utilities.NormelorProgressChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NormelorProgressChangedEventHandler(GetChannels_Progress), sender, args);
                return;
            }
            SetProgress(autoDownloadProgress, args.ProgressPercentage / 100.0, args.Message);
        }

        /// <summary>
        /// Maps each guide channel by default: the region's channel settings that list its id
        /// give its title and channel numbers, and the broadcast services with that name or
        /// number become its services, the first its default.
        /// </summary>
        private void autoDataSetupPage_NextButtonClick(object sender, CancelEventArgs e)
        {
            foreach (Channel channel in channels)
            {
                ChannelSettings settings = null;
                if (region != null && region.ChannelSettings != null)
                    settings = Array.Find(region.ChannelSettings, delegate(ChannelSettings s) { return s.IDs != null && Array.IndexOf(s.IDs, channel.Name) >= 0; });
                if (settings != null)
                    channel.Title = settings.Title;
                channel.Services.Clear();
                foreach (Network network in networks)
                    foreach (Service service in network.Services)
                        if (service.Attributes == ServiceAttributes.IsVisible && (service.Name == channel.Title
                            || (settings != null && settings.ChannelNumbers != null && Array.IndexOf(settings.ChannelNumbers, service.ChannelNumber) >= 0)))
                            channel.Services.Add(service);
                channel.DefaultService = channel.Services.Count > 0 ? channel.Services[0] : null;
            }
            if (channelsConfiguration != null)
            {
                channelsConfiguration.Dispose();
                channelsConfiguration = null;
            }
        }

        #endregion

        #region Channel mappings page

        private void channelMappingsPage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
            if (channelsConfiguration != null)
                return;
            channelsConfiguration = new MelvaTec.Modules.Configuration.ChannelsConfiguration(channels, networks);
            channelsConfiguration.Dock = DockStyle.Fill;
            channelMappingsPage.Controls.Add(channelsConfiguration);
        }
        private MelvaTec.Modules.Configuration.ChannelsConfiguration channelsConfiguration;

        #endregion

        #region Recorder propmts

        private RecordingConfiguration recorderConfiguration;

        private void recorderPage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
            if (recorderConfiguration != null)
                return;
            recorderConfiguration = new RecordingConfiguration(new Recording());
            recorderConfiguration.Dock = DockStyle.Fill;
            recorderPage.Controls.Add(recorderConfiguration);
        }
        #endregion

        #region Helper methods

        /// <param name="value">How far, from 0 to 1</param>
        private void SetProgress(ProgressBarX progressBar, double value, string description)
        {
            progressBar.Value = (int)(value * progressBar.Maximum);
            progressBar.Text = description;
        }

		#endregion

        /// <summary>
        /// This flag is read when the form closes.
        /// </summary>
        protected bool scrapeDataOnExit;

        protected override void OnClosing(CancelEventArgs e)
        {
            CancelScan();
            base.OnClosing(e);
            if (scrapeDataOnExit)
                DataInputModule.Current.ScrapeDataUserInitiated();
        }

        /// <summary>
        /// Keeps the location, the networks found, the recorder defaults and, with guide data
        /// set up, the mapped channels and the gatherer, whose first gathering starts as the
        /// wizard closes.
        /// </summary>
        private void wizard_FinishButtonClick(object sender, CancelEventArgs e)
        {
            UserSettings settings = UserSettings.Current;
            settings.Country = (string)cboCountries.SelectedItem;
            settings.Region = (string)cboRegion.SelectedItem;
            settings.Networks.Clear();
            settings.Networks.AddRange(networks);
            settings.SaveNetworks();
            if (recorderConfiguration != null)
                recorderConfiguration.Save();
            if (gatherer != null)
            {
                if (channelsConfiguration != null)
                    channelsConfiguration.Save();
                settings.Channels = channels;
                DataInputModule.Current.AddGatherer(gatherer);
                scrapeDataOnExit = true;
            }
        }

        public void AttachImage(Channel channel)
        {
        }

        private System.ComponentModel.IContainer components;
        protected Wizard wizard;
        protected WizardPage introductionPage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        protected WizardPage locationPage;
        private System.Windows.Forms.Label lblRegion;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cboRegion;
        private System.Windows.Forms.Label lblCountries;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cboCountries;
        protected WizardPage scanTypePage;
        private System.Windows.Forms.Label lblManualScan;
        private System.Windows.Forms.Label lblFullScan;
        private System.Windows.Forms.Label lblExpressScan;
        private System.Windows.Forms.Label lblCard;
        private CheckBoxX radManualScan;
        private CheckBoxX radFullScan;
        private CheckBoxX radExpressScan;
        private ComboBoxEx lstCards;
        protected WizardPage scanPage;
        private ButtonX cmdCancelScan;
        private System.Windows.Forms.Label lblProgress;
        private ProgressBarX expressScanProgress;
        protected WizardPage autoDataSetupPage;
        private System.Windows.Forms.Label lblSpecialiseChannelMappings;
        private CheckBoxX radSpecialiseChannelMappings;
        private System.Windows.Forms.Label lblDefaultMappings;
        private CheckBoxX radUseDefaultMappings;
        private ProgressBarX autoDownloadProgress;
        private System.Windows.Forms.Label lblAutoGuideProgress;
        private TextBoxX txtGathererErrorDetails;
        protected WizardPage channelMappingsPage;
        protected WizardPage recorderPage;
        protected WizardPage finishPage;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        protected WizardPage dataSourcePage;
        private ButtonX cmdChooseGatherer;
        private PanelEx panGathererChoices;
        protected System.Windows.Forms.Label lblSkipScanning;
        protected DevComponents.DotNetBar.Controls.CheckBoxX radSkipScanning;
        private System.Windows.Forms.Label lblScanFrequency;
        private TextBoxX txtScanFrequency;
        private System.Windows.Forms.NumericUpDown updBandwidth;
        private System.Windows.Forms.Label lblBandwidth;
        private ListViewEx lstScanFeedback;
        private System.Windows.Forms.ColumnHeader colName;
        protected WizardPage customSourcePage;
        private LabelX lblCustomPathHelp;
        private System.Windows.Forms.Label lblCustomUrl;
        private TextBoxX txtCustomUrl;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDownloadUpdates;
        private PanelEx panLoading;
        private System.Windows.Forms.PictureBox pictureBox1;
        private PanelEx panLoadingRegion;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Label lblLoadingRegion;
        private GroupPanel grpAuthentication;
        private TextBoxX txtPassword;
        private System.Windows.Forms.Label lblUsername;
        private TextBoxX txtUsername;
        private System.Windows.Forms.Label lblPassword;

        #region Card setup

        private TVCardConfiguration cardConfiguration;
        protected WizardPage captureCardPage;

        private void captureCardPage_AfterPageHidden(object sender, WizardPageChangeEventArgs e)
        {
            cardConfiguration.Save();
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because every control field below is created there.
        /// </summary>
        public SetupUserWizard()
        {
            InitializeComponent();
            pageOrder = wizard.WizardPages;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            StyleWizardButton(cmdChooseGatherer);
        }

        protected override void OnClosed(EventArgs e)
        {
            reporter.Dispose();
            base.OnClosed(e);
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.reporter = new MelvaTec.WebServices.ErrorReporter();
            this.wizard = new DevComponents.DotNetBar.Wizard();
            this.introductionPage = new DevComponents.DotNetBar.WizardPage();
            this.locationPage = new DevComponents.DotNetBar.WizardPage();
            this.captureCardPage = new DevComponents.DotNetBar.WizardPage();
            this.scanTypePage = new DevComponents.DotNetBar.WizardPage();
            this.scanPage = new DevComponents.DotNetBar.WizardPage();
            this.dataSourcePage = new DevComponents.DotNetBar.WizardPage();
            this.customSourcePage = new DevComponents.DotNetBar.WizardPage();
            this.autoDataSetupPage = new DevComponents.DotNetBar.WizardPage();
            this.channelMappingsPage = new DevComponents.DotNetBar.WizardPage();
            this.recorderPage = new DevComponents.DotNetBar.WizardPage();
            this.finishPage = new DevComponents.DotNetBar.WizardPage();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblCountries = new System.Windows.Forms.Label();
            this.cboCountries = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblRegion = new System.Windows.Forms.Label();
            this.cboRegion = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.panLoading = new DevComponents.DotNetBar.PanelEx();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblLoading = new System.Windows.Forms.Label();
            this.panLoadingRegion = new DevComponents.DotNetBar.PanelEx();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblLoadingRegion = new System.Windows.Forms.Label();
            this.cardConfiguration = new CalneRixUI.TVCardConfiguration();
            this.lblCard = new System.Windows.Forms.Label();
            this.lstCards = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.radExpressScan = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblExpressScan = new System.Windows.Forms.Label();
            this.radFullScan = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblFullScan = new System.Windows.Forms.Label();
            this.radManualScan = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblManualScan = new System.Windows.Forms.Label();
            this.lblScanFrequency = new System.Windows.Forms.Label();
            this.txtScanFrequency = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblBandwidth = new System.Windows.Forms.Label();
            this.updBandwidth = new System.Windows.Forms.NumericUpDown();
            this.radSkipScanning = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblSkipScanning = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.expressScanProgress = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.cmdCancelScan = new DevComponents.DotNetBar.ButtonX();
            this.lstScanFeedback = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.panGathererChoices = new DevComponents.DotNetBar.PanelEx();
            this.cmdChooseGatherer = new DevComponents.DotNetBar.ButtonX();
            this.lblCustomPathHelp = new DevComponents.DotNetBar.LabelX();
            this.lblCustomUrl = new System.Windows.Forms.Label();
            this.txtCustomUrl = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.chkDownloadUpdates = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.grpAuthentication = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblAutoGuideProgress = new System.Windows.Forms.Label();
            this.autoDownloadProgress = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.txtGathererErrorDetails = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.radUseDefaultMappings = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblDefaultMappings = new System.Windows.Forms.Label();
            this.radSpecialiseChannelMappings = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblSpecialiseChannelMappings = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.wizard.SuspendLayout();
            this.SuspendLayout();
            // 
            // reporter
            // 
            this.reporter.GetRegionsCompleted += new MelvaTec.WebServices.GetRegionsCompletedEventHandler(this.reporter_GetRegionsCompleted);
            this.reporter.GetRegionCompleted += new MelvaTec.WebServices.GetRegionCompletedEventHandler(this.reporter_GetRegionCompleted);
            // 
            // wizard
            // 
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.Name = "wizard";
            this.wizard.WizardPages.AddRange(new DevComponents.DotNetBar.WizardPage[] {
                        this.introductionPage,
                        this.locationPage,
                        this.captureCardPage,
                        this.scanTypePage,
                        this.scanPage,
                        this.dataSourcePage,
                        this.customSourcePage,
                        this.autoDataSetupPage,
                        this.channelMappingsPage,
                        this.recorderPage,
                        this.finishPage});
            this.wizard.WizardPageChanging += new DevComponents.DotNetBar.WizardCancelPageChangeEventHandler(this.wizard_WizardPageChanging);
            this.wizard.FinishButtonClick += new System.ComponentModel.CancelEventHandler(this.wizard_FinishButtonClick);
            // 
            // introductionPage
            // 
            this.introductionPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.label1,
                        this.label2,
                        this.label3});
            this.introductionPage.Name = "introductionPage";
            this.introductionPage.PageDescription = "This wizard sets up MelvaTec for you.";
            this.introductionPage.PageTitle = "Welcome";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(570, 36);
            this.label1.Text = "It finds your region, your tuner cards and the channels you receive, and where the TV guide comes from.";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(570, 36);
            this.label2.Text = "The recording service must be running, so that your tuner cards can be used.";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 102);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(570, 20);
            this.label3.Text = "Click Next to begin.";
            // 
            // locationPage
            // 
            this.locationPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lblCountries,
                        this.cboCountries,
                        this.lblRegion,
                        this.cboRegion,
                        this.panLoading,
                        this.panLoadingRegion});
            this.locationPage.BeforePageDisplayed += new DevComponents.DotNetBar.WizardCancelPageChangeEventHandler(this.locationPage_BeforePageDisplayed);
            this.locationPage.NextButtonClick += new System.ComponentModel.CancelEventHandler(this.locationPage_NextButtonClick);
            this.locationPage.Name = "locationPage";
            this.locationPage.PageDescription = "Where you are tells the wizard which channels to look for.";
            this.locationPage.PageTitle = "Location";
            // 
            // lblCountries
            // 
            this.lblCountries.Location = new System.Drawing.Point(12, 14);
            this.lblCountries.Name = "lblCountries";
            this.lblCountries.Size = new System.Drawing.Size(90, 20);
            this.lblCountries.Text = "Country:";
            // 
            // cboCountries
            // 
            this.cboCountries.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCountries.SelectedIndexChanged += new System.EventHandler(this.cboCountries_SelectedIndexChanged);
            this.cboCountries.Location = new System.Drawing.Point(110, 10);
            this.cboCountries.Name = "cboCountries";
            this.cboCountries.Size = new System.Drawing.Size(250, 21);
            // 
            // lblRegion
            // 
            this.lblRegion.Location = new System.Drawing.Point(12, 48);
            this.lblRegion.Name = "lblRegion";
            this.lblRegion.Size = new System.Drawing.Size(90, 20);
            this.lblRegion.Text = "Region:";
            // 
            // cboRegion
            // 
            this.cboRegion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRegion.Location = new System.Drawing.Point(110, 44);
            this.cboRegion.Name = "cboRegion";
            this.cboRegion.Size = new System.Drawing.Size(250, 21);
            // 
            // panLoading
            // 
            this.panLoading.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.pictureBox1,
                        this.lblLoading});
            this.panLoading.Location = new System.Drawing.Point(12, 90);
            this.panLoading.Name = "panLoading";
            this.panLoading.Size = new System.Drawing.Size(570, 40);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = System.Drawing.SystemIcons.Information.ToBitmap();
            this.pictureBox1.Location = new System.Drawing.Point(0, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            // 
            // lblLoading
            // 
            this.lblLoading.Location = new System.Drawing.Point(40, 10);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(520, 20);
            this.lblLoading.Text = "Loading the list of regions...";
            // 
            // panLoadingRegion
            // 
            this.panLoadingRegion.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.pictureBox2,
                        this.lblLoadingRegion});
            this.panLoadingRegion.Visible = false;
            this.panLoadingRegion.Location = new System.Drawing.Point(12, 140);
            this.panLoadingRegion.Name = "panLoadingRegion";
            this.panLoadingRegion.Size = new System.Drawing.Size(570, 40);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = System.Drawing.SystemIcons.Information.ToBitmap();
            this.pictureBox2.Location = new System.Drawing.Point(0, 4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            // 
            // lblLoadingRegion
            // 
            this.lblLoadingRegion.Location = new System.Drawing.Point(40, 10);
            this.lblLoadingRegion.Name = "lblLoadingRegion";
            this.lblLoadingRegion.Size = new System.Drawing.Size(520, 20);
            this.lblLoadingRegion.Text = "Loading the region's settings...";
            // 
            // captureCardPage
            // 
            this.captureCardPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.cardConfiguration});
            this.captureCardPage.AfterPageHidden += new DevComponents.DotNetBar.WizardPageChangeEventHandler(this.captureCardPage_AfterPageHidden);
            this.captureCardPage.Name = "captureCardPage";
            this.captureCardPage.PageDescription = "Choose the tuner cards to use, and their order.";
            this.captureCardPage.PageTitle = "Tuner cards";
            // 
            // cardConfiguration
            // 
            this.cardConfiguration.Location = new System.Drawing.Point(12, 10);
            this.cardConfiguration.Name = "cardConfiguration";
            this.cardConfiguration.Size = new System.Drawing.Size(450, 205);
            // 
            // scanTypePage
            // 
            this.scanTypePage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lblCard,
                        this.lstCards,
                        this.radExpressScan,
                        this.lblExpressScan,
                        this.radFullScan,
                        this.lblFullScan,
                        this.radManualScan,
                        this.lblManualScan,
                        this.lblScanFrequency,
                        this.txtScanFrequency,
                        this.lblBandwidth,
                        this.updBandwidth,
                        this.radSkipScanning,
                        this.lblSkipScanning});
            this.scanTypePage.BeforePageDisplayed += new DevComponents.DotNetBar.WizardCancelPageChangeEventHandler(this.scanTypePage_BeforePageDisplayed);
            this.scanTypePage.Name = "scanTypePage";
            this.scanTypePage.PageDescription = "How should the wizard look for the channels you receive?";
            this.scanTypePage.PageTitle = "Channel scan";
            // 
            // lblCard
            // 
            this.lblCard.Location = new System.Drawing.Point(12, 12);
            this.lblCard.Name = "lblCard";
            this.lblCard.Size = new System.Drawing.Size(90, 20);
            this.lblCard.Text = "Scan with:";
            // 
            // lstCards
            // 
            this.lstCards.DisplayMember = "Name";
            this.lstCards.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstCards.Location = new System.Drawing.Point(110, 8);
            this.lstCards.Name = "lstCards";
            this.lstCards.Size = new System.Drawing.Size(300, 21);
            // 
            // radExpressScan
            // 
            this.radExpressScan.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radExpressScan.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radExpressScan.Checked = true;
            this.radExpressScan.Location = new System.Drawing.Point(12, 40);
            this.radExpressScan.Name = "radExpressScan";
            this.radExpressScan.Size = new System.Drawing.Size(300, 20);
            this.radExpressScan.Text = "Express scan";
            // 
            // lblExpressScan
            // 
            this.lblExpressScan.Location = new System.Drawing.Point(32, 60);
            this.lblExpressScan.Name = "lblExpressScan";
            this.lblExpressScan.Size = new System.Drawing.Size(550, 18);
            this.lblExpressScan.Text = "Scans the frequencies of your region's transmitters.";
            // 
            // radFullScan
            // 
            this.radFullScan.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radFullScan.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radFullScan.Enabled = false;
            this.radFullScan.Location = new System.Drawing.Point(12, 82);
            this.radFullScan.Name = "radFullScan";
            this.radFullScan.Size = new System.Drawing.Size(300, 20);
            this.radFullScan.Text = "Full scan";
            // 
            // lblFullScan
            // 
            this.lblFullScan.Location = new System.Drawing.Point(32, 102);
            this.lblFullScan.Name = "lblFullScan";
            this.lblFullScan.Size = new System.Drawing.Size(550, 18);
            this.lblFullScan.Text = "Not available: there is no table of every channel frequency.";
            // 
            // radManualScan
            // 
            this.radManualScan.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radManualScan.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radManualScan.Location = new System.Drawing.Point(12, 124);
            this.radManualScan.Name = "radManualScan";
            this.radManualScan.Size = new System.Drawing.Size(300, 20);
            this.radManualScan.Text = "Manual scan";
            // 
            // lblManualScan
            // 
            this.lblManualScan.Location = new System.Drawing.Point(32, 144);
            this.lblManualScan.Name = "lblManualScan";
            this.lblManualScan.Size = new System.Drawing.Size(550, 18);
            this.lblManualScan.Text = "Scans one frequency that you know.";
            // 
            // lblScanFrequency
            // 
            this.lblScanFrequency.Location = new System.Drawing.Point(32, 168);
            this.lblScanFrequency.Name = "lblScanFrequency";
            this.lblScanFrequency.Size = new System.Drawing.Size(110, 20);
            this.lblScanFrequency.Text = "Frequency (kHz):";
            // 
            // txtScanFrequency
            // 
            this.txtScanFrequency.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtScanFrequency_KeyPress);
            this.txtScanFrequency.Location = new System.Drawing.Point(145, 165);
            this.txtScanFrequency.Name = "txtScanFrequency";
            this.txtScanFrequency.Size = new System.Drawing.Size(100, 20);
            // 
            // lblBandwidth
            // 
            this.lblBandwidth.Location = new System.Drawing.Point(265, 168);
            this.lblBandwidth.Name = "lblBandwidth";
            this.lblBandwidth.Size = new System.Drawing.Size(115, 20);
            this.lblBandwidth.Text = "Bandwidth (MHz):";
            // 
            // updBandwidth
            // 
            this.updBandwidth.Maximum = new decimal(new int[] {
                        8,
                        0,
                        0,
                        0});
            this.updBandwidth.Minimum = new decimal(new int[] {
                        6,
                        0,
                        0,
                        0});
            this.updBandwidth.Value = new decimal(new int[] {
                        8,
                        0,
                        0,
                        0});
            this.updBandwidth.Location = new System.Drawing.Point(385, 165);
            this.updBandwidth.Name = "updBandwidth";
            this.updBandwidth.Size = new System.Drawing.Size(50, 20);
            // 
            // radSkipScanning
            // 
            this.radSkipScanning.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radSkipScanning.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radSkipScanning.Location = new System.Drawing.Point(12, 196);
            this.radSkipScanning.Name = "radSkipScanning";
            this.radSkipScanning.Size = new System.Drawing.Size(300, 20);
            this.radSkipScanning.Text = "Skip scanning";
            // 
            // lblSkipScanning
            // 
            this.lblSkipScanning.Location = new System.Drawing.Point(32, 216);
            this.lblSkipScanning.Name = "lblSkipScanning";
            this.lblSkipScanning.Size = new System.Drawing.Size(550, 18);
            this.lblSkipScanning.Text = "Keeps the channels found before.";
            // 
            // scanPage
            // 
            this.scanPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lblProgress,
                        this.expressScanProgress,
                        this.cmdCancelScan,
                        this.lstScanFeedback});
            this.scanPage.AfterPageDisplayed += new DevComponents.DotNetBar.WizardPageChangeEventHandler(this.scanPage_AfterPageDisplayed);
            this.scanPage.Name = "scanPage";
            this.scanPage.PageDescription = "The wizard is looking for the channels you receive.";
            this.scanPage.PageTitle = "Scanning";
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(12, 8);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(300, 18);
            this.lblProgress.Text = "Progress:";
            // 
            // expressScanProgress
            // 
            this.expressScanProgress.TextVisible = true;
            this.expressScanProgress.Location = new System.Drawing.Point(12, 28);
            this.expressScanProgress.Name = "expressScanProgress";
            this.expressScanProgress.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCancelScan
            // 
            this.cmdCancelScan.Click += new System.EventHandler(this.cmdCancelScan_Click);
            this.cmdCancelScan.Location = new System.Drawing.Point(502, 28);
            this.cmdCancelScan.Name = "cmdCancelScan";
            this.cmdCancelScan.Size = new System.Drawing.Size(80, 23);
            this.cmdCancelScan.Text = "Stop";
            // 
            // lstScanFeedback
            // 
            this.lstScanFeedback.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                        this.colName});
            this.lstScanFeedback.View = System.Windows.Forms.View.Details;
            this.lstScanFeedback.Location = new System.Drawing.Point(12, 60);
            this.lstScanFeedback.Name = "lstScanFeedback";
            this.lstScanFeedback.Size = new System.Drawing.Size(570, 240);
            // 
            // colName
            // 
            this.colName.Text = "Channels found";
            this.colName.Width = 540;
            // 
            // dataSourcePage
            // 
            this.dataSourcePage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.panGathererChoices});
            this.dataSourcePage.BeforePageDisplayed += new DevComponents.DotNetBar.WizardCancelPageChangeEventHandler(this.dataSourcePage_BeforePageDisplayed);
            this.dataSourcePage.NextButtonEnabled = DevComponents.DotNetBar.eWizardButtonState.False;
            this.dataSourcePage.Name = "dataSourcePage";
            this.dataSourcePage.PageDescription = "Where should the TV guide come from?";
            this.dataSourcePage.PageTitle = "Guide data";
            // 
            // panGathererChoices
            // 
            this.panGathererChoices.AutoScroll = true;
            this.panGathererChoices.Location = new System.Drawing.Point(12, 10);
            this.panGathererChoices.Name = "panGathererChoices";
            this.panGathererChoices.Size = new System.Drawing.Size(570, 290);
            // 
            // cmdChooseGatherer
            // 
            this.cmdChooseGatherer.Click += new System.EventHandler(this.cmdGathererChoice_Click);
            this.cmdChooseGatherer.Location = new System.Drawing.Point(0, 0);
            this.cmdChooseGatherer.Name = "cmdChooseGatherer";
            this.cmdChooseGatherer.Size = new System.Drawing.Size(570, 48);
            this.cmdChooseGatherer.Text = "Another XMLTV source" + System.Environment.NewLine + "A guide file or URL of your own";
            // 
            // customSourcePage
            // 
            this.customSourcePage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lblCustomPathHelp,
                        this.lblCustomUrl,
                        this.txtCustomUrl,
                        this.chkDownloadUpdates,
                        this.grpAuthentication});
            this.customSourcePage.NextButtonEnabled = DevComponents.DotNetBar.eWizardButtonState.False;
            this.customSourcePage.Name = "customSourcePage";
            this.customSourcePage.PageDescription = "Where is your XMLTV guide?";
            this.customSourcePage.PageTitle = "Guide source";
            // 
            // lblCustomPathHelp
            // 
            this.lblCustomPathHelp.Location = new System.Drawing.Point(12, 8);
            this.lblCustomPathHelp.Name = "lblCustomPathHelp";
            this.lblCustomPathHelp.Size = new System.Drawing.Size(570, 36);
            this.lblCustomPathHelp.Text = "Enter the URL or the path of an XMLTV guide file (.xml, .gz or .zip).";
            // 
            // lblCustomUrl
            // 
            this.lblCustomUrl.Location = new System.Drawing.Point(12, 54);
            this.lblCustomUrl.Name = "lblCustomUrl";
            this.lblCustomUrl.Size = new System.Drawing.Size(95, 20);
            this.lblCustomUrl.Text = "URL or file:";
            // 
            // txtCustomUrl
            // 
            this.txtCustomUrl.TextChanged += new System.EventHandler(this.txtCustomUrl_TextChanged);
            this.txtCustomUrl.Location = new System.Drawing.Point(110, 51);
            this.txtCustomUrl.Name = "txtCustomUrl";
            this.txtCustomUrl.Size = new System.Drawing.Size(470, 20);
            // 
            // chkDownloadUpdates
            // 
            this.chkDownloadUpdates.Checked = true;
            this.chkDownloadUpdates.Location = new System.Drawing.Point(110, 80);
            this.chkDownloadUpdates.Name = "chkDownloadUpdates";
            this.chkDownloadUpdates.Size = new System.Drawing.Size(400, 20);
            this.chkDownloadUpdates.Text = "Download updates automatically";
            // 
            // grpAuthentication
            // 
            this.grpAuthentication.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lblUsername,
                        this.txtUsername,
                        this.lblPassword,
                        this.txtPassword});
            this.grpAuthentication.Location = new System.Drawing.Point(12, 112);
            this.grpAuthentication.Name = "grpAuthentication";
            this.grpAuthentication.Size = new System.Drawing.Size(400, 100);
            this.grpAuthentication.Text = "Login, if the source asks for one";
            // 
            // lblUsername
            // 
            this.lblUsername.Location = new System.Drawing.Point(10, 32);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(85, 20);
            this.lblUsername.Text = "User name:";
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(100, 29);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(200, 20);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(10, 62);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(85, 20);
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Location = new System.Drawing.Point(100, 59);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(200, 20);
            // 
            // autoDataSetupPage
            // 
            this.autoDataSetupPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lblAutoGuideProgress,
                        this.autoDownloadProgress,
                        this.txtGathererErrorDetails,
                        this.radUseDefaultMappings,
                        this.lblDefaultMappings,
                        this.radSpecialiseChannelMappings,
                        this.lblSpecialiseChannelMappings});
            this.autoDataSetupPage.AfterPageDisplayed += new DevComponents.DotNetBar.WizardPageChangeEventHandler(this.autoDataSetupPage_AfterPageDisplayed);
            this.autoDataSetupPage.NextButtonClick += new System.ComponentModel.CancelEventHandler(this.autoDataSetupPage_NextButtonClick);
            this.autoDataSetupPage.Name = "autoDataSetupPage";
            this.autoDataSetupPage.PageDescription = "The wizard is finding the guide's channels.";
            this.autoDataSetupPage.PageTitle = "Guide channels";
            // 
            // lblAutoGuideProgress
            // 
            this.lblAutoGuideProgress.Location = new System.Drawing.Point(12, 8);
            this.lblAutoGuideProgress.Name = "lblAutoGuideProgress";
            this.lblAutoGuideProgress.Size = new System.Drawing.Size(300, 18);
            this.lblAutoGuideProgress.Text = "Progress:";
            // 
            // autoDownloadProgress
            // 
            this.autoDownloadProgress.TextVisible = true;
            this.autoDownloadProgress.Location = new System.Drawing.Point(12, 28);
            this.autoDownloadProgress.Name = "autoDownloadProgress";
            this.autoDownloadProgress.Size = new System.Drawing.Size(570, 23);
            // 
            // txtGathererErrorDetails
            // 
            this.txtGathererErrorDetails.Multiline = true;
            this.txtGathererErrorDetails.ReadOnly = true;
            this.txtGathererErrorDetails.Visible = false;
            this.txtGathererErrorDetails.Location = new System.Drawing.Point(12, 58);
            this.txtGathererErrorDetails.Name = "txtGathererErrorDetails";
            this.txtGathererErrorDetails.Size = new System.Drawing.Size(570, 60);
            // 
            // radUseDefaultMappings
            // 
            this.radUseDefaultMappings.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radUseDefaultMappings.Checked = true;
            this.radUseDefaultMappings.Location = new System.Drawing.Point(12, 130);
            this.radUseDefaultMappings.Name = "radUseDefaultMappings";
            this.radUseDefaultMappings.Size = new System.Drawing.Size(400, 20);
            this.radUseDefaultMappings.Text = "Use the default channel mappings";
            // 
            // lblDefaultMappings
            // 
            this.lblDefaultMappings.Location = new System.Drawing.Point(32, 150);
            this.lblDefaultMappings.Name = "lblDefaultMappings";
            this.lblDefaultMappings.Size = new System.Drawing.Size(550, 18);
            this.lblDefaultMappings.Text = "Each guide channel gets the broadcast channels of its name or number.";
            // 
            // radSpecialiseChannelMappings
            // 
            this.radSpecialiseChannelMappings.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radSpecialiseChannelMappings.Location = new System.Drawing.Point(12, 176);
            this.radSpecialiseChannelMappings.Name = "radSpecialiseChannelMappings";
            this.radSpecialiseChannelMappings.Size = new System.Drawing.Size(400, 20);
            this.radSpecialiseChannelMappings.Text = "Choose the mappings myself";
            // 
            // lblSpecialiseChannelMappings
            // 
            this.lblSpecialiseChannelMappings.Location = new System.Drawing.Point(32, 196);
            this.lblSpecialiseChannelMappings.Name = "lblSpecialiseChannelMappings";
            this.lblSpecialiseChannelMappings.Size = new System.Drawing.Size(550, 18);
            this.lblSpecialiseChannelMappings.Text = "The next page lets you pick the broadcast channels of each guide channel.";
            // 
            // channelMappingsPage
            // 
            this.channelMappingsPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        });
            this.channelMappingsPage.BeforePageDisplayed += new DevComponents.DotNetBar.WizardCancelPageChangeEventHandler(this.channelMappingsPage_BeforePageDisplayed);
            this.channelMappingsPage.Name = "channelMappingsPage";
            this.channelMappingsPage.PageDescription = "Choose the broadcast channels that each guide channel is shown on.";
            this.channelMappingsPage.PageTitle = "Channel mappings";
            // 
            // recorderPage
            // 
            this.recorderPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        });
            this.recorderPage.BeforePageDisplayed += new DevComponents.DotNetBar.WizardCancelPageChangeEventHandler(this.recorderPage_BeforePageDisplayed);
            this.recorderPage.Name = "recorderPage";
            this.recorderPage.PageDescription = "How should your recordings be made?";
            this.recorderPage.PageTitle = "Recordings";
            // 
            // finishPage
            // 
            this.finishPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.label7,
                        this.label8,
                        this.label9});
            this.finishPage.Name = "finishPage";
            this.finishPage.PageDescription = "MelvaTec is set up.";
            this.finishPage.PageTitle = "Finished";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(12, 10);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(570, 36);
            this.label7.Text = "Click Finish to keep your settings.";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(12, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(570, 36);
            this.label8.Text = "The guide data is then gathered for the first time; the guide shows it when it is done.";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(12, 102);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(570, 36);
            this.label9.Text = "You can run this wizard again from File > Setup User.";
            // 
            // SetupUserWizard
            // 
            this.ClientSize = new System.Drawing.Size(620, 440);
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupUserWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setup User";
            this.wizard.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

    }
}
