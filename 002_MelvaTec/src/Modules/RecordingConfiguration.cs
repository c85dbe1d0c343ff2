using System;
using System.Windows.Forms;
using MelvaTec.Controls;
using MelvaTec.Data;

namespace MelvaTec.Modules
{
	/// <summary>
	/// Edits the settings of the one Recording passed to the constructor.
	/// </summary>
	public class RecordingConfiguration : ConfigurationUserControl
    {
        #region Fields

        private Label lblFilename;
        private DevComponents.DotNetBar.Controls.TextBoxX txtFilename;
        private TimeSpanPicker dtpPreBuffer;
        private TimeSpanPicker dtpPostBuffer;
        private Label lblPostBuffer;
        private Label lblPreBuffer;
        private Label lblHeading;
        private ListBox lstShows;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cboFileType;
        private Label lblFileType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cboShutdown;
        private Label lblShutdown;
        private Label lblChannel;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cboChannel;

        /// <summary>
        /// The recording this page edits. It is fixed at construction.
        /// </summary>
        private Recording recording;

        #endregion

        #region Constructor, destructor

        public RecordingConfiguration(Recording recording)
        {
        }

        #endregion
        #region IRecordingSettingsControl Members

        /// <summary>
        /// Override of the base control's Save, so the host decides when edits are written back to
        /// the recording.
        /// </summary>
        public override void Save()
        {
        }

        #endregion

        #region event handlers

        /// <summary>
        /// One shared handler wired to several controls, so it cannot tell from its own signature
        /// which value changed.
        /// </summary>
        private void OnValueChanged( object sender, EventArgs e )
        {
        }

        #endregion
        #region Designer

        protected override void Dispose( bool disposing )
        {
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
        }

        #endregion
	}
}
