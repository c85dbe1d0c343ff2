/*
 * The application's main window. It holds the schedule and other content controls in a fill-docked
 * panel, a ribbon that modules can extend with tabs and bars, a File menu with recent recordings,
 * a collapsible details panel and a status bar. The constructor publishes the instance through the
 * static Current, which lets modules call AddContentControl, AddMenuItem, GetRibbonPanel,
 * GetRibbonBar and the status methods. Closing stops the grid thread and shuts down every module
 * through ModuleManager. Minimising can hide the window to the tray icon, and RemoteShow brings it
 * back from another thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec.Controls;
using MelvaTec.Data;
using MelvaTec.Modules;
using MelvaTec.Modules.Configuration;
using MelvaTecCommon;
using Timer=System.Windows.Forms.Timer;
using System.Runtime.InteropServices;
using MelvaTec.Forms;

namespace MelvaTec {
	/// <summary>
	/// Main application form.
	/// </summary>
	public partial class MainForm : Office2007RibbonForm, IRemoteControlledForm {
		/// <summary>
		/// Text of the designer's guide tab.
		/// </summary>
		public const string GuideRibbonPanel = "TV Guide";

		/// <summary>
		/// Set in the constructor, so if more than one MainForm is created the newest wins.
		/// </summary>
		private static MainForm current;
		/// <summary>
		/// Created enabled with a 500 ms interval; it stops itself on the first tick while the form
		/// is visible.
		/// </summary>
		private readonly Timer trayVisibleTimer;
		/// <summary>
		/// The state seen at the previous size change, so that OnSizeChanged can tell a move into
		/// Minimized from later resizes.
		/// </summary>
		private FormWindowState lastWindowState;
		/// <summary>
		/// Filled by AddContentControl, with one menu item per content control.
		/// </summary>
		private readonly Dictionary<Control, ToolStripMenuItem> contentControlMenus;
		private Control currentContentControl;

		/// <summary>
		/// Ribbon panels made by GetRibbonPanel, keyed by tab text; the designer's panels are not
		/// in it.
		/// </summary>
		private readonly Dictionary<string, RibbonPanel> ribbonPanels;
		
		/// <summary>
		/// Rebuilt each time the File menu opens.
		/// </summary>
		private readonly List<ButtonItem> recentItems;

		/// <summary>
		/// Height the details panel had when it was collapsed, added back to the form on expand;
		/// zero while the panel is expanded.
		/// </summary>
		private int showDetailsPanelHeight;
		/// <summary>
		/// The message shown when the error count in the status bar is clicked.
		/// </summary>
		private string errorCountMessage;

		/// <summary>
		/// Used by RemoteShow to bring the window to the front.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// Creates a new instance of MainForm.
		/// </summary>
		public MainForm() {
			current = this;
			InitializeComponent();
			// Normal until OnLoad reads the real state.
			lastWindowState = FormWindowState.Normal;
			contentControlMenus = new Dictionary<Control, ToolStripMenuItem>();
			ribbonPanels = new Dictionary<string, RibbonPanel>();
			recentItems = new List<ButtonItem>();
			trayVisibleTimer = AddTimer(500, trayVisibleTimer_Tick);
		}

		/// <summary>
		/// Gets the application's instance of MainForm.
		/// </summary>
		public static MainForm Current {
			get { return current; }
		}

		#region Private methods

		private string GetShortVersion() {
			// The executing assembly's four-part version; "Unknown" covers a null Version.
			Version rev = Assembly.GetExecutingAssembly().GetName().Version;
			if (rev != null) {
				return rev.ToString();
			}

			return "Unknown";
		}

		// Ensures the form gets minimized correctly
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Records the starting state, so a form that starts minimised is not treated as newly
			// minimised on its first size change.
			lastWindowState = WindowState;
		}

		protected override void OnCreateControl() {
			base.OnCreateControl();
			// Make sure the timer only starts once the form's window is created:
			trayVisibleTimer.Start();
		}

		protected override void OnClosing(CancelEventArgs e) {
			base.OnClosing(e);
		}

		/// <summary>
		/// Handles shutting down the app.
		/// </summary>
		protected override void OnClosed(EventArgs e) {
			trayVisibleTimer.Stop();
			// The timer and the grid's calculation thread stop before the modules are shut down.
			EpgGridControl.StopCalculationThread();

			// Allow the module manager to shutdown the modules
			ModuleManager.Current.Shutdown();

			// We must also remove the reference to the GuideForm here,
			// otherwise we can possibly get an ObjectDisposedException thrown
			// because it is still being updated after the MainForm is disposed.
			GuideForm.Current = null;
			base.OnClosed(e);
		}

		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);

			// minimize to tray
			if (lastWindowState != WindowState && WindowState == FormWindowState.Minimized) {
				// Only the change into Minimized hides the window: going from Normal to Minimized
				// hides it, while a later resize when already minimised does not, because
				// lastWindowState is then Minimized.
				if (Program.Settings.MinimiseToTray) {
					Hide();
				}
			}

			lastWindowState = WindowState;
		}

		#endregion

		#region IRemoteControlledForm Members
		public void RemoteShow() {
			if (InvokeRequired) {
				// Invoke runs the call on the UI thread and waits for it; the repeated call then
				// finds InvokeRequired false.
				Invoke(new MethodInvoker(RemoteShow));
				return;
			}
			// The window is brought to the front first; only a minimised window is also shown and
			// restored to Normal.
			SetForegroundWindow(Handle);
			if (WindowState == FormWindowState.Minimized) {
				Show();
				WindowState = FormWindowState.Normal;
			}
		}

		#endregion
		
		public Timer AddTimer(int refreshRate, EventHandler handler) {
			Timer result = new Timer();
			// The timer is enabled before it is returned, so it starts ticking at once on the
			// creating thread's message loop.
			result.Interval = refreshRate;
			result.Tick += handler;
			result.Enabled = true;
			return result;
		}

		public ToolStripContainer ToolStripContainer {
			// Always null.
			get { return null; }
		}

		public Schedule Schedule {
			get { return schedule; }
		}

		public RibbonControl Ribbon {
			get { return ribbonControl; }
		}

		/// <summary>
		/// The Debug menu of the File menu.
		/// </summary>
		public ButtonItem DebugMenu {
			get { return mnuDebug; }
		}

		/// <summary>
		/// The guide data bar of the TV Guide tab.
		/// </summary>
		public RibbonBar NormelorToolbar {
			get { return ribbonBarGuideData; }
		}

		/// <summary>
		/// Shows in the status bar that background work of progressInfo runs.
		/// </summary>
		public void StartTaskbarProgress(ProgressInfo progressInfo) {
			// Null or empty Text falls back to a fixed message.
			lblStatus.Text = string.IsNullOrEmpty(progressInfo.Text) ? "Updating the guide data..." : progressInfo.Text;
		}

		/// <summary>
		/// Clears the status bar's note of the work of progressInfo.
		/// </summary>
		public void StopTaskbarProgress(ProgressInfo progressInfo) {
			// Clears the status text no matter which progressInfo is passed.
			lblStatus.Text = "";
		}

		/// <summary>
		/// Shows text as the error count in the status bar; a click on it shows message.
		/// </summary>
		public void SetErrorCount(string text, string message) {
			mnuErrorCount.Text = text;
			errorCountMessage = message;
		}

		#region Event handlers

		private void cmdGoNow_Click(object sender, EventArgs e) {
			schedule.JumpTo(DateTime.Now);
		}

		private void cmdGoTonight_Click(object sender, EventArgs e) {
			DateTime now = DateTime.Now;
			// Before 20:00 it jumps to 20:00 today, so 14:30 jumps to 20:00; from 20:00 on it
			// jumps to the current time.
			if (now.Hour < 20) {
				schedule.JumpTo(now.Date.Add(new TimeSpan(20, 0, 0)));
			} else {
				schedule.JumpTo(now);
			}
		}

		private void mnuJumpForward24_Click(object sender, EventArgs e) {
			// Moves from the schedule's current time, not from the clock.
			schedule.JumpTo(schedule.CurrentTime.AddHours(24));
		}

		private void mnuJumpBack24_Click(object sender, EventArgs e) {
			schedule.JumpTo(schedule.CurrentTime.AddHours(-24));
		}

		private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e) {
			// Setting the state before Show brings a window hidden while minimised back at its
			// normal size.
			WindowState = FormWindowState.Normal;
			Show();
		}

		private void mnuToolsConfiguration_Click(object sender, EventArgs e) {
			// Show the options dialog (ConfigurationDialog, once ConfigForm); its StartPosition is
			// CenterParent so it will show up on top of the main form.
			ConfigurationDialog.Show(null);
		}

		private void mnuFileSetupUser_Click(object sender, EventArgs e) {
			new SetupUserWizard().ShowDialog(this);
		}

		private void mnuFileExit_Click(object sender, EventArgs e) {
			// Hide the tray icon so that it disappears after the app closes
			// Otherwise it will remain as a useless icon till people hover
			// over it
			notifyIcon.Visible = false;
			Close();
		}

		#endregion

		public ToolStripMenuItem AddContentControl(string name, Control c, Image viewImage) {
			paddingPanel.SuspendLayout();
			// The control is docked to fill, so whichever one is in front covers the others.
			paddingPanel.Controls.Add(c);
			paddingPanel.ResumeLayout(false);

			c.Dock = DockStyle.Fill;

			ButtonItem item = new ButtonItem();
			item.Text = name;
			item.Style = eDotNetBarStyle.Office2007;
			item.Tag = c;
			viewRibbonBar.Items.Add(item);
			// Each new view button starts checked.
			item.Checked = true;
			item.Click += cmdView_Click;

			// This menu item is only stored and returned; the method adds it to no menu, and it
			// starts unchecked.
			ToolStripMenuItem menuItem = new ToolStripMenuItem();
			menuItem.Text = name;
			menuItem.Padding = new Padding(5);
			menuItem.TextAlign = ContentAlignment.MiddleLeft;
			menuItem.CheckOnClick = true;
			menuItem.Checked = false;
			menuItem.Image = viewImage;
			menuItem.ImageScaling = ToolStripItemImageScaling.None;
			// Assigning through the indexer replaces any earlier item for the same control.
			contentControlMenus[c] = menuItem;
			return menuItem;
		}

		private void cmdView_Click(object sender, EventArgs e) {
			// The button's Tag must be the content control set by AddContentControl; bringing that
			// control to the front of paddingPanel shows it over the other fill-docked controls.
			ButtonItem item = (ButtonItem)sender;
			item.CheckOnClick = true;
			item.Checked = true;
			((Control)item.Tag).BringToFront();
		}

		public void ShowContentControl(Control c) {
			// Asking for the current control again does nothing; otherwise the previous control is
			// hidden and the View tab is selected. c must not be null.
			if (c != currentContentControl) {
				if (currentContentControl != null) {
					currentContentControl.Hide();
				}
				currentContentControl = c;
				currentContentControl.Show();

				viewRibbonTab.Checked = true;
			}
		}

		public ButtonItem AddMenuItem(string text, EventHandler handler) {
			return AddMenuItem(text, handler, null);
		}

		public ButtonItem AddMenuItem(string text, EventHandler handler, Image image) {
			return AddMenuItem(text, handler, image, -1);
		}

		public ButtonItem AddMenuItem(string text, EventHandler handler, Image image, int index) {
			ItemContainer addToMenu = mnuLeftContainer;
			if (index == -1) {
				// An index of -1 inserts before the last item: with Setup User, Register, Debug
				// and About, the new item goes in at 3, above About; an empty container gives 0.
				index = Math.Max(0, addToMenu.SubItems.Count - 1);
			}
			ButtonItem item = new ButtonItem();
			item.Text = text;
			item.Image = image;
			item.ButtonStyle = eButtonStyle.ImageAndText;
			item.Click += handler;
			addToMenu.SubItems.Insert(index, item);
			// Each call also adds a button to the View ribbon bar, and that button, not the menu
			// item, is returned.
			return AddButton(viewRibbonBar, text, image, handler);
		}

		public static ButtonItem AddButton(RibbonBar bar, string text, Image image, EventHandler handler) {
			ButtonItem item = new ButtonItem();
			item.Text = text;
			item.Image = image;
			item.Style = eDotNetBarStyle.Office2007;
			item.Click += handler;
			item.CheckOnClick = true;
			// These buttons carry "repbu" as Tag, unlike content-view buttons, whose Tag is their
			// control.
			item.Tag = "repbu";
			bar.Items.Add(item);
			return item;
		}

		public RibbonPanel GetRibbonPanel(string text) {
			RibbonTabItem tabItem;
			return GetRibbonPanel(text, out tabItem);
		}

		public RibbonPanel GetRibbonPanel(string text, out RibbonTabItem tab) {
			RibbonPanel result;
			// For a cached panel, the tab is found by looking for the ribbon item whose Panel is
			// that panel; tab is null if none is found.
			if (ribbonPanels.ContainsKey(text)) {
				result = ribbonPanels[text];
				foreach (BaseItem item in ribbonControl.Items) {
					RibbonTabItem tabItem = item as RibbonTabItem;
					if (tabItem != null && tabItem.Panel == result) {
						tab = tabItem;
						return result;
					}
				}
				tab = null;
				return result;
			}

			tab = new RibbonTabItem();
			// A new panel holds one GroupPanel and starts hidden; it is cached under its text
			// before it joins the ribbon, so later calls with the same text return it.
			tab.Name = "";
			tab.Text = text;
			tab.Checked = false;

			GroupPanel groupPanel = new GroupPanel();
			groupPanel.CanvasColor = System.Drawing.Color.FromArgb(250, 244, 220);
			groupPanel.ColorSchemeStyle = eDotNetBarStyle.Office2007;
			groupPanel.Dock = DockStyle.Fill;
			groupPanel.Name = "HomePanel";

			groupPanel.DrawTitleBox = false;

			result = new RibbonPanel();
			result.ColorSchemeStyle = eDotNetBarStyle.Office2007;
			result.Controls.Add(groupPanel);
			result.Dock = DockStyle.Fill;
			result.Location = new Point(0, 81);
			result.Name = text + "RibbonPanel";
			result.Padding = new Padding(0, 0, 100, 0);
			result.Size = new Size(960, 94);
			result.Visible = false;

			ribbonPanels[text] = result;
			ribbonControl.SuspendLayout();
			ribbonControl.Controls.Add(result);
			tab.Panel = result;
			ribbonControl.Items.Add(tab);
			// ResumeLayout(true) lays out the ribbon again at once with the new tab.
			ribbonControl.ResumeLayout(true);
			return result;
		}


		public RibbonBar GetRibbonBar(string panelText, string text) {
			RibbonTabItem tabItem;
			RibbonPanel panel = GetRibbonPanel(panelText, out tabItem);
			// Expects the panel's first control to be the GroupPanel made by GetRibbonPanel, and
			// each child of that to be a GroupPanel whose first control is the RibbonBar; a newly
			// made panel has no such children, so the method returns null.
			Control.ControlCollection controls = panel.Controls[0].Controls;
			foreach (GroupPanel groupPanel in controls) {
				if (groupPanel.Text == text) {
					return (RibbonBar)groupPanel.Controls[0];
				}
			}
			return null;
		}

		private void trayVisibleTimer_Tick(object sender, EventArgs args) {
			if (Visible) {
				// Until the form is visible the timer keeps ticking every 500 ms.
				trayVisibleTimer.Stop();
			}
		}

		public override object InitializeLifetimeService() {
			// In .NET remoting a null lease means the object lives as long as its AppDomain.
			return null;
		}

		private void mainMenuButton_PopupOpen(object sender, PopupOpenEventArgs e) {
			// Runs on every opening, so the list reflects recordings added, ended or deleted since
			// the last one.
			PopulateRecentRecordings();
		}

		private void PopulateRecentRecordings() {
			// The recent items are the ten latest recordings that have ended and whose file is there.
			List<Recording> ended = new List<Recording>(RecordingModule.Current.Recordings).FindAll(delegate(Recording r) {
				return (r.Status == CalneRix.RecordingStatus.Success || r.EndTime + r.PostBuffer < DateTime.Now) && File.Exists(r.Target);
			});
			// Sorted newest start time first; GetRange then keeps at most ten, so 14 matches give
			// the 10 latest.
			ended.Sort(delegate(Recording a, Recording b) { return b.StartTime.CompareTo(a.StartTime); });
			recentItems.Clear();
			foreach (Recording recording in ended.GetRange(0, Math.Min(10, ended.Count))) {
				AddRecentRecordingMenuItem(recording, recording.Target);
			}
			// The header label is put back first, and the whole group is hidden when no recording
			// qualifies.
			mnuRecentContainer.SubItems.Clear();
			mnuRecentContainer.SubItems.Add(labelItem8);
			foreach (ButtonItem item in recentItems) {
				mnuRecentContainer.SubItems.Add(item);
			}
			mnuRecentContainer.Visible = recentItems.Count > 0;
		}

		/// <summary>
		/// An item named after the recording, with Play (Tag: the file) and Delete (Tag: the recording).
		/// </summary>
		private void AddRecentRecordingMenuItem(Recording recording, string target) {
			ButtonItem item = new ButtonItem();
			// "g" is the current culture's general short date and time pattern.
			item.Text = string.Format("{0} ({1:g})", recording.Title, recording.StartTime);
			ButtonItem play = new ButtonItem();
			play.Text = "Play";
			play.Tag = target;
			play.Click += cmdRecentRecording_Click;
			ButtonItem delete = new ButtonItem();
			delete.Text = "Delete";
			delete.Tag = recording;
			delete.Click += cmdDeleteRecentRecording_Click;
			item.SubItems.AddRange(new BaseItem[] { play, delete });
			recentItems.Add(item);
		}

		private static void cmdRecentRecording_Click(object sender, EventArgs e) {
			// Tag holds the file path set in AddRecentRecordingMenuItem.
			RecordingModule.Play((string)((ButtonItem)sender).Tag);
		}

		/// <summary>
		/// Deletes the file and forgets the recording.
		/// </summary>
		private static void cmdDeleteRecentRecording_Click(object sender, EventArgs args) {
			Recording recording = (Recording)((ButtonItem)sender).Tag;
			// The file is deleted first, so if that throws the recording stays in the module.
			File.Delete(recording.Target);
			RecordingModule.Current.RemoveRecording(recording);
		}

		private void showDetailsPanel_ExpandedChanging(object sender, ExpandedChangeEventArgs e) {
			if (e.Expanding) {
				// Expanding grows the form by the height saved on collapse, then resets the saved
				// height to zero.
				Height += showDetailsPanelHeight;
				showDetailsPanelHeight = 0;
			} else {
				// Collapsing cancels the panel's own collapse, saves the panel's height, sets it
				// to zero and shrinks the form by that amount, so a 160-pixel panel makes the form
				// 160 pixels shorter.
				e.Cancel = true;
				showDetailsPanelHeight = showDetailsPanel.Height;
				showDetailsPanel.PerformLayout(); // stop flicker!
				showDetailsPanel.Tag = this;
				showDetailsPanel.Height = 0;
				showDetailsPanel.Tag = null;
				Height -= showDetailsPanelHeight;
			}
		}

		private void mnuGetModuleVersion_Click(object sender, EventArgs e) {
			string moduleName = mnuGetModuleVersion.Text;
			// Only the text before the first ")" is used, so "Core) x" gives "Core"; empty text
			// matches the first loaded assembly.
			int end = moduleName.IndexOf(")");
			if (end >= 0) {
				moduleName = moduleName.Substring(0, end);
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				AssemblyName name = assembly.GetName();
				if (name.Name.StartsWith(moduleName)) {
					Version ver = name.Version;
					DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0, 0);
					// This reads Build as days since 1 January 2000 and Revision as half-seconds
					// since midnight, the automatic version scheme; Revision 21600 gives 43200
					// seconds, which is 12:00:00.
					dt = dt.AddDays(ver.Build);
					dt = dt.AddSeconds(ver.Revision * 2);
					MessageBoxEx.Show(moduleName + Environment.NewLine + String.Format("Version {0}.{1}.{2}-{3}", ver.Major, ver.Minor, ver.Build, ver.Revision) + " (" + dt.ToShortDateString() + " " + dt.ToLongTimeString() + ")");
					// Only the first matching assembly is shown.
					break;
				}
			}
		}

		private void mnuAbout_Click(object sender, EventArgs e) {
			// Shows the window text together with the assembly's full version.
			MessageBoxEx.Show(Text + Environment.NewLine + "Version " + GetShortVersion(), "About");
		}

		private void mnuRegister_Click(object sender, EventArgs e) {
			ModuleManager.Current.GetModule<LicensingModule>().ShowRegistrationForm();
		}

		private void mnuErrorCount_Click(object sender, EventArgs e) {
			// Empty text means there is no error count, so nothing is shown.
			if (mnuErrorCount.Text == "") {
				return;
			}
			MessageBoxEx.Show(errorCountMessage, mnuErrorCount.Text);
		}

		private void mainMenuButton_DoubleClick(object sender, EventArgs e) {
			// A double click toggles Register, and Setup User follows it.
			mnuRegister.Visible = !mnuRegister.Visible;
			mnuSetupUser.Visible = this.mnuRegister.Visible;
		}

		private void ribbonBarJumpTo_LaunchDialog(object sender, EventArgs e) {
			// The dialog launcher only refreshes the jump-to items.
			jumpToContainer.Refresh();
		}
	}
}
