namespace MelvaTec.Controls {
	partial class ConfigurationDialog {

		private System.ComponentModel.IContainer components = null;
		private DescriptionListBox lstModules;
		private DevComponents.DotNetBar.ItemPanel tabNames;
		private DevComponents.DotNetBar.ButtonItem cmdPlugins;
		private DevComponents.DotNetBar.LabelItem lblSeparator;
		private DevComponents.DotNetBar.ButtonX cmdOK;
		private DevComponents.DotNetBar.ButtonX cmdCancel;
		private DevComponents.DotNetBar.ButtonX cmdApply;
		private DevComponents.DotNetBar.PanelEx configControlPanel;
		private DevComponents.DotNetBar.PanelEx panelHeader;
		private System.Windows.Forms.PictureBox pictureBox1;
		private DevComponents.DotNetBar.Controls.ReflectionLabel lblHeader;
	}
}
