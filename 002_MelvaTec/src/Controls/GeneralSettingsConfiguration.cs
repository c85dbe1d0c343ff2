/*
 * A settings page that loads three preferences from Program.Settings into its controls, marks
 * itself dirty when the user changes one, and writes them back on Save. The drag rate is a float,
 * shown on an integer slider in tenths.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.Editors;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;
using MelvaTecCommon;
using MelvaTec.Utilities;

using MelvaTec.Properties;

namespace MelvaTec.Controls {
	/// <summary>
	/// Control panel for various program preferences
	/// </summary>
	[Name("General")]
	public partial class GeneralSettingsConfiguration : ConfigurationUserControl {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralSettingsConfiguration"/> class.
		/// </summary>
		public GeneralSettingsConfiguration() {
			InitializeComponent();
			chkMinimiseToTray.Checked = Program.Settings.MinimiseToTray;
			sliderDragRate.Value = DragRateToSliderValue(Program.Settings.DragRate);
			// The cast drops any fraction, so a size of 10.7 would show as 10.
			sliderFontSize.Value = (int)Program.Settings.ScheduleFontSize;
			// Setting the values above fires the change handlers wired in InitializeComponent,
			// which mark the page dirty; this resets it so a freshly opened page does not enable
			// Apply.
			SetDirty(false);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Persists the preferences held in this configuration control.
		/// </summary>
		public override void Save() {
			Program.Settings.MinimiseToTray = chkMinimiseToTray.Checked;
			Program.Settings.DragRate = SliderValueToDragRate(sliderDragRate.Value);
			Program.Settings.ScheduleFontSize = sliderFontSize.Value;
			// The base call clears the dirty flag and raises PropertyChanged, so the dialog
			// re-evaluates Apply.
			base.Save();
		}

		/// <summary>
		/// Occurs when a certain control value has been changed.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void ValueChanged(object sender, EventArgs e) {
			SetDirty(true);
		}

		private int DragRateToSliderValue(float dragRate) {
			// Math.Round rounds halves to even: 1.25 becomes 12.5, which rounds to 12.
			return (int)Math.Round(dragRate * 10);
		}

		private float SliderValueToDragRate(int sliderValue) {
			// The float divisor avoids integer division: a slider value of 7 gives 0.7, not 0, and
			// the range 1 to 50 maps to 0.1 to 5.0.
			return sliderValue / 10f;
		}

		/// <summary>
		/// Shows the chosen size beside its label.
		/// </summary>
		private void sliderFontSize_ValueChanged(object sender, EventArgs e)
		{
			lblFontSize.Text = "Guide font size: " + sliderFontSize.Value + " pt";
			SetDirty(true);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.chkMinimiseToTray = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.lblMinimiseToTray = new DevComponents.DotNetBar.LabelX();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this.sliderDragRate = new DevComponents.DotNetBar.Controls.Slider();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this.lblFontSize = new DevComponents.DotNetBar.LabelX();
			this.sliderFontSize = new DevComponents.DotNetBar.Controls.Slider();
			this.labelX3 = new DevComponents.DotNetBar.LabelX();
			this.chkCheckForUpdates = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.chkPrerelease = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.lblCheckFrequency = new DevComponents.DotNetBar.LabelX();
			this.tspCheckFrequency = new MelvaTec.Controls.TimeSpanPicker();
			this.lblCheckFrequencyDescription = new DevComponents.DotNetBar.LabelX();
			((System.ComponentModel.ISupportInitialize)(this.sliderDragRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sliderFontSize)).BeginInit();
			this.SuspendLayout();
			// 
			// chkMinimiseToTray
			// 
			this.chkMinimiseToTray.Location = new System.Drawing.Point(8, 4);
			this.chkMinimiseToTray.Name = "chkMinimiseToTray";
			this.chkMinimiseToTray.Size = new System.Drawing.Size(420, 22);
			this.chkMinimiseToTray.Text = "Minimise to the system tray";
			this.chkMinimiseToTray.CheckedChanged += new System.EventHandler(this.ValueChanged);
			// 
			// lblMinimiseToTray
			// 
			this.lblMinimiseToTray.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblMinimiseToTray.Location = new System.Drawing.Point(26, 26);
			this.lblMinimiseToTray.Name = "lblMinimiseToTray";
			this.lblMinimiseToTray.Size = new System.Drawing.Size(400, 18);
			this.lblMinimiseToTray.Text = "Double-click the tray icon to bring the window back.";
			// 
			// labelX1
			// 
			this.labelX1.Location = new System.Drawing.Point(8, 56);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(150, 22);
			this.labelX1.Text = "Guide drag rate:";
			// 
			// sliderDragRate
			// 
			this.sliderDragRate.Location = new System.Drawing.Point(160, 50);
			this.sliderDragRate.Maximum = 50;
			this.sliderDragRate.Minimum = 1;
			this.sliderDragRate.Name = "sliderDragRate";
			this.sliderDragRate.Size = new System.Drawing.Size(260, 45);
			this.sliderDragRate.TickFrequency = 5;
			this.sliderDragRate.Value = 10;
			this.sliderDragRate.ValueChanged += new System.EventHandler(this.ValueChanged);
			// 
			// labelX2
			// 
			this.labelX2.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelX2.Location = new System.Drawing.Point(26, 94);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(400, 18);
			this.labelX2.Text = "How fast the guide scrolls when it is dragged.";
			// 
			// lblFontSize
			// 
			this.lblFontSize.Location = new System.Drawing.Point(8, 126);
			this.lblFontSize.Name = "lblFontSize";
			this.lblFontSize.Size = new System.Drawing.Size(150, 22);
			this.lblFontSize.Text = "Guide font size: 9 pt";
			// 
			// sliderFontSize
			// 
			this.sliderFontSize.Location = new System.Drawing.Point(160, 120);
			this.sliderFontSize.Maximum = 20;
			this.sliderFontSize.Minimum = 6;
			this.sliderFontSize.Name = "sliderFontSize";
			this.sliderFontSize.Size = new System.Drawing.Size(260, 45);
			this.sliderFontSize.Value = 9;
			this.sliderFontSize.ValueChanged += new System.EventHandler(this.sliderFontSize_ValueChanged);
			// 
			// labelX3
			// 
			this.labelX3.Location = new System.Drawing.Point(8, 172);
			this.labelX3.Name = "labelX3";
			this.labelX3.Size = new System.Drawing.Size(400, 18);
			this.labelX3.Text = "Updates";
			// 
			// chkCheckForUpdates
			// 
			this.chkCheckForUpdates.Location = new System.Drawing.Point(8, 192);
			this.chkCheckForUpdates.Name = "chkCheckForUpdates";
			this.chkCheckForUpdates.Size = new System.Drawing.Size(420, 22);
			this.chkCheckForUpdates.Text = "Check for updates";
			// 
			// chkPrerelease
			// 
			this.chkPrerelease.Location = new System.Drawing.Point(8, 214);
			this.chkPrerelease.Name = "chkPrerelease";
			this.chkPrerelease.Size = new System.Drawing.Size(420, 22);
			this.chkPrerelease.Text = "Include pre-release versions";
			// 
			// lblCheckFrequency
			// 
			this.lblCheckFrequency.Location = new System.Drawing.Point(8, 240);
			this.lblCheckFrequency.Name = "lblCheckFrequency";
			this.lblCheckFrequency.Size = new System.Drawing.Size(150, 22);
			this.lblCheckFrequency.Text = "Check every:";
			// 
			// tspCheckFrequency
			// 
			this.tspCheckFrequency.Location = new System.Drawing.Point(160, 240);
			this.tspCheckFrequency.Name = "tspCheckFrequency";
			this.tspCheckFrequency.Size = new System.Drawing.Size(160, 22);
			// 
			// lblCheckFrequencyDescription
			// 
			this.lblCheckFrequencyDescription.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblCheckFrequencyDescription.Location = new System.Drawing.Point(26, 264);
			this.lblCheckFrequencyDescription.Name = "lblCheckFrequencyDescription";
			this.lblCheckFrequencyDescription.Size = new System.Drawing.Size(400, 18);
			this.lblCheckFrequencyDescription.Text = "How long to wait between two checks for updates.";
			// 
			// GeneralSettingsConfiguration
			// 
			this.Controls.Add(this.chkMinimiseToTray);
			this.Controls.Add(this.lblMinimiseToTray);
			this.Controls.Add(this.labelX1);
			this.Controls.Add(this.sliderDragRate);
			this.Controls.Add(this.labelX2);
			this.Controls.Add(this.lblFontSize);
			this.Controls.Add(this.sliderFontSize);
			this.Controls.Add(this.labelX3);
			this.Controls.Add(this.chkCheckForUpdates);
			this.Controls.Add(this.chkPrerelease);
			this.Controls.Add(this.lblCheckFrequency);
			this.Controls.Add(this.tspCheckFrequency);
			this.Controls.Add(this.lblCheckFrequencyDescription);
			this.Name = "GeneralSettingsConfiguration";
			this.Size = new System.Drawing.Size(554, 340);
			((System.ComponentModel.ISupportInitialize)(this.sliderDragRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sliderFontSize)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
