using System;
using DevComponents.DotNetBar;
using MelvaTec.Controls;
using MelvaTec.Forms;
using DevComponents.DotNetBar.Controls;
using System.Windows.Forms;

namespace MelvaTec.Modules
{
	/// <summary>
	/// Modal-style dialog that collects an email address and free-text comments for an error
	/// report.
	/// </summary>
	public class ReportErrorsDialog : Office2007Form
	{
        public ReportErrorsDialog()
        {
        }

        /// <summary>
        /// Exposes the email field so the caller can prefill it or read it after the dialog closes.
        /// </summary>
        public string Email
        {
            get { return null; }
            set {  }
        }

        /// <summary>
        /// Exposes the comments text so the caller can prefill it or read it after the dialog
        /// closes.
        /// </summary>
        public string Comments
        {
            get { return null; }
            set {  }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private ButtonX cmdOK;
        private ButtonX cmdCancel;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblDescription;
        private TextBoxX txtEmail;
        private Label label1;
        private Label label2;
        private TextBoxX txtComments;

        private void InitializeComponent()
        {
        }

        #endregion
	}
}
