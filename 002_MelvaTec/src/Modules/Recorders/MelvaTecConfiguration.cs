using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelvaTec.Controls;
using MelvaTec.Forms;
using CalneRix;

namespace MelvaTec.Modules.Recorders
{
	/// <summary>
	/// Settings page for one CalneRixInterface, which is passed in through the constructor.
	/// </summary>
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
        }

        public override void Save()
        {
        }

        /// <summary>
        /// Has the standard event-handler signature, so one method can be attached to the change
        /// events of several controls.
        /// </summary>
        private void SetDirty(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The handler name refers to a working directory, but the controls on this page are
        /// labelled as the target folder.
        /// </summary>
        private void cmdChangeWorkingDirectory_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        #region Designer

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
        }

        #endregion
	}
}
