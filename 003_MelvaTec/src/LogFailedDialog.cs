/*
 * Modal prompt shown by Log.ProcessFailedLog when a log write fails. It lets the user pick a new
 * log folder, handed back through Folder, or disable logging. The dialog's result tells the caller
 * which choice was made.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;

namespace MelvaTec {
	public class LogFailedDialog : Office2007Form {
		private System.ComponentModel.IContainer components;
		private Label lblDescription;
		private ButtonX cmdChooseLocation;
		private ButtonX cmdStopLogging;

		private string folder;

		public LogFailedDialog() {
			InitializeComponent();
		}

		public string Folder {
			get { return folder; }
			set { folder = value; }
		}

		private void cmdStopLogging_Click(object sender, EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Returns OK even when the folder browser is cancelled; Folder is then unchanged, and
		/// ProcessFailedLog treats an unchanged folder as no move.
		/// </summary>
		private void cmdChooseLocation_Click(object sender, EventArgs e) {
			using (FolderBrowserDialog dialog = new FolderBrowserDialog()) {
				dialog.SelectedPath = folder;

				if (dialog.ShowDialog(this) == DialogResult.OK)
					folder = dialog.SelectedPath;
			}

			this.DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.lblDescription = new System.Windows.Forms.Label();
			this.cmdChooseLocation = new DevComponents.DotNetBar.ButtonX();
			this.cmdStopLogging = new DevComponents.DotNetBar.ButtonX();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDescription.Location = new System.Drawing.Point(12, 9);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(302, 45);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "MelvaTec was unable to write to its log files. Log files enable errors to be diagno" +
			"sed and fixed. Please select a new location for MelvaTec to use.";
			// 
			// cmdChooseLocation
			// 
			this.cmdChooseLocation.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.cmdChooseLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdChooseLocation.Location = new System.Drawing.Point(107, 57);
			this.cmdChooseLocation.Name = "cmdChooseLocation";
			this.cmdChooseLocation.Size = new System.Drawing.Size(102, 23);
			this.cmdChooseLocation.TabIndex = 1;
			this.cmdChooseLocation.Text = "Choose Location";
			this.cmdChooseLocation.Click += new System.EventHandler(this.cmdChooseLocation_Click);
			// 
			// cmdStopLogging
			// 
			this.cmdStopLogging.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.cmdStopLogging.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdStopLogging.DialogResult = DialogResult.Cancel;
			this.cmdStopLogging.Location = new System.Drawing.Point(215, 57);
			this.cmdStopLogging.Name = "cmdStopLogging";
			this.cmdStopLogging.Size = new System.Drawing.Size(102, 23);
			this.cmdStopLogging.TabIndex = 2;
			this.cmdStopLogging.Text = "Disable Logging";
			this.cmdStopLogging.Click += new System.EventHandler(this.cmdStopLogging_Click);
			// 
			// LogFailedDialog
			// 
			this.AcceptButton = this.cmdChooseLocation;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdStopLogging;
			this.ClientSize = new System.Drawing.Size(326, 92);
			this.ControlBox = false;
			this.Controls.Add(this.cmdStopLogging);
			this.Controls.Add(this.cmdChooseLocation);
			this.Controls.Add(this.lblDescription);
			this.Name = "LogFailedDialog";
			this.ShowIcon = false;
			this.Text = "Unable to write log";
			this.ResumeLayout(false);
		}
	}
}
