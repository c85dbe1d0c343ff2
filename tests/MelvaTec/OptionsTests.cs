/*
 * Opens File > Options, or a given page of it, and drives its controls as a user would.
 * WhenShown's timer runs each step inside the dialog's modal loop and then checks that the step
 * closed the dialog. A step's exception is stored in failure and the dialog closed, and the
 * Options helpers rethrow it after the dialog call returns. StartWindowManager runs for the
 * fixture and is killed at teardown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec;
using MelvaTec.Controls;
using MelvaTec.Modules;
using MelvaTec.Modules.Configuration;
using MelvaTec.Modules.Gatherers;
using MelvaTec.Modules.Recorders;
using NorveRa;
using NUnit.Framework;

namespace Tests.MelvaTec {
	/// <summary>
	/// File > Options and its pages, driven as a user would while the dialog is shown.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
	public class OptionsTests {
		private MainForm form;
		private Process windowManager;
		/// <summary>
		/// The first exception from a dialog step. Each Options call clears it before opening the
		/// dialog.
		/// </summary>
		private Exception failure;

		/// <summary>
		/// The modules start once per process: when FrontEndTests has run (and closed its window),
		/// a new main window stands over the same modules. Minimising needs openbox.
		/// </summary>
		[OneTimeSetUp]
		public void OpenMainWindow() {
			windowManager = FrontEndTests.StartWindowManager();
			form = ModuleManager.Current.IsInitialised ? new MainForm() : Program.Start();
			form.Show();
			FrontEndTests.Pump(300);
		}

		[OneTimeTearDown]
		public void StopWindowManager() {
			windowManager.Kill();
			windowManager.Dispose();
		}

		[Test]
		public void OptionsOpenOverTheMainWindowApplyGreysAndCancelKeeps() {
			bool before = Program.Settings.MinimiseToTray;
			List<string> pages = new List<string>();
			Options(delegate(ConfigurationDialog dialog) {
				Assert.AreSame(form, dialog.Owner);
				foreach (BaseItem item in Find<ItemPanel>(dialog, "tabNames").Items) {
					pages.Add(item.Text);
				}
				Assert.AreEqual(typeof(GeneralSettingsConfiguration), dialog.SelectedConfigType);
				Button apply = Find<Button>(dialog, "cmdApply");
				CheckBox tray = Find<CheckBox>(dialog, "chkMinimiseToTray");
				Assert.IsFalse(apply.Enabled);
				// Toggling the tray box marks the page changed, which enables Apply.
				tray.Checked = !before;
				Assert.IsTrue(apply.Enabled, "a changed page enables Apply");
				apply.PerformClick();
				Assert.IsFalse(apply.Enabled, "Apply greys after saving");
				Assert.AreEqual(!before, Program.Settings.MinimiseToTray);
				// The reverted value is never applied, because Cancel follows.
				tray.Checked = before;
				Find<Button>(dialog, "cmdCancel").PerformClick();
			});
			Assert.AreEqual(!before, Program.Settings.MinimiseToTray, "Cancel drops the change");
			// A subset check, so other pages may also exist.
			CollectionAssert.IsSubsetOf(new[] { "General", "Guide data", "Recorder", "Plug-ins" }, pages);
			Program.Settings.MinimiseToTray = before;
		}

		[Test]
		public void GeneralPageMinimiseToTrayIsSavedAndRead() {
			Options(delegate(ConfigurationDialog dialog) {
				Find<CheckBox>(dialog, "chkMinimiseToTray").Checked = false;
				Find<Button>(dialog, "cmdOK").PerformClick();
			});
			// With the tray option off, minimising must leave the window visible instead of hiding
			// it.
			form.WindowState = FormWindowState.Minimized;
			FrontEndTests.Pump(500);
			Assert.AreEqual(FormWindowState.Minimized, form.WindowState);
			Assert.IsTrue(form.Visible, "not hidden to the tray");
			form.WindowState = FormWindowState.Normal;
			FrontEndTests.Pump(300);

			bool shown = true;
			Options(delegate(ConfigurationDialog dialog) {
				shown = Find<CheckBox>(dialog, "chkMinimiseToTray").Checked;
				Find<Button>(dialog, "cmdCancel").PerformClick();
			});
			Assert.IsFalse(shown, "Options show the saved value");
			// MinimiseToTray is left on after this test.
			Program.Settings.MinimiseToTray = true;
		}

		[Test]
		public void DragRateSliderAndRateAreInverses() {
			using (GeneralSettingsConfiguration page = new GeneralSettingsConfiguration()) {
				TrackBar slider = Find<TrackBar>(page, "sliderDragRate");
				for (int value = slider.Minimum; value <= slider.Maximum; value++) {
					// Every slider position must survive the round trip to a rate and back.
					Assert.AreEqual(value, Call(page, "DragRateToSliderValue", Call(page, "SliderValueToDragRate", value)));
				}
				Assert.AreEqual(1f, Call(page, "SliderValueToDragRate", Call(page, "DragRateToSliderValue", 1f)), "the default rate");
			}
		}

		[Test]
		public void GuideDataPageAddsAndRemovesAGatherer() {
			DataInputModule module = DataInputModule.Current;
			int count = module.Gatherers.Count;
			string source = Path.Combine(Path.GetTempPath(), "guide.xml");
			File.WriteAllText(source, "<tv />");
			Options(typeof(GatherersConfiguration), delegate(ConfigurationDialog dialog) {
				// Registered before the click, so its timer is already running when the add dialog
				// opens.
				WhenShown<AddGathererDialog>(delegate(AddGathererDialog add) { Find<Button>(add, "cmdCancel").PerformClick(); });
				Find<Button>(dialog, "cmdAdd").PerformClick();
				Assert.IsFalse(Find<Button>(dialog, "cmdApply").Enabled, "Add, then Cancel, changes nothing");

				WhenShown<AddGathererDialog>(delegate(AddGathererDialog add) {
					ListBox gatherers = Find<ListBox>(add, "lstGatherers");
					// The gatherer is picked by its exact display text.
					gatherers.SelectedIndex = gatherers.FindStringExact("XmlTV Gatherer");
					Find<Button>(add, "cmdAdd").PerformClick();
				});
				Find<Button>(dialog, "cmdAdd").PerformClick();
				Find<TextBox>(dialog, "txtSource").Text = source;
				Find<Button>(dialog, "cmdOK").PerformClick();
			});
			Assert.AreEqual(count + 1, module.Gatherers.Count);
			// The new gatherer is appended, at index count.
			Assert.AreEqual(source, ((XmlTvGatherer)module.Gatherers[count]).Source);

			Options(typeof(GatherersConfiguration), delegate(ConfigurationDialog dialog) {
				// Selects the gatherer added above, at index count, to remove it.
				Find<ListBox>(dialog, "lstGatherers").SelectedIndex = count;
				Find<Button>(dialog, "cmdRemove").PerformClick();
				Find<Button>(dialog, "cmdOK").PerformClick();
			});
			Assert.AreEqual(count, module.Gatherers.Count);
		}

		[Test]
		public void RecorderPageSavesTheWorkingFolder() {
			string folder = Path.Combine(Path.GetTempPath(), "Recordings");
			Options(typeof(MelvaTecConfiguration), delegate(ConfigurationDialog dialog) {
				Find<TextBox>(dialog, "txtTargetFolder").Text = folder;
				Find<Button>(dialog, "cmdOK").PerformClick();
			});
			Assert.AreEqual(folder, RecordingModule.Current.DefaultFolder);
		}

		[Test]
		public void PluginsListModulesRecorderAndGatherers() {
			Dictionary<string, string> plugins = new Dictionary<string, string>();
			Options(delegate(ConfigurationDialog dialog) {
				ItemPanel tabs = Find<ItemPanel>(dialog, "tabNames");
				// The Plug-ins tab is an item with a non-public OnClick, so it is clicked by
				// reflection.
				typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tabs.Items["cmdPlugins"], null);
				foreach (DescriptionListBox.DescriptionItem item in Find<DescriptionListBox>(dialog, "lstModules").Items) {
					// Dictionary.Add throws on a repeated text, so every listed entry must have a
					// unique name.
					plugins.Add(item.Text, item.Description);
				}
				Find<Button>(dialog, "cmdCancel").PerformClick();
			});
			// One entry per module, one for the recorder and one per available gatherer.
			Assert.AreEqual(ModuleManager.Current.Modules.Count + 1 + DataInputModule.Current.AvailableGatherers.Count, plugins.Count);
			Assert.IsTrue(plugins.ContainsKey("recording module"));
			Assert.AreEqual("Uses the MelvaTec recording service to record shows.", plugins["MelvaTec Recorder"]);
			Assert.AreEqual("Gathers data from xmltv files.", plugins["XmlTV Gatherer"]);
		}

		[Test]
		public void ChannelMappingChecksTheSelectedServicesAndOffersEveryCheckedOneAsDefault() {
			Network network = new Network(Guid.NewGuid(), "Stand-in", new TuningInfo(506000, 8));
			foreach (string name in new[] { "One", "Two" }) {
				Service service = new DVBTService(Guid.NewGuid());
				// The two services get their names through reflection on the Name property.
				typeof(Service).GetProperty("Name").SetValue(service, name, null);
				network.Services.Add(service);
			}
			using (AdvancedChannelMapping mapping = new AdvancedChannelMapping()) {
				mapping.SelectedServices = new List<Service> { network.Services[0] };
				mapping.AvailableNetworks = new List<Network> { network };
				CheckedListBox services = Find<CheckedListBox>(mapping, "lstBroadcastChannels");
				// Only the selected service starts checked.
				CollectionAssert.AreEqual(new[] { "One" }, services.CheckedItems);

				services.SetItemChecked(1, true);
				ComboBox defaults = Find<ComboBox>(mapping, "cboDefaultChannel");
				CollectionAssert.AreEqual(new[] { "One", "Two" }, defaults.Items);
				// Checking a second service adds it to the defaults, while the selected default
				// stays "One".
				Assert.AreEqual("One", defaults.SelectedItem);
			}
		}

		/// <summary>
		/// Opens File > Options and runs the step while the dialog is shown; a failed step closes it.
		/// </summary>
		private void Options(Action<ConfigurationDialog> step) {
			failure = null;
			WhenShown(step);
			// Clicks the main window's private mnuOptions item through the non-public OnClick.
			typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(typeof(MainForm).GetField("mnuOptions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form), null);
			// Pumps briefly so that pending messages from the closed dialog are handled before the
			// failure check.
			FrontEndTests.Pump(100);
			if (failure != null) {
				throw failure;
			}
		}

		/// <summary>
		/// The options dialog opened on the page of the given type.
		/// </summary>
		private void Options(Type page, Action<ConfigurationDialog> step) {
			failure = null;
			WhenShown(step);
			// Opens the page directly, without going through the main window's menu.
			ConfigurationDialog.Show(page);
			if (failure != null) {
				throw failure;
			}
		}

		/// <summary>
		/// Runs the step on the next dialog of type T once it shows.
		/// </summary>
		private void WhenShown<T>(Action<T> step) where T : Form {
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			// Polls every 100 ms for the first visible form of type T. Disposing the timer first
			// makes the step run at most once.
			timer.Tick += delegate {
				foreach (Form open in Application.OpenForms) {
					T dialog = open as T;
					if (dialog != null && dialog.Visible) {
						timer.Dispose();
						try {
							step(dialog);
							// A step must close its dialog. Otherwise the modal call would not
							// return, so this counts as a failure.
							if (dialog.DialogResult == DialogResult.None) {
								throw new AssertionException(typeof(T).Name + " stayed open");
							}
						} catch (Exception e) {
							// Keeps the earliest failure when nested dialogs both fail. Closing
							// the dialog lets the modal call return.
							failure = failure ?? e;
							dialog.Close();
						}
						return;
					}
				}
			};
			timer.Start();
		}

		private static T Find<T>(Control parent, string name) where T : Control {
			// Searches all descendants and takes the first match. A missing name throws
			// IndexOutOfRangeException.
			return (T)parent.Controls.Find(name, true)[0];
		}

		private static object Call(object target, string method, params object[] args) {
			// Returns the private method's result boxed, so Assert.AreEqual compares the boxed
			// values.
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}
	}
}
