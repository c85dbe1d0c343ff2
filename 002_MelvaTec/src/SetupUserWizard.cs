/*
 * Runs the setup wizard: the user picks a country and region from the web service, tuner cards, a
 * channel scan, a guide data source, channel mappings and recording options.
 * wizard_WizardPageChanging steps over the pages that earlier choices leave out, in whichever
 * direction the user moves. The web service, the scanner and the gatherer answer asynchronously.
 * Their callbacks store results in the shared fields region, networks, channels and gatherer, then
 * re-enable Next; scanner and gatherer callbacks are first posted to the window's thread. Finish
 * copies these fields into UserSettings and the data input module, and closing the window then
 * starts the first gathering when a guide source was chosen.
 */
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
        /// <summary>
        /// Web service client. Its GetRegionsCompleted and GetRegionCompleted events, wired in
        /// InitializeComponent, feed the location page. It is not added to components, so OnClosed
        /// disposes it itself.
        /// </summary>
        WebServices.ErrorReporter reporter;

		#region Pages
		/// <summary>
		/// The wizard's pages in display order. wizard_WizardPageChanging compares their indexes to
		/// tell forward from back, and steps through them to pass over skipped pages.
		/// </summary>
		protected readonly List<WizardPage> pageOrder;
		#endregion

		#region Page 2

        /// <summary>
        /// Settings of the region last fetched from the service; null until
        /// locationPage_NextButtonClick has fetched one. Its frequencies, bandwidths, gatherer
        /// settings and channel settings drive the later pages.
        /// </summary>
        private RegionSettings region;
        /// <summary>
        /// Set only when the region list loaded without error, so after a failed load the list is
        /// asked for again the next time the location page is shown.
        /// </summary>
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
        /// <summary>
        /// Region names keyed by country, built from webRegions. Each key has at least one name,
        /// because a country is only added together with a region.
        /// </summary>
        private Dictionary<string, List<string>> regions;
        private WebServices.Region[] webRegions;
		/// <summary>
		/// Stops on the scan type page while a manual scan has no frequency, and passes over the
		/// pages that the choices made leave out, in the direction of travel.
		/// </summary>
		private void wizard_WizardPageChanging(object sender, WizardCancelPageChangeEventArgs e)
        {
            // Moving to a later page gives +1 and to an earlier one -1. The loop below steps by
            // this until it reaches a page that is not left out.
            int step = pageOrder.IndexOf(e.NewPage) > pageOrder.IndexOf(e.OldPage) ? 1 : -1;
            if (step > 0 && e.OldPage == scanTypePage)
            {
                if (radManualScan.Checked && txtScanFrequency.Text.Length == 0)
                {
                    MessageBoxEx.Show("Enter the frequency to scan, in kHz.", Text);
                    e.Cancel = true;
                    return;
                }
                // With scanning skipped the scan page never runs, so the networks saved by an
                // earlier run become this run's networks. The copy is made here, before Finish
                // clears the saved list and refills it from networks.
                if (radSkipScanning.Checked)
                {
                    networks.Clear();
                    networks.AddRange(UserSettings.Current.Networks);
                }
            }
            // Passes over the scan page when scanning is skipped. It also passes over the custom
            // source page when guide data is skipped or a region source needs no login, the guide
            // channel page when guide data is skipped, and the mapping page when guide data is
            // skipped or default mappings are chosen. Example, going forward after Skip on the
            // data source page: custom source, guide channels and mappings are passed in turn and
            // the recorder page is shown. The first and last pages never match, so the index stays
            // in range.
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
                // On failure the loading panel stays up showing the message, Next stays disabled
                // and regionsLoaded stays false, so coming back to the page asks again.
                lblLoading.Text = "The list of regions could not be loaded: " + e.Error.Message;
                return;
            }
            webRegions = e.Result;
            regions = new Dictionary<string, List<string>>();
            // Countries enter the combo box in the order they first appear in the service's list.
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
            // Setting the item raises cboCountries_SelectedIndexChanged, which fills the region
            // list. A saved country that is not listed leaves no selection, so the first country
            // is chosen instead.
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
            // The region was already fetched for this exact selection, so the page change goes
            // ahead.
            if (region != null && region.Country == country && region.Region == name)
                return;
            // Otherwise the page change is held back while the region is fetched. With no region
            // selected nothing is fetched and the page stays.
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
            // Next is re-enabled whether or not the fetch worked, so the user can try again.
            panLoadingRegion.Visible = false;
            locationPage.NextButtonEnabled = eWizardButtonState.Auto;
            if (e.Error != null)
            {
                MessageBoxEx.Show("The settings of the region could not be loaded: " + e.Error.Message, Text);
                return;
            }
            // Storing the result makes region match the selection, so a later Next click on this
            // page goes through without fetching again.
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
            // Any running scan is stopped first. CancelScan can end by marking the scan finished,
            // so haveScanned is cleared after it; this makes the scan page scan again.
            CancelScan();
            haveScanned = false;
            lstCards.Items.Clear();
            try
            {
                // Only cards the service reports as enabled are offered. If listing them throws,
                // the error is logged and the list stays empty.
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
            // The express scan needs the region's frequency list. If it was selected but is no
            // longer possible, the manual scan is selected instead.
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

        /// <summary>
        /// Set when the queue of frequencies runs out, including after a cancel. It stops
        /// scanPage_AfterPageDisplayed from scanning again when the user comes back.
        /// </summary>
        bool haveScanned;
        int totalFrequencies;
        readonly Queue<int> scanFrequencies = new Queue<int>();
        int currentFrequency;

        private void scanPage_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
        {
            // Coming back to the page after a scan, or while one is running, keeps what is shown.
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
            // Region.Frequencies and Region.Bandwidths are parallel arrays: the bandwidth used is
            // the one at the same index as the frequency. Example: frequencies {177500, 191500}
            // and bandwidths {7, 8} give 8 MHz for 191500 kHz. The manual scan takes the spin box
            // value, from 6 to 8.
            int bandwidth = radManualScan.Checked ? (int)updBandwidth.Value : region.Bandwidths[Array.IndexOf(region.Frequencies, currentFrequency)];
            // A frequency whose scan could not start is passed over at once, so the queue still
            // drains and the scan finishes.
            if (!BeginScan((TVCard)lstCards.SelectedItem, scanner_NetworkFound, currentFrequency, bandwidth))
                ScanNextFrequency();
        }

        private void OnScanComplete()
        {
            // Nothing is running when CancelScan is called before any scan or after the last one,
            // or when a ScanComplete posted before a cancel arrives after it.
            if (scanner == null)
                return;
            scanner.Dispose();
            scanner = null;
            // Each finished frequency starts the next one, so the queue is worked through one
            // scanner at a time.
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
            // An empty queue ends the scan: Next is enabled and the number of networks found is
            // shown.
            if (scanFrequencies.Count == 0)
            {
                haveScanned = true;
                cmdCancelScan.Enabled = false;
                SetProgress(expressScanProgress, 1, string.Format("Scan complete: {0} networks found", networks.Count));
                scanPage.NextButtonEnabled = eWizardButtonState.Auto;
                return;
            }
            currentFrequency = scanFrequencies.Dequeue();
            // Progress counts the frequencies done before the current one. Example with 3
            // frequencies: the first gives (3 - 2 - 1) / 3 = 0, the second 1/3, the third 2/3, and
            // the end of the scan sets 1. The label turns kHz into MHz, so 177500 shows as 177.5.
            SetProgress(expressScanProgress, (totalFrequencies - scanFrequencies.Count - 1) / (double)totalFrequencies, string.Format("Scanning {0} MHz", currentFrequency / 1000.0));
            BeginScan();
        }
        public bool BeginScan(TVCard card, NetworkHandler feedback, int frequency, int bandwidth)
        {
            // Kept for scanner_NetworkFound, which runs it on the window's thread for each network
            // found.
            this.feedback = feedback;
            // On any failure here, or when Start returns false, the scanner is disposed if it was
            // made and any exception is logged. scanner is then left null, so OnScanComplete
            // ignores it.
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
            // Not posted to the window's thread: it only keeps the latest figures, which
            // AddNetwork shows in the group header.
            currentStats = stats;
        }

        public void scanner_Feedback(object sender, NormelorProgressChangedEventArgs args)
        {
            BeginInvoke(new MethodInvoker(delegate { expressScanProgress.Text = args.Message; }));
        }

        public void scanner_NetworkFound(object sender, Network network)
        {
            // Runs the handler given to BeginScan, the private scanner_NetworkFound, on the
            // window's thread with the network as its argument.
            BeginInvoke(feedback, network);
        }

        /// <summary>
        /// Stops the scan, keeping the networks found so far.
        /// </summary>
        private void CancelScan()
        {
            // Emptying the queue first makes OnScanComplete's call to ScanNextFrequency end the
            // scan instead of starting the next frequency.
            scanFrequencies.Clear();
            OnScanComplete();
        }

        SignalStatistics currentStats;
        private void scanner_NetworkFound(Network network)
        {
            AddNetwork(network);
        }

        /// <summary>
        /// Networks found by this run's scan, or copied from the saved settings when scanning is
        /// skipped. Finish writes them back to UserSettings.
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
            // Several networks on one frequency add to the same header one after another, e.g.
            // "177.5 MHz: A (signal 80%)". The signal shown is the latest one reported, and it is
            // left out when none has been reported.
            group.Header += ": " + network.Name + (currentStats == null ? "" : string.Format(" (signal {0}%)", currentStats.Strength));
            // Only services whose attributes are exactly IsVisible are listed.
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
        /// Marks the skip button. cmdGathererChoice_Click compares it by reference, so only this
        /// boxed object matches, and never a GathererSettings or the custom button's null Tag.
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
            // The custom source button keeps a null Tag, which cmdGathererChoice_Click reads as a
            // custom XMLTV source.
            choices.Add(cmdChooseGatherer);
            RegionSettingsUtil.GathererSettings skip = new RegionSettingsUtil.GathererSettings();
            skip.Name = "Skip";
            skip.Description = "Set up guide data later";
            Control skipButton = CreateGathererChoiceButton(skip);
            skipButton.Tag = skipMarker;
            choices.Add(skipButton);
            for (int i = 0; i < choices.Count; i++)
            {
                // Buttons are 48 pixels high and 54 apart, so the third choice sits at y = 108.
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
            // Choosing a source undoes an earlier skip. A custom source empties the URL box, which
            // keeps Next on the custom source page disabled until something is typed; a region
            // source fills in its own source.
            dataSetupSkipped = false;
            gathererSettings = (RegionSettingsUtil.GathererSettings)choice;
            txtCustomUrl.Text = gathererSettings == null ? "" : gathererSettings.Source;
            // The data source page's Next button is disabled, so these buttons are the way
            // forward.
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

        /// <summary>
        /// Set on the guide channel page and cleared on skip. Finish adds it to DataInputModule and
        /// arranges the first gathering only when it is set.
        /// </summary>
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
            // Coming back from a later page keeps the channels found and their mappings.
            if (e.OldPage == channelMappingsPage || e.OldPage == recorderPage)
                return;
            channels = null;
            txtGathererErrorDetails.Visible = false;
            autoDataSetupPage.NextButtonEnabled = eWizardButtonState.False;
            SetProgress(autoDownloadProgress, 0, "Finding the guide's channels...");
            // A null gathererSettings means the custom source, which uses XmlTvGatherer; otherwise
            // the type is created from its name. Only an XMLTV gatherer gets the URL and login
            // from the custom source page.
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
                // Completion and progress may arrive on another thread, and both handlers post
                // themselves to the window's thread. A synchronous throw is reported like a failed
                // completion.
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
            // Next stays disabled after a failure, so the user must go back and choose again.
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
            // Each guide channel is copied as a new Channel holding just its name and title, so
            // the mapping pages work on these copies and not on the gatherer's list.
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
            // Percent from 0 to 100 becomes the 0 to 1 range that SetProgress takes.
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
                // Example: guide channel "one.guide" with a setting of IDs {"one.guide"}, Title
                // "One" and ChannelNumbers {1, 101} takes every visible service named "One" or
                // numbered 1 or 101, across all networks, in network order. With no setting the
                // guide's own title is kept and only names are matched.
                foreach (Network network in networks)
                    foreach (Service service in network.Services)
                        if (service.Attributes == ServiceAttributes.IsVisible && (service.Name == channel.Title
                            || (settings != null && settings.ChannelNumbers != null && Array.IndexOf(settings.ChannelNumbers, service.ChannelNumber) >= 0)))
                            channel.Services.Add(service);
                channel.DefaultService = channel.Services.Count > 0 ? channel.Services[0] : null;
            }
            // The mapping control was built from the earlier mappings, so it is dropped, and
            // channelMappingsPage_BeforePageDisplayed builds a new one.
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
            // Kept until the guide channel page's Next is clicked again, so edits survive moving
            // between this page and the recorder page.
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
            recorderConfiguration = (RecordingConfiguration)RecordingModule.Current.GetConfig();
            recorderConfiguration.Dock = DockStyle.Fill;
            recorderPage.Controls.Add(recorderConfiguration);
        }
        #endregion

        #region Helper methods

        /// <param name="value">How far, from 0 to 1</param>
        private void SetProgress(ProgressBarX progressBar, double value, string description)
        {
            // Example: 0.25 on a bar whose Maximum is 100 gives 25; the cast drops any fraction.
            progressBar.Value = (int)(value * progressBar.Maximum);
            progressBar.Text = description;
        }

		#endregion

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
            // The saved list is cleared and refilled rather than replaced, and SaveNetworks writes
            // it at once. Country, region and channels stay in memory until UserSettings is shut
            // down.
            settings.Networks.Clear();
            settings.Networks.AddRange(networks);
            settings.SaveNetworks();
            if (recorderConfiguration != null)
                recorderConfiguration.Save();
            // Channels and guide gathering are stored only when a gatherer was made; a skipped
            // guide setup leaves them as they were.
            if (gatherer != null)
            {
                if (channelsConfiguration != null)
                    channelsConfiguration.Save();
                settings.Channels = channels;
                DataInputModule.Current.AutomaticGathering = chkDownloadUpdates.Checked;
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
            // Runs each time the page is left, going forward or back.
            cardConfiguration.Save();
        }
        #endregion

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
            // The reporter is not in components, so Dispose does not release it; it is released
            // here.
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
            this.components = new Container();
            this.reporter = new ErrorReporter();
            this.wizard = new Wizard();
            this.introductionPage = new WizardPage();
            this.locationPage = new WizardPage();
            this.captureCardPage = new WizardPage();
            this.scanTypePage = new WizardPage();
            this.scanPage = new WizardPage();
            this.dataSourcePage = new WizardPage();
            this.customSourcePage = new WizardPage();
            this.autoDataSetupPage = new WizardPage();
            this.channelMappingsPage = new WizardPage();
            this.recorderPage = new WizardPage();
            this.finishPage = new WizardPage();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.lblCountries = new Label();
            this.cboCountries = new ComboBoxEx();
            this.lblRegion = new Label();
            this.cboRegion = new ComboBoxEx();
            this.panLoading = new PanelEx();
            this.pictureBox1 = new PictureBox();
            this.lblLoading = new Label();
            this.panLoadingRegion = new PanelEx();
            this.pictureBox2 = new PictureBox();
            this.lblLoadingRegion = new Label();
            this.cardConfiguration = new TVCardConfiguration();
            this.lblCard = new Label();
            this.lstCards = new ComboBoxEx();
            this.radExpressScan = new CheckBoxX();
            this.lblExpressScan = new Label();
            this.radFullScan = new CheckBoxX();
            this.lblFullScan = new Label();
            this.radManualScan = new CheckBoxX();
            this.lblManualScan = new Label();
            this.lblScanFrequency = new Label();
            this.txtScanFrequency = new TextBoxX();
            this.lblBandwidth = new Label();
            this.updBandwidth = new NumericUpDown();
            this.radSkipScanning = new CheckBoxX();
            this.lblSkipScanning = new Label();
            this.lblProgress = new Label();
            this.expressScanProgress = new ProgressBarX();
            this.cmdCancelScan = new ButtonX();
            this.lstScanFeedback = new ListViewEx();
            this.panGathererChoices = new PanelEx();
            this.cmdChooseGatherer = new ButtonX();
            this.lblCustomPathHelp = new LabelX();
            this.lblCustomUrl = new Label();
            this.txtCustomUrl = new TextBoxX();
            this.chkDownloadUpdates = new CheckBoxX();
            this.grpAuthentication = new GroupPanel();
            this.lblUsername = new Label();
            this.txtUsername = new TextBoxX();
            this.lblPassword = new Label();
            this.txtPassword = new TextBoxX();
            this.lblAutoGuideProgress = new Label();
            this.autoDownloadProgress = new ProgressBarX();
            this.txtGathererErrorDetails = new TextBoxX();
            this.radUseDefaultMappings = new CheckBoxX();
            this.lblDefaultMappings = new Label();
            this.radSpecialiseChannelMappings = new CheckBoxX();
            this.lblSpecialiseChannelMappings = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.label9 = new Label();
            this.colName = new ColumnHeader();
            this.wizard.SuspendLayout();
            this.SuspendLayout();
            // 
            // reporter
            // 
            this.reporter.GetRegionsCompleted += new GetRegionsCompletedEventHandler(this.reporter_GetRegionsCompleted);
            this.reporter.GetRegionCompleted += new GetRegionCompletedEventHandler(this.reporter_GetRegionCompleted);
            // 
            // wizard
            // 
            this.wizard.Dock = DockStyle.Fill;
            this.wizard.Name = "wizard";
            this.wizard.WizardPages.AddRange(new WizardPage[] {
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
            this.wizard.WizardPageChanging += new WizardCancelPageChangeEventHandler(this.wizard_WizardPageChanging);
            this.wizard.FinishButtonClick += new CancelEventHandler(this.wizard_FinishButtonClick);
            // 
            // introductionPage
            // 
            this.introductionPage.Controls.AddRange(new Control[] {
                        this.label1,
                        this.label2,
                        this.label3});
            this.introductionPage.PageDescription = "This wizard sets up MelvaTec for you.";
            this.introductionPage.PageTitle = "Welcome";
            this.label1.Location = new Point(12, 10);
            this.label1.Size = new Size(570, 36);
            this.label1.Text = "It finds your region, your tuner cards and the channels you receive, and where the TV guide comes from.";
            this.label2.Location = new Point(12, 56);
            this.label2.Size = new Size(570, 36);
            this.label2.Text = "The recording service must be running, so that your tuner cards can be used.";
            this.label3.Location = new Point(12, 102);
            this.label3.Size = new Size(570, 20);
            this.label3.Text = "Click Next to begin.";
            // 
            // locationPage
            // 
            this.locationPage.Controls.AddRange(new Control[] {
                        this.lblCountries,
                        this.cboCountries,
                        this.lblRegion,
                        this.cboRegion,
                        this.panLoading,
                        this.panLoadingRegion});
            this.locationPage.BeforePageDisplayed += new WizardCancelPageChangeEventHandler(this.locationPage_BeforePageDisplayed);
            this.locationPage.NextButtonClick += new CancelEventHandler(this.locationPage_NextButtonClick);
            this.locationPage.PageDescription = "Where you are tells the wizard which channels to look for.";
            this.locationPage.PageTitle = "Location";
            this.lblCountries.Location = new Point(12, 14);
            this.lblCountries.Size = new Size(90, 20);
            this.lblCountries.Text = "Country:";
            this.cboCountries.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboCountries.SelectedIndexChanged += new System.EventHandler(this.cboCountries_SelectedIndexChanged);
            this.cboCountries.Location = new Point(110, 10);
            this.cboCountries.Size = new Size(250, 21);
            this.lblRegion.Location = new Point(12, 48);
            this.lblRegion.Size = new Size(90, 20);
            this.lblRegion.Text = "Region:";
            this.cboRegion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboRegion.Location = new Point(110, 44);
            this.cboRegion.Size = new Size(250, 21);
            this.panLoading.Controls.AddRange(new Control[] {
                        this.pictureBox1,
                        this.lblLoading});
            this.panLoading.Location = new Point(12, 90);
            this.panLoading.Size = new Size(570, 40);
            this.pictureBox1.Image = SystemIcons.Information.ToBitmap();
            this.pictureBox1.Location = new Point(0, 4);
            this.pictureBox1.Size = new Size(32, 32);
            this.lblLoading.Location = new Point(40, 10);
            this.lblLoading.Size = new Size(520, 20);
            this.lblLoading.Text = "Loading the list of regions...";
            this.panLoadingRegion.Controls.AddRange(new Control[] {
                        this.pictureBox2,
                        this.lblLoadingRegion});
            this.panLoadingRegion.Visible = false;
            this.panLoadingRegion.Location = new Point(12, 140);
            this.panLoadingRegion.Size = new Size(570, 40);
            this.pictureBox2.Image = SystemIcons.Information.ToBitmap();
            this.pictureBox2.Location = new Point(0, 4);
            this.pictureBox2.Size = new Size(32, 32);
            this.lblLoadingRegion.Location = new Point(40, 10);
            this.lblLoadingRegion.Size = new Size(520, 20);
            this.lblLoadingRegion.Text = "Loading the region's settings...";
            // 
            // captureCardPage
            // 
            this.captureCardPage.Controls.AddRange(new Control[] {
                        this.cardConfiguration});
            this.captureCardPage.AfterPageHidden += new WizardPageChangeEventHandler(this.captureCardPage_AfterPageHidden);
            this.captureCardPage.PageDescription = "Choose the tuner cards to use, and their order.";
            this.captureCardPage.PageTitle = "Tuner cards";
            this.cardConfiguration.Location = new Point(12, 10);
            this.cardConfiguration.Size = new Size(450, 205);
            // 
            // scanTypePage
            // 
            this.scanTypePage.Controls.AddRange(new Control[] {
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
            this.scanTypePage.BeforePageDisplayed += new WizardCancelPageChangeEventHandler(this.scanTypePage_BeforePageDisplayed);
            this.scanTypePage.PageDescription = "How should the wizard look for the channels you receive?";
            this.scanTypePage.PageTitle = "Channel scan";
            this.lblCard.Location = new Point(12, 12);
            this.lblCard.Size = new Size(90, 20);
            this.lblCard.Text = "Scan with:";
            this.lstCards.DisplayMember = "Name";
            this.lstCards.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lstCards.Location = new Point(110, 8);
            this.lstCards.Size = new Size(300, 21);
            this.radExpressScan.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radExpressScan.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radExpressScan.Checked = true;
            this.radExpressScan.Location = new Point(12, 40);
            this.radExpressScan.Size = new Size(300, 20);
            this.radExpressScan.Text = "Express scan";
            this.lblExpressScan.Location = new Point(32, 60);
            this.lblExpressScan.Size = new Size(550, 18);
            this.lblExpressScan.Text = "Scans the frequencies of your region's transmitters.";
            this.radFullScan.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radFullScan.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radFullScan.Enabled = false;
            this.radFullScan.Location = new Point(12, 82);
            this.radFullScan.Size = new Size(300, 20);
            this.radFullScan.Text = "Full scan";
            this.lblFullScan.Location = new Point(32, 102);
            this.lblFullScan.Size = new Size(550, 18);
            this.lblFullScan.Text = "Not available: there is no table of every channel frequency.";
            this.radManualScan.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radManualScan.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radManualScan.Location = new Point(12, 124);
            this.radManualScan.Size = new Size(300, 20);
            this.radManualScan.Text = "Manual scan";
            this.lblManualScan.Location = new Point(32, 144);
            this.lblManualScan.Size = new Size(550, 18);
            this.lblManualScan.Text = "Scans one frequency that you know.";
            this.lblScanFrequency.Location = new Point(32, 168);
            this.lblScanFrequency.Size = new Size(110, 20);
            this.lblScanFrequency.Text = "Frequency (kHz):";
            this.txtScanFrequency.KeyPress += new KeyPressEventHandler(this.txtScanFrequency_KeyPress);
            this.txtScanFrequency.Location = new Point(145, 165);
            this.txtScanFrequency.Size = new Size(100, 20);
            this.lblBandwidth.Location = new Point(265, 168);
            this.lblBandwidth.Size = new Size(115, 20);
            this.lblBandwidth.Text = "Bandwidth (MHz):";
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
            this.updBandwidth.Location = new Point(385, 165);
            this.updBandwidth.Size = new Size(50, 20);
            this.radSkipScanning.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radSkipScanning.CheckedChanged += new System.EventHandler(this.radScanType_CheckedChanged);
            this.radSkipScanning.Location = new Point(12, 196);
            this.radSkipScanning.Size = new Size(300, 20);
            this.radSkipScanning.Text = "Skip scanning";
            this.lblSkipScanning.Location = new Point(32, 216);
            this.lblSkipScanning.Size = new Size(550, 18);
            this.lblSkipScanning.Text = "Keeps the channels found before.";
            // 
            // scanPage
            // 
            this.scanPage.Controls.AddRange(new Control[] {
                        this.lblProgress,
                        this.expressScanProgress,
                        this.cmdCancelScan,
                        this.lstScanFeedback});
            this.scanPage.AfterPageDisplayed += new WizardPageChangeEventHandler(this.scanPage_AfterPageDisplayed);
            this.scanPage.PageDescription = "The wizard is looking for the channels you receive.";
            this.scanPage.PageTitle = "Scanning";
            this.lblProgress.Location = new Point(12, 8);
            this.lblProgress.Size = new Size(300, 18);
            this.lblProgress.Text = "Progress:";
            this.expressScanProgress.TextVisible = true;
            this.expressScanProgress.Location = new Point(12, 28);
            this.expressScanProgress.Size = new Size(480, 23);
            this.cmdCancelScan.Click += new System.EventHandler(this.cmdCancelScan_Click);
            this.cmdCancelScan.Location = new Point(502, 28);
            this.cmdCancelScan.Size = new Size(80, 23);
            this.cmdCancelScan.Text = "Stop";
            this.lstScanFeedback.Columns.AddRange(new ColumnHeader[] {
                        this.colName});
            this.lstScanFeedback.View = View.Details;
            this.lstScanFeedback.Location = new Point(12, 60);
            this.lstScanFeedback.Size = new Size(570, 240);
            // 
            // colName
            // 
            this.colName.Text = "Channels found";
            this.colName.Width = 540;
            // 
            // dataSourcePage
            // 
            this.dataSourcePage.Controls.AddRange(new Control[] {
                        this.panGathererChoices});
            this.dataSourcePage.BeforePageDisplayed += new WizardCancelPageChangeEventHandler(this.dataSourcePage_BeforePageDisplayed);
            this.dataSourcePage.NextButtonEnabled = eWizardButtonState.False;
            this.dataSourcePage.PageDescription = "Where should the TV guide come from?";
            this.dataSourcePage.PageTitle = "Guide data";
            this.panGathererChoices.AutoScroll = true;
            this.panGathererChoices.Location = new Point(12, 10);
            this.panGathererChoices.Size = new Size(570, 290);
            this.cmdChooseGatherer.Click += new System.EventHandler(this.cmdGathererChoice_Click);
            this.cmdChooseGatherer.Location = new Point(0, 0);
            this.cmdChooseGatherer.Size = new Size(570, 48);
            this.cmdChooseGatherer.Text = "Another XMLTV source" + Environment.NewLine + "A guide file or URL of your own";
            // 
            // customSourcePage
            // 
            this.customSourcePage.Controls.AddRange(new Control[] {
                        this.lblCustomPathHelp,
                        this.lblCustomUrl,
                        this.txtCustomUrl,
                        this.chkDownloadUpdates,
                        this.grpAuthentication});
            this.customSourcePage.NextButtonEnabled = eWizardButtonState.False;
            this.customSourcePage.PageDescription = "Where is your XMLTV guide?";
            this.customSourcePage.PageTitle = "Guide source";
            this.lblCustomPathHelp.Location = new Point(12, 8);
            this.lblCustomPathHelp.Size = new Size(570, 36);
            this.lblCustomPathHelp.Text = "Enter the URL or the path of an XMLTV guide file (.xml, .gz or .zip).";
            this.lblCustomUrl.Location = new Point(12, 54);
            this.lblCustomUrl.Size = new Size(95, 20);
            this.lblCustomUrl.Text = "URL or file:";
            this.txtCustomUrl.TextChanged += new System.EventHandler(this.txtCustomUrl_TextChanged);
            this.txtCustomUrl.Location = new Point(110, 51);
            this.txtCustomUrl.Size = new Size(470, 20);
            this.chkDownloadUpdates.Checked = true;
            this.chkDownloadUpdates.Location = new Point(110, 80);
            this.chkDownloadUpdates.Size = new Size(400, 20);
            this.chkDownloadUpdates.Text = "Download updates automatically";
            this.grpAuthentication.Controls.AddRange(new Control[] {
                        this.lblUsername,
                        this.txtUsername,
                        this.lblPassword,
                        this.txtPassword});
            this.grpAuthentication.Location = new Point(12, 112);
            this.grpAuthentication.Size = new Size(400, 100);
            this.grpAuthentication.Text = "Login, if the source asks for one";
            this.lblUsername.Location = new Point(10, 32);
            this.lblUsername.Size = new Size(85, 20);
            this.lblUsername.Text = "User name:";
            this.txtUsername.Location = new Point(100, 29);
            this.txtUsername.Size = new Size(200, 20);
            this.lblPassword.Location = new Point(10, 62);
            this.lblPassword.Size = new Size(85, 20);
            this.lblPassword.Text = "Password:";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Location = new Point(100, 59);
            this.txtPassword.Size = new Size(200, 20);
            // 
            // autoDataSetupPage
            // 
            this.autoDataSetupPage.Controls.AddRange(new Control[] {
                        this.lblAutoGuideProgress,
                        this.autoDownloadProgress,
                        this.txtGathererErrorDetails,
                        this.radUseDefaultMappings,
                        this.lblDefaultMappings,
                        this.radSpecialiseChannelMappings,
                        this.lblSpecialiseChannelMappings});
            this.autoDataSetupPage.AfterPageDisplayed += new WizardPageChangeEventHandler(this.autoDataSetupPage_AfterPageDisplayed);
            this.autoDataSetupPage.NextButtonClick += new CancelEventHandler(this.autoDataSetupPage_NextButtonClick);
            this.autoDataSetupPage.PageDescription = "The wizard is finding the guide's channels.";
            this.autoDataSetupPage.PageTitle = "Guide channels";
            this.lblAutoGuideProgress.Location = new Point(12, 8);
            this.lblAutoGuideProgress.Size = new Size(300, 18);
            this.lblAutoGuideProgress.Text = "Progress:";
            this.autoDownloadProgress.TextVisible = true;
            this.autoDownloadProgress.Location = new Point(12, 28);
            this.autoDownloadProgress.Size = new Size(570, 23);
            this.txtGathererErrorDetails.Multiline = true;
            this.txtGathererErrorDetails.ReadOnly = true;
            this.txtGathererErrorDetails.Visible = false;
            this.txtGathererErrorDetails.Location = new Point(12, 58);
            this.txtGathererErrorDetails.Size = new Size(570, 60);
            this.radUseDefaultMappings.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radUseDefaultMappings.Checked = true;
            this.radUseDefaultMappings.Location = new Point(12, 130);
            this.radUseDefaultMappings.Size = new Size(400, 20);
            this.radUseDefaultMappings.Text = "Use the default channel mappings";
            this.lblDefaultMappings.Location = new Point(32, 150);
            this.lblDefaultMappings.Size = new Size(550, 18);
            this.lblDefaultMappings.Text = "Each guide channel gets the broadcast channels of its name or number.";
            this.radSpecialiseChannelMappings.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radSpecialiseChannelMappings.Location = new Point(12, 176);
            this.radSpecialiseChannelMappings.Size = new Size(400, 20);
            this.radSpecialiseChannelMappings.Text = "Choose the mappings myself";
            this.lblSpecialiseChannelMappings.Location = new Point(32, 196);
            this.lblSpecialiseChannelMappings.Size = new Size(550, 18);
            this.lblSpecialiseChannelMappings.Text = "The next page lets you pick the broadcast channels of each guide channel.";
            // 
            // channelMappingsPage
            // 
            this.channelMappingsPage.Controls.AddRange(new Control[] {
                        });
            this.channelMappingsPage.BeforePageDisplayed += new WizardCancelPageChangeEventHandler(this.channelMappingsPage_BeforePageDisplayed);
            this.channelMappingsPage.PageDescription = "Choose the broadcast channels that each guide channel is shown on.";
            this.channelMappingsPage.PageTitle = "Channel mappings";
            // 
            // recorderPage
            // 
            this.recorderPage.Controls.AddRange(new Control[] {
                        });
            this.recorderPage.BeforePageDisplayed += new WizardCancelPageChangeEventHandler(this.recorderPage_BeforePageDisplayed);
            this.recorderPage.PageDescription = "How should your recordings be made?";
            this.recorderPage.PageTitle = "Recordings";
            // 
            // finishPage
            // 
            this.finishPage.Controls.AddRange(new Control[] {
                        this.label7,
                        this.label8,
                        this.label9});
            this.finishPage.PageDescription = "MelvaTec is set up.";
            this.finishPage.PageTitle = "Finished";
            this.label7.Location = new Point(12, 10);
            this.label7.Size = new Size(570, 36);
            this.label7.Text = "Click Finish to keep your settings.";
            this.label8.Location = new Point(12, 56);
            this.label8.Size = new Size(570, 36);
            this.label8.Text = "The guide data is then gathered for the first time; the guide shows it when it is done.";
            this.label9.Location = new Point(12, 102);
            this.label9.Size = new Size(570, 36);
            this.label9.Text = "You can run this wizard again from File > Setup User.";
            // 
            // SetupUserWizard
            // 
            this.ClientSize = new System.Drawing.Size(620, 440);
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupUserWizard";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Setup User";
            this.wizard.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

    }
}
