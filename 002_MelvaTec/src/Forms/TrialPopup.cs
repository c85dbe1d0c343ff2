/*
 * A small dialog that tells the user when the trial ends, reading the date from the licensing
 * module when the form loads. OK closes it with DialogResult OK. Mode is only stored and returned.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using MelvaTecCommon;

namespace MelvaTec.Forms {
	/// <summary>
	/// Informs the user about the state of the trial period.
	/// </summary>
	public class TrialPopup : Office2007Form {
		private TrialMode mode;
		private IContainer components;
		private LabelX lblCaption;
		private ReflectionImage reflectionImage1;
		private ButtonX cmdOK;

		public TrialPopup() {
			InitializeComponent();
		}

		/// <summary>
		/// Tells the user when the trial ends.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// {0:D} formats the date with the long date pattern of the current culture.
			lblCaption.Text = String.Format("This is a trial of MelvaTec. The trial ends on {0:D}.", ExpirationDate);
		}

		private void lblCaption_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e) {
		}

		public TrialMode Mode {
			get { return mode; }
			set { mode = value; }
		}

		public DateTime ExpirationDate {
			// Read on each access; GetModule indexes the module registry directly, so this throws
			// if no LicensingModule is registered.
			get { return ModuleManager.Current.GetModule<LicensingModule>().ExpirationDate; }
		}

		private void cmdOK_Click(object sender, EventArgs e) {
			Close();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.reflectionImage1 = new DevComponents.DotNetBar.Controls.ReflectionImage();
			this.lblCaption = new DevComponents.DotNetBar.LabelX();
			this.cmdOK = new DevComponents.DotNetBar.ButtonX();
			this.SuspendLayout();
			// 
			// reflectionImage1
			// 
			this.reflectionImage1.BackColor = System.Drawing.Color.Transparent;
			this.reflectionImage1.Location = new System.Drawing.Point(12, 12);
			this.reflectionImage1.Name = "reflectionImage1";
			this.reflectionImage1.Size = new System.Drawing.Size(80, 100);
			this.reflectionImage1.TabIndex = 0;
			// 
			// lblCaption
			// 
			this.lblCaption.Location = new System.Drawing.Point(100, 12);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(280, 90);
			this.lblCaption.TabIndex = 1;
			this.lblCaption.WordWrap = true;
			this.lblCaption.MarkupLinkClick += this.lblCaption_MarkupLinkClick;
			// 
			// cmdOK
			// 
			this.cmdOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.cmdOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.Location = new System.Drawing.Point(303, 118);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(77, 23);
			this.cmdOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.cmdOK.TabIndex = 2;
			this.cmdOK.Text = "&OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// TrialPopup
			// 
			this.AcceptButton = this.cmdOK;
			this.ClientSize = new System.Drawing.Size(392, 153);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.reflectionImage1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrialPopup";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Trial";
			this.ResumeLayout(false);
		}
	}
}
