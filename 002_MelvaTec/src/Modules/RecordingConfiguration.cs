/*
 * Editing page for one Recording: its target, its buffers, its file type, what happens afterwards,
 * its service, and its shows listed below. The constructor copies the recording into the controls
 * and clears the dirty mark. Save writes them back and then tells the recording module, as
 * described on Save.
 */
using System;
using System.Windows.Forms;
using MelvaTec.Controls;
using MelvaTec.Utilities;
using MelvaTec.Data;
using NorveRa;
using CalneRix;

namespace MelvaTec.Modules
{
	[Name("Recording")]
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

        private Recording recording;

        #endregion

        #region Constructor, destructor

        public RecordingConfiguration(Recording recording)
        {
            this.recording = recording;
            InitializeComponent();
            // A recording with no shows, such as the one RecordingModule.GetConfig builds to carry
            // the defaults, gets the heading for new recordings.
            lblHeading.Text = recording.Shows.Count > 0 ? recording.Title : "New recordings";
            txtFilename.Text = recording.Target;
            dtpPreBuffer.Value = recording.PreBuffer;
            dtpPostBuffer.Value = recording.PostBuffer;
            // The stream buffer format cannot be recorded here (no stream buffer engine).
            cboFileType.Items.Add(RecordingFileType.TransportStream);
            cboFileType.SelectedItem = recording.FileType;
            foreach (ShutdownType shutdown in Enum.GetValues(typeof(ShutdownType)))
            {
                cboShutdown.Items.Add(shutdown);
            }
            cboShutdown.SelectedItem = recording.Shutdown;
            // Without a channel the service list stays empty, and Save then keeps the recording's
            // service.
            if (recording.Channel != null)
            {
                cboChannel.Items.AddRange(recording.Channel.Services.ToArray());
                cboChannel.SelectedItem = recording.Service;
            }
            foreach (Show show in recording.Shows)
            {
                // Each show appears as its start in the short general format, two spaces, then its
                // title.
                lstShows.Items.Add(show.StartTime.ToString("g") + "  " + show.Title);
            }
            // Filling the controls fired OnValueChanged; this clears the dirty mark again.
            SetDirty(false);
        }

        #endregion
        #region IRecordingSettingsControl Members

        /// <summary>
        /// Override of the base control's Save, so the host decides when edits are written back to
        /// the recording. A recording the recording module does not hold carries the defaults of
        /// new recordings: its buffers and file type become them.
        /// </summary>
        public override void Save()
        {
            // An empty box keeps the current target instead of clearing it.
            if (txtFilename.Text.Length > 0)
            {
                recording.Target = txtFilename.Text;
            }
            recording.PreBuffer = dtpPreBuffer.Value;
            recording.PostBuffer = dtpPostBuffer.Value;
            recording.FileType = (RecordingFileType)cboFileType.SelectedItem;
            recording.Shutdown = (ShutdownType)cboShutdown.SelectedItem;
            if (cboChannel.SelectedItem != null)
            {
                recording.Service = (Service)cboChannel.SelectedItem;
            }
            RecordingModule module = RecordingModule.Current;
            Recording held;
            // Looked up by id: for a recording the module holds, OnRecordingChanged replans the
            // recording and saves the data.
            if (module.TryGetRecording(recording.Id, out held))
            {
                module.OnRecordingChanged(recording);
            }
            else
            {
                module.DefaultPreBuffer = recording.PreBuffer;
                module.DefaultPostBuffer = recording.PostBuffer;
                module.FileType = recording.FileType;
            }
            base.Save();
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Wired to every editor, so any change marks the page dirty.
        /// </summary>
        private void OnValueChanged( object sender, EventArgs e )
        {
            SetDirty(true);
        }

        #endregion
        #region Designer

        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.lblHeading = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lblFilename = new Label();
            this.txtFilename = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblPreBuffer = new Label();
            this.dtpPreBuffer = new TimeSpanPicker();
            this.lblPostBuffer = new Label();
            this.dtpPostBuffer = new TimeSpanPicker();
            this.lblFileType = new Label();
            this.cboFileType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblShutdown = new Label();
            this.cboShutdown = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblChannel = new Label();
            this.cboChannel = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.panel1 = new Panel();
            this.lstShows = new ListBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Dock = DockStyle.Top;
            this.lblHeading.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(400, 24);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblFilename, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtFilename, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblPreBuffer, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.dtpPreBuffer, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblPostBuffer, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.dtpPostBuffer, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblFileType, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.cboFileType, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblShutdown, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.cboShutdown, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblChannel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.cboChannel, 1, 5);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 174);
            // 
            // labels
            // 
            this.lblFilename.Text = "File";
            this.lblPreBuffer.Text = "Start early by";
            this.lblPostBuffer.Text = "End late by";
            this.lblFileType.Text = "File type";
            this.lblShutdown.Text = "Afterwards";
            this.lblChannel.Text = "Service";
            foreach (Label label in new Label[] { this.lblFilename, this.lblPreBuffer, this.lblPostBuffer, this.lblFileType, this.lblShutdown, this.lblChannel })
            {
                label.Anchor = AnchorStyles.Left;
                label.AutoSize = true;
            }
            // 
            // editors
            // 
            this.txtFilename.Dock = DockStyle.Fill;
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.TextChanged += new EventHandler(this.OnValueChanged);
            this.dtpPreBuffer.Name = "dtpPreBuffer";
            this.dtpPreBuffer.ValueChanged += new EventHandler(this.OnValueChanged);
            this.dtpPostBuffer.Name = "dtpPostBuffer";
            this.dtpPostBuffer.ValueChanged += new EventHandler(this.OnValueChanged);
            foreach (ComboBox combo in new ComboBox[] { this.cboFileType, this.cboShutdown, this.cboChannel })
            {
                combo.Dock = DockStyle.Fill;
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
                combo.SelectedIndexChanged += new EventHandler(this.OnValueChanged);
            }
            this.cboFileType.Name = "cboFileType";
            this.cboShutdown.Name = "cboShutdown";
            this.cboChannel.Name = "cboChannel";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lstShows);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(3);
            // 
            // lstShows
            // 
            this.lstShows.Dock = DockStyle.Fill;
            this.lstShows.Name = "lstShows";
            // 
            // RecordingConfiguration
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lblHeading);
            this.Name = "RecordingConfiguration";
            this.Size = new System.Drawing.Size(400, 320);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
	}
}
