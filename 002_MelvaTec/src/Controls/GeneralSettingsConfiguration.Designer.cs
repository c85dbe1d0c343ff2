namespace MelvaTec.Controls {
	partial class GeneralSettingsConfiguration {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private DevComponents.DotNetBar.Controls.CheckBoxX chkMinimiseToTray;
		private DevComponents.DotNetBar.Controls.CheckBoxX chkCheckForUpdates;
		private DevComponents.DotNetBar.LabelX lblMinimiseToTray;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.DotNetBar.Controls.Slider sliderDragRate;
		private DevComponents.DotNetBar.LabelX labelX3;
		private DevComponents.DotNetBar.Controls.CheckBoxX chkPrerelease;
        private DevComponents.DotNetBar.LabelX lblCheckFrequencyDescription;
        private TimeSpanPicker tspCheckFrequency;
        private DevComponents.DotNetBar.LabelX lblCheckFrequency;
		private DevComponents.DotNetBar.Controls.Slider sliderFontSize;
		private DevComponents.DotNetBar.LabelX lblFontSize;
	}
}
