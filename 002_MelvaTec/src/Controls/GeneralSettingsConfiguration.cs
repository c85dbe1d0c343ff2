using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.Editors;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;
using MelvaTecCommon;

using MelvaTec.Properties;

namespace MelvaTec.Controls {
	/// <summary>
	/// Control panel for various program preferences
	/// </summary>
	public partial class GeneralSettingsConfiguration : ConfigurationUserControl {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralSettingsConfiguration"/> class.
		/// </summary>
		public GeneralSettingsConfiguration() {
		}

		#endregion

		#region Methods

		/// <summary>
		/// Persists the preferences held in this configuration control.
		/// </summary>
		public override void Save() {
		}

		/// <summary>
		/// Occurs when a certain control value has been changed.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void ValueChanged(object sender, EventArgs e) {
		}

		/// <summary>
		/// Converts a drag rate to the slider's integer position. It must stay the inverse of
		/// SliderValueToDragRate, or saving an untouched page would shift the stored rate.
		/// </summary>
		private int DragRateToSliderValue(float dragRate) {
			return 0;
		}

		/// <summary>
		/// The slider holds only integers, so a rate read back from it is limited to the steps this
		/// mapping can produce.
		/// </summary>
		private float SliderValueToDragRate(int sliderValue) {
			return 0;
		}

		private void sliderFontSize_ValueChanged(object sender, EventArgs e)
		{
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
		}
		#endregion
	}
}
