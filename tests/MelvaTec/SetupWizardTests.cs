using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalneRix;
using DevComponents.DotNetBar;
using MelvaTec;
using MelvaTec.Data;
using MelvaTec.Modules;
using MelvaTec.Modules.Gatherers;
using MelvaTec.WebServices;
using NUnit.Framework;
using Tests.CalneRix;

namespace Tests.MelvaTec {
	/// <summary>
	/// File > Setup User for a new user, through the wizard's own pages: the service (on the stand-in
	/// tuner file), the web stand-in and the front end's modules in this process.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
	public class SetupWizardTests {
		private Process service;
		private WebServerProcess web;
		/// <summary>
		/// Set only when this fixture started the program, so only then is the window closed in
		/// teardown.
		/// </summary>
		private MainForm form;
		private SetupUserWizard wizard;
		private SynchronizationContext oldContext;

		/// <summary>
		/// Completions of asynchronous calls come back through a control of this thread: Mono's own
		/// WinForms context posts through the first thread that made one, which here may be another
		/// fixture's and ended.
		/// </summary>
		private class ControlContext : SynchronizationContext {
			/// <summary>
			/// Created on the thread that builds the context, so BeginInvoke runs callbacks there.
			/// CreateControl gives it the handle that BeginInvoke needs. Send is left to the base
			/// class.
			/// </summary>
			private readonly Control control = new Control();

			public ControlContext() {
				control.CreateControl();
			}

			public override void Post(SendOrPostCallback callback, object state) {
				control.BeginInvoke(callback, state);
			}
		}

		[OneTimeSetUp]
		public void Start() {
			if (!ModuleManager.Current.IsInitialised) {
				form = global::MelvaTec.Program.Start();
			}
			service = ServiceTests.StartService(Path.Combine(TestContext.CurrentContext.TestDirectory, "tuners.xml"));
			Assert.IsTrue(FrontEndTests.WaitUntil(() => Manager.IsManagerAvailable, 30), "service started");
			web = new WebServerProcess();
			oldContext = SynchronizationContext.Current;
			// With AutoInstall off, creating WinForms controls does not replace the context set on
			// the next line.
			WindowsFormsSynchronizationContext.AutoInstall = false;
			SynchronizationContext.SetSynchronizationContext(new ControlContext());
		}

		[OneTimeTearDown]
		public void Stop() {
			SynchronizationContext.SetSynchronizationContext(oldContext);
			WindowsFormsSynchronizationContext.AutoInstall = true;
			web.Dispose();
			ServiceTests.StopService(service);
			if (form != null) {
				form.Close();
			}
		}

		[TearDown]
		public void CloseWizard() {
			if (wizard != null) {
				wizard.Dispose();
			}
		}

