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
		}
		#endregion

		#region Locate Page
        private Dictionary<string, List<string>> regions;
        private WebServices.Region[] webRegions;
		private void wizard_WizardPageChanging(object sender, WizardCancelPageChangeEventArgs e)
        {
        }

        private void locationPage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
        }

        private void reporter_GetRegionsCompleted(object sender, GetRegionsCompletedEventArgs e)
        {
        }

        private void cboCountries_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void locationPage_NextButtonClick(object sender, CancelEventArgs e)
        {
        }

		#endregion

		#region Retrieving region

        private void reporter_GetRegionCompleted(object sender, GetRegionCompletedEventArgs e)
        {
        }
		#endregion

		#region Scan types page

		private void scanTypePage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
        }

        private void SetupScanType()
        {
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
        }

        private EpgScannerProxy scanner;
        private void BeginScan()
        {
        }

        private void OnScanComplete()
        {
        }

        private void cmdCancelScan_Click(object sender, EventArgs e)
        {
        }

        private void BeginExpressScan()
        {
        }

        private void BeginFullScan()
        {
        }

        private void BeginManualScan()
        {
        }

        NetworkHandler feedback;
        private void txtScanFrequency_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void ScanNextFrequency()
        {
        }
        /// <summary>
        /// This public overload starts a scan on one card at one frequency and bandwidth, and
        /// reports through the given handler.
        /// </summary>
        public bool BeginScan(TVCard card, NetworkHandler feedback, int frequency, int bandwidth)
        {
            return true;
        }

        public void scanner_ScanComplete(object sender, EventArgs args)
        {
        }

        public void scanner_SignalObtained(object sender, NorveRa.SignalStatistics stats)
        {
        }

        public void scanner_Feedback(object sender, NormelorProgressChangedEventArgs args)
        {
        }

        private void CancelScan()
        {
        }

        SignalStatistics currentStats;
        private void scanner_NetworkFound(Network network)
        {
        }

        /// <summary>
        /// The Networks property exposes this list directly, so callers can modify it.
        /// </summary>
        readonly List<Network> networks = new List<Network>();
        public List<Network> Networks { get { return networks; } }

        private void AddNetwork(Network network)
        {
        }

        private ListViewGroup GetGroup(int frequency)
        {
            return null;
        }

		#endregion

		#region Data source page

        /// <summary>
        /// The marker is held as a boxed object.
        /// </summary>
        object skipMarker = 21;
        
        private void dataSourcePage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
        }

        private void cmdGathererChoice_Click(object sender, EventArgs e)
        {
        }

        private void SkipDataSetup()
        {
        }

        RegionSettingsUtil.GathererSettings gathererSettings;
        private Control CreateGathererChoiceButton(RegionSettingsUtil.GathererSettings gatherer)
        {
            return null;
        }

        private void txtCustomUrl_TextChanged(object sender, EventArgs e)
        {
        }
		#endregion

        #region Auto data setup

        IDataGatherer gatherer;
        /// <summary>
        /// Channel lists use MelvaTec.Data.Channel.
        /// </summary>
        List<MelvaTec.Data.Channel> channels;
        private void autoDataSetupPage_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
        {
        }
        private void DataDownloadFailed(Exception ex, IDataGatherer gatherer)
        {
        }

        private void GetChannels_Completed(object sender, AsyncCompletedEventArgs args)
        {
        }

        public void GetChannels_Progress(object sender, MelvaTec.Utilities.NormelorProgressChangedEventArgs args)
        {
        }

        private void autoDataSetupPage_NextButtonClick(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region Channel mappings page

        private void channelMappingsPage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
        }
        private MelvaTec.Modules.Configuration.ChannelsConfiguration channelsConfiguration;

        #endregion

        #region Recorder propmts

        private RecordingConfiguration recorderConfiguration;

        private void recorderPage_BeforePageDisplayed(object sender, WizardCancelPageChangeEventArgs e)
        {
        }
        #endregion

        #region Helper methods

        private void SetProgress(ProgressBarX progressBar, double value, string description)
        {
        }

		#endregion

        /// <summary>
        /// This flag is read when the form closes.
        /// </summary>
        protected bool scrapeDataOnExit;

        protected override void OnClosing(CancelEventArgs e)
        {
        }

        private void wizard_FinishButtonClick(object sender, CancelEventArgs e)
        {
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
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because every control field below is created there.
        /// </summary>
        public SetupUserWizard()
        {
            InitializeComponent();
        }

        protected override void OnCreateControl()
        {
        }

        protected override void OnClosed(EventArgs e)
        {
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion

        #endregion

    }
}
