using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using MelvaTec.Properties;

namespace MelvaTec.Controls {
	/// <summary>
	/// Shows a dialog of configurations that can be edited
	/// </summary>
	public partial class ConfigurationDialog : DevComponents.DotNetBar.Office2007Form
	{
		private List<ButtonItem> buttons;
		private List<IConfigurationControl> controls;
		/// <summary>
		/// Initialisation parameters are grouped by configuration type, then by parameter name, so
		/// each page type gets its own map.
		/// </summary>
		private Dictionary<Type, Dictionary<string, object>> initialisationParameters; 
		/// <summary>
		/// The page is chosen by configuration type rather than by instance, so the selection can
		/// be made before any page control exists.
		/// </summary>
		private Type selectedConfigType;

		private Control moduleControl;

		public ConfigurationDialog() {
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

		public static DialogResult Show(Type configType) {
			return new DialogResult();
		}

		protected override void OnCreateControl()
		{
		}

		/// <summary>
		/// Sets or sets the type of the configuration we want to check
		/// </summary>
		public Type SelectedConfigType
		{
			get { return null; }
			set { }
		}

        /// <summary>
        /// Parameters are given per configuration type and are kept in the map declared above.
        /// </summary>
        public void SetParameters(Type type, Dictionary<string, object> parameters)
		{
		}

		private void LoadConfigurationControls()
		{
		}

		private void CreateConfigButton(Control config)
		{
		}

		private void tabButton_Click(object sender, EventArgs args)
		{
		}

		private void configControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		private void cmdOK_Click(object sender, EventArgs e)
		{
		}

		private void cmdApply_Click(object sender, EventArgs e)
		{
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
		}

		#endregion
	}
}
