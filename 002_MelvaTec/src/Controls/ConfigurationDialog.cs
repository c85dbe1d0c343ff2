/*
 * Builds a modal options window with a column of page buttons on the left, a header, a panel that
 * shows one page at a time, and OK, Cancel and Apply buttons. The constructor fills the plug-in
 * list with every module, recorder and gatherer. The pages are built later, when the form first
 * creates its control. Each page that implements IConfigurationControl receives the parameters
 * stored by SetParameters, reports changes through PropertyChanged and gets a button.
 * SelectedConfigType picks the shown page by its runtime type, and Apply stays enabled while any
 * page is dirty.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using MelvaTec.Modules;
using MelvaTec.Modules.Configuration;
using MelvaTec.Properties;
using MelvaTec.Utilities;

namespace MelvaTec.Controls {
	/// <summary>
	/// Shows a dialog of configurations that can be edited
	/// </summary>
	public partial class ConfigurationDialog : DevComponents.DotNetBar.Office2007Form
	{
		/// <summary>
		/// Page buttons in creation order; the Plug-ins button is not in this list, so it can never
		/// be chosen by type.
		/// </summary>
		private List<ButtonItem> buttons;
		private List<IConfigurationControl> controls;
		/// <summary>
		/// Keyed by the exact runtime type of a page; read only once, while the pages are built.
		/// </summary>
		private Dictionary<Type, Dictionary<string, object>> initialisationParameters; 
		private Type selectedConfigType;

		private Control moduleControl;

		public ConfigurationDialog() {
			InitializeComponent();
			buttons = new List<ButtonItem>();
			controls = new List<IConfigurationControl>();
			initialisationParameters = new Dictionary<Type, Dictionary<string, object>>();

			// The plug-ins: every module, recorder and gatherer
			foreach (IModule module in ModuleManager.Current.Modules)
				lstModules.Add(new DescriptionListBox.TypeDescriptionItem(module.GetType()));
			// Recorders are found through attributes on the assemblies, not through live
			// instances.
			foreach (RecorderAttribute recorder in Program.FindAssemblyAttributes<RecorderAttribute>())
				lstModules.Add(new DescriptionListBox.TypeDescriptionItem(recorder.Type));
			foreach (Type gatherer in DataInputModule.Current.AvailableGatherers)
				lstModules.Add(new DescriptionListBox.TypeDescriptionItem(gatherer));
		}

		/// <summary>
		/// A dialog for one module's options page.
		/// </summary>
		public ConfigurationDialog(Control moduleControl) : this() {
			this.moduleControl = moduleControl;
		}

		/// <summary>
		/// The module's options page this dialog was made for.
		/// </summary>
		public Control ModuleControl {
			get { return moduleControl; }
		}

		/// <summary>
		/// Shows the options over the main window with the page of the given type (or the first)
		/// selected.
		/// </summary>
		public static DialogResult Show(Type configType) {
			// The using block disposes the dialog after ShowDialog returns, and Dispose also
			// disposes every page.
			using (ConfigurationDialog dialog = new ConfigurationDialog()) {
				dialog.SelectedConfigType = configType;
				// The setter above ran before any buttons existed, so it only stored the type; the
				// page is chosen in OnCreateControl.
				return dialog.ShowDialog(MainForm.Current);
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Building the pages here rather than in the constructor lets SetParameters and
			// SelectedConfigType calls made after construction still take effect.
			LoadConfigurationControls();
		}

		/// <summary>
		/// Sets or sets the type of the configuration we want to check
		/// </summary>
		public Type SelectedConfigType
		{
			get { return selectedConfigType; }
			set
			{
				selectedConfigType = value;
				// Until LoadConfigurationControls has run, the type is only stored; the
				// reassignment at the end of that method applies it.
				if (buttons.Count == 0)
					return;
				// Matches the exact type, so a subclass or a null value finds nothing and falls
				// back to the first page.
				ButtonItem button = buttons.Find(delegate(ButtonItem b) { return b.Tag.GetType() == value; });
				// The handler is called directly and overwrites selectedConfigType with the shown
				// page's type, so a failed match stores the first page's type instead.
				tabButton_Click(button ?? buttons[0], EventArgs.Empty);
			}
		}

        public void SetParameters(Type type, Dictionary<string, object> parameters)
		{
			initialisationParameters[type] = parameters;
		}

		/// <summary>
		/// The pages: the general settings and every other module's page, the recorder's and the
		/// channels. Each gets its parameters and a button before the chosen page is shown.
		/// </summary>
		private void LoadConfigurationControls()
		{
			List<Control> pages = new List<Control>();
			foreach (IModule module in ModuleManager.Current.Modules)
				pages.Add(module.GetConfig());
			pages.Add(RecordingModule.Current.Recorder.GetConfiguration());
			pages.Add(new ChannelsConfiguration(UserSettings.Current.Channels, UserSettings.Current.Networks));

			foreach (Control page in pages)
			{
				IConfigurationControl config = page as IConfigurationControl;
				if (config == null)
					continue;
				Dictionary<string, object> parameters;
				// With no entry, parameters is left null, and Initialise receives null.
				initialisationParameters.TryGetValue(page.GetType(), out parameters);
				config.Initialise(parameters);
				config.PropertyChanged += configControl_PropertyChanged;
				controls.Add(config);
				// A page that is not IConfigurationControl is skipped, so it gets no button, is
				// never saved and is not disposed by Dispose.
				CreateConfigButton(page);
			}
			SelectedConfigType = selectedConfigType;
		}

		/// <summary>
		/// A page button goes above the separator and the Plug-ins button.
		/// </summary>
		private void CreateConfigButton(Control config)
		{
			ButtonItem button = new ButtonItem();
			button.Text = NameAttribute.GetName(config.GetType());
			button.Tag = config;
			button.Click += tabButton_Click;
			// The designer placed the separator and Plug-ins at indices 0 and 1, so inserting at
			// buttons.Count keeps pages above them in order; with two pages already present, the
			// third goes to index 2 and pushes the separator to 3.
			tabNames.Items.Insert(buttons.Count, button);
			buttons.Add(button);
		}

		/// <summary>
		/// Shows the button's page (the plug-ins list for Plug-ins) under the header.
		/// </summary>
		private void tabButton_Click(object sender, EventArgs args)
		{
			ButtonItem selected = (ButtonItem)sender;
			Control page = (Control)selected.Tag;
			foreach (BaseItem item in tabNames.Items)
			{
				ButtonItem button = item as ButtonItem;
				if (button != null)
					button.Checked = button == selected;
			}
			// Clear detaches the old page without disposing it, so the same instance can be shown
			// again later.
			configControlPanel.Controls.Clear();
			page.Dock = DockStyle.Fill;
			configControlPanel.Controls.Add(page);
			lblHeader.Text = selected.Text;
			// The plug-in list is not a settings page, so choosing it keeps the last page type.
			if (page != lstModules)
				selectedConfigType = page.GetType();
		}

		private void configControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Checks every page rather than only the sender, so saving one page leaves Apply
			// enabled while another is still dirty.
			cmdApply.Enabled = controls.Exists(delegate(IConfigurationControl c) { return c.IsDirty; });
		}

		private void cmdOK_Click(object sender, EventArgs e)
		{
			cmdApply_Click(sender, e);
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Saves the pages with changes; each saved page raises PropertyChanged, which greys Apply.
		/// </summary>
		private void cmdApply_Click(object sender, EventArgs e)
		{
			foreach (IConfigurationControl control in controls)
				if (control.IsDirty)
					control.Save();
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null)
					components.Dispose();
				// Pages that are not currently shown are not children of the form, so they must be
				// disposed here.
				foreach (IConfigurationControl control in controls)
					((Control)control).Dispose();
				lstModules.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.lstModules = new MelvaTec.Controls.DescriptionListBox();
			this.tabNames = new DevComponents.DotNetBar.ItemPanel();
			this.lblSeparator = new DevComponents.DotNetBar.LabelItem();
			this.cmdPlugins = new DevComponents.DotNetBar.ButtonItem();
			this.cmdOK = new DevComponents.DotNetBar.ButtonX();
			this.cmdCancel = new DevComponents.DotNetBar.ButtonX();
			this.cmdApply = new DevComponents.DotNetBar.ButtonX();
			this.configControlPanel = new DevComponents.DotNetBar.PanelEx();
			this.panelHeader = new DevComponents.DotNetBar.PanelEx();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblHeader = new DevComponents.DotNetBar.Controls.ReflectionLabel();
			this.panelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// lstModules
			// 
			this.lstModules.Name = "lstModules";
			// 
			// tabNames
			// 
			this.tabNames.BackColor = System.Drawing.Color.FromArgb(221, 231, 245);
			this.tabNames.Dock = System.Windows.Forms.DockStyle.Left;
			this.tabNames.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
			this.lblSeparator,
			this.cmdPlugins});
			this.tabNames.Name = "tabNames";
			this.tabNames.Size = new System.Drawing.Size(150, 440);
			// 
			// lblSeparator
			// 
			this.lblSeparator.Name = "lblSeparator";
			this.lblSeparator.Stretch = true;
			// 
			// cmdPlugins
			// 
			this.cmdPlugins.Name = "cmdPlugins";
			this.cmdPlugins.Tag = this.lstModules;
			this.cmdPlugins.Text = "Plug-ins";
			this.cmdPlugins.Click += new System.EventHandler(this.tabButton_Click);
			// 
			// panelHeader
			// 
			this.panelHeader.BackColor = System.Drawing.Color.White;
			this.panelHeader.Controls.Add(this.lblHeader);
			this.panelHeader.Controls.Add(this.pictureBox1);
			this.panelHeader.Location = new System.Drawing.Point(150, 0);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(570, 48);
			this.panelHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Resources.ProgramIcon.ToBitmap();
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// lblHeader
			// 
			this.lblHeader.Font = new System.Drawing.Font(this.Font.FontFamily, 14F, System.Drawing.FontStyle.Bold);
			this.lblHeader.Location = new System.Drawing.Point(48, 8);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(500, 32);
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// configControlPanel
			// 
			this.configControlPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.configControlPanel.Location = new System.Drawing.Point(158, 56);
			this.configControlPanel.Name = "configControlPanel";
			this.configControlPanel.Size = new System.Drawing.Size(554, 340);
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdOK.Location = new System.Drawing.Point(476, 406);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(75, 25);
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdCancel.Location = new System.Drawing.Point(557, 406);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 25);
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdApply
			// 
			this.cmdApply.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdApply.Enabled = false;
			this.cmdApply.Location = new System.Drawing.Point(638, 406);
			this.cmdApply.Name = "cmdApply";
			this.cmdApply.Size = new System.Drawing.Size(75, 25);
			this.cmdApply.Text = "Apply";
			this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
			// 
			// ConfigurationDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(720, 440);
			this.Controls.Add(this.configControlPanel);
			this.Controls.Add(this.panelHeader);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdApply);
			this.Controls.Add(this.tabNames);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigurationDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.panelHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