		[Test, Order(1)]
		public void SetupUserFindsRegionCardsNetworksAndGuideChannels() {
			Open();
			Next("locationPage");
			Assert.IsTrue(FrontEndTests.WaitUntil(() => Find<ComboBox>("cboRegion").Items.Count > 0, 20), "regions listed");
			Next("captureCardPage");
			// The tuner file defines two cards.
			Assert.AreEqual(2, ((ListView)Find<Control>("cardConfiguration").Controls["lstCards"]).Items.Count, "cards");
			Next("scanTypePage");
			Assert.IsTrue(Find<CheckBox>("radExpressScan").Checked);
			Next("scanPage");
			// The scan is done once Next is enabled again, which may take up to 90.
			Assert.IsTrue(FrontEndTests.WaitUntil(() => Page("scanPage").NextButtonEnabled != eWizardButtonState.False, 90), "scan done");
			List<string> found = new List<string>();
			foreach (ListViewItem item in Find<ListView>("lstScanFeedback").Items) {
				found.Add(item.Text);
			}
			CollectionAssert.IsSubsetOf(new[] { "Stand-in One" }, found);

			Next("dataSourcePage");
			Button xmlTv = null;
			// The XMLTV choice is the button whose Tag holds the GathererSettings for
			// XmlTvGatherer. If none matches, xmlTv stays null and the click below throws.
			foreach (Control choice in Find<Control>("panGathererChoices").Controls) {
				RegionSettingsUtil.GathererSettings settings = choice.Tag as RegionSettingsUtil.GathererSettings;
				if (settings != null && settings.GathererType == typeof(XmlTvGatherer).FullName) {
					xmlTv = (Button)choice;
				}
			}
			xmlTv.PerformClick();
			// Choosing a source moves straight to the automatic setup page, with no Next press.
			Assert.AreSame(Page("autoDataSetupPage"), Wizard.SelectedPage);
			Assert.IsTrue(FrontEndTests.WaitUntil(() => Page("autoDataSetupPage").NextButtonEnabled != eWizardButtonState.False, 30), "guide channels found");
			// Checking this option brings up the channel mappings page next.
			Find<CheckBox>("radSpecialiseChannelMappings").Checked = true;
			Next("channelMappingsPage");
			Next("recorderPage");
			Next("finishPage");
			Button(wizard, "Finish").PerformClick();

			Assert.AreEqual("Stand-in Region", UserSettings.Current.Region);
			Assert.AreEqual(2, UserSettings.Current.Networks.Count, "networks");
			Channel one = UserSettings.Current.Channels.Find(c => c.Title == "Stand-in One");
			Assert.AreEqual("Stand-in One", one.DefaultService.Name);
			// A fresh UserSettings is initialised to show that the networks were saved, not only
			// held in memory.
			UserSettings saved = new UserSettings();
			saved.Initialise();
			Assert.AreEqual(UserSettings.Current.Networks.Count, saved.Networks.Count, "networks saved");
			Assert.IsTrue(DataInputModule.Current.Gatherers.Exists(g => g is XmlTvGatherer), "gatherer added");
		}

		[Test, Order(2)]
		public void AManualScanNeedsAFrequency() {
			Open();
			Next("locationPage");
			Assert.IsTrue(FrontEndTests.WaitUntil(() => Find<ComboBox>("cboRegion").Items.Count > 0, 20), "regions listed");
			Next("captureCardPage");
			Next("scanTypePage");
			Find<CheckBox>("radManualScan").Checked = true;
			// The timer runs while the message box's modal loop runs, so it can record and close
			// any modal window other than the wizard and the main form. Otherwise NavigateNext
			// would not return.
			Form shown = null;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 200;
			timer.Tick += delegate {
				foreach (Form open in Application.OpenForms) {
					if (open != wizard && open != form && open.Modal) {
						shown = open;
						open.Close();
						return;
					}
				}
			};
			timer.Start();
			Wizard.NavigateNext();
			timer.Dispose();
			Assert.IsNotNull(shown, "the wizard says so");
			Assert.AreSame(Page("scanTypePage"), Wizard.SelectedPage, "and stays");
		}

		private void Open() {
			wizard = new SetupUserWizard();
			Find<ErrorReporter>("reporter").Url = web.BaseUrl + "MelvaTec/Service.asmx";
			wizard.Show();
			FrontEndTests.Pump(200);
		}

		private Wizard Wizard {
			get { return (Wizard)wizard.Controls[0]; }
		}

		/// <summary>
		/// Reads a private SetupUserWizard field by name. A wrong name or type throws.
		/// </summary>
		private T Find<T>(string field) {
			return (T)typeof(SetupUserWizard).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
		}

		private WizardPage Page(string name) {
			return Find<WizardPage>(name);
		}

		/// <summary>
		/// The wizard's button of that text.
		/// </summary>
		private static Button Button(Control parent, string text) {
			// Searches depth first through nested controls and returns the first button with that
			// exact text, or null.
			foreach (Control child in parent.Controls) {
				Button found = child is Button && child.Text == text ? (Button)child : Button(child, text);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Presses Next and waits for the named page.
		/// </summary>
		private void Next(string page) {
			Wizard.NavigateNext();
			Assert.IsTrue(FrontEndTests.WaitUntil(() => Wizard.SelectedPage == Page(page), 20), page);
			// Extra pumping lets the new page finish loading before the next step.
			FrontEndTests.Pump(200);
		}
	}
}
