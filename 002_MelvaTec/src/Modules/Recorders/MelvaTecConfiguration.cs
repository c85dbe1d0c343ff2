/*
 * Settings page for the recording module's default target folder and file type. The combo holds
 * every RecordingFileType value in enum order. fileTypes keeps the same order, so Save can map the
 * selected index back to a value. Every edit marks the page dirty through the handler the designer
 * code wires.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelvaTec.Controls;
using MelvaTec.Forms;
using MelvaTec.Utilities;
using CalneRix;

namespace MelvaTec.Modules.Recorders
{
	/// <summary>
	/// Settings page for one CalneRixInterface, which is passed in through the constructor.
	/// </summary>
	[Name("Recorder")]
	public class MelvaTecConfiguration : ConfigurationUserControl
	{
        private DevComponents.DotNetBar.Controls.TextBoxX txtTargetFolder;
        private System.Windows.Forms.Label lblTargetFolder;
        private DevComponents.DotNetBar.ButtonX cmdChangeTargetFolder;
        private List<RecordingFileType> fileTypes;

        private DevComponents.DotNetBar.Controls.ComboBoxEx cboFileType;
        private System.Windows.Forms.Label lblFileType;
        private System.Windows.Forms.ToolTip toolTip;
        private CalneRixInterface recorder;

        public MelvaTecConfiguration(CalneRixInterface recorder)
        {
            this.recorder = recorder;
            InitializeComponent();
            // fileTypes and the combo share one order, so SelectedIndex indexes fileTypes.
            fileTypes = new List<RecordingFileType>((RecordingFileType[])Enum.GetValues(typeof(RecordingFileType)));
            foreach (RecordingFileType fileType in fileTypes)
                cboFileType.Items.Add(fileType);
            txtTargetFolder.Text = RecordingModule.Current.DefaultFolder;
            cboFileType.SelectedIndex = fileTypes.IndexOf(RecordingModule.Current.FileType);
            // Filling the controls fired their change handlers; this clears the dirty mark again.
            SetDirty(false);
        }

        /// <summary>
        /// The folder and file type are the recording module's defaults for new recordings.
        /// </summary>
        public override void Save()
        {
            // Written straight to RecordingModule.Current, which saves them to its data file the
            // next time it transfers its data.
            RecordingModule.Current.DefaultFolder = txtTargetFolder.Text;
            RecordingModule.Current.FileType = fileTypes[cboFileType.SelectedIndex];
            base.Save();
        }

        private void SetDirty(object sender, EventArgs e)
        {
            SetDirty(true);
        }

        /// <summary>
        /// Lets the user browse for the target folder, starting from the one in the box.
        /// </summary>
        private void cmdChangeTargetFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = txtTargetFolder.Text;
                // Cancelling the dialog leaves the box as it was; a chosen folder changes the text
                // and so marks the page dirty.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtTargetFolder.Text = dialog.SelectedPath;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTargetFolder = new System.Windows.Forms.Label();
            this.txtTargetFolder = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.cmdChangeTargetFolder = new DevComponents.DotNetBar.ButtonX();
            this.lblFileType = new System.Windows.Forms.Label();
            this.cboFileType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblTargetFolder
            // 
            this.lblTargetFolder.Location = new System.Drawing.Point(8, 8);
            this.lblTargetFolder.Name = "lblTargetFolder";
            this.lblTargetFolder.Size = new System.Drawing.Size(120, 22);
            this.lblTargetFolder.Text = "Target folder:";
            this.lblTargetFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTargetFolder
            // 
            this.txtTargetFolder.Location = new System.Drawing.Point(130, 8);
            this.txtTargetFolder.Name = "txtTargetFolder";
            this.txtTargetFolder.Size = new System.Drawing.Size(220, 22);
            this.toolTip.SetToolTip(this.txtTargetFolder, "The folder new recordings are written to");
            this.txtTargetFolder.TextChanged += new System.EventHandler(this.SetDirty);
            // 
            // cmdChangeTargetFolder
            // 
            this.cmdChangeTargetFolder.Location = new System.Drawing.Point(356, 7);
            this.cmdChangeTargetFolder.Name = "cmdChangeTargetFolder";
            this.cmdChangeTargetFolder.Size = new System.Drawing.Size(80, 24);
            this.cmdChangeTargetFolder.Text = "&Browse...";
            this.cmdChangeTargetFolder.Click += new System.EventHandler(this.cmdChangeTargetFolder_Click);
            // 
            // lblFileType
            // 
            this.lblFileType.Location = new System.Drawing.Point(8, 40);
            this.lblFileType.Name = "lblFileType";
            this.lblFileType.Size = new System.Drawing.Size(120, 22);
            this.lblFileType.Text = "File type:";
            this.lblFileType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboFileType
            // 
            this.cboFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFileType.Location = new System.Drawing.Point(130, 40);
            this.cboFileType.Name = "cboFileType";
            this.cboFileType.Size = new System.Drawing.Size(220, 22);
            this.toolTip.SetToolTip(this.cboFileType, "The format new recordings are written in");
            this.cboFileType.SelectedIndexChanged += new System.EventHandler(this.SetDirty);
            // 
            // MelvaTecConfiguration
            // 
            this.Controls.Add(this.lblTargetFolder);
            this.Controls.Add(this.txtTargetFolder);
            this.Controls.Add(this.cmdChangeTargetFolder);
            this.Controls.Add(this.lblFileType);
            this.Controls.Add(this.cboFileType);
            this.Name = "MelvaTecConfiguration";
            this.Size = new System.Drawing.Size(554, 340);
            this.ResumeLayout(false);
        }

        #endregion
	}
}
