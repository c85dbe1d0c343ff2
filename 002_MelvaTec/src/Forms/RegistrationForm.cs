/*
 * A modal dialog for picking a licence file by typing a path or browsing for it. Register makes
 * ShowDialog return OK and Cancel makes it return Cancel, and the caller then reads LicensePath.
 * Register stays disabled while the path box is empty, and IsEvaluationComplete shows or hides a
 * notice above the path.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace MelvaTec.Forms {
	/// <summary>
	/// Lets the user register the program with a license file.
	/// </summary>
	public class RegistrationForm : Office2007Form {
		private IContainer components;
		private ButtonX cmdCancel;
		private ButtonX cmdRegister;
		private FlowLayoutPanel flowLayoutPanel1;
		private Panel panel1;
		private ButtonX cmdFindLicense;
		private TextBoxX txtLicensePath;
		private LabelX lblEvalutionComplete;

		public RegistrationForm() {
			InitializeComponent();
		}

		public bool IsEvaluationComplete {
			get { return lblEvalutionComplete.Visible; }
			set { lblEvalutionComplete.Visible = value; }
		}

		/// <summary>
		/// The licence file the user chose.
		/// </summary>
		public string LicensePath {
			// The text as typed or picked; nothing here checks that the file exists.
			get { return txtLicensePath.Text; }
		}

		private void txtLicensePath_TextChanged(object sender, EventArgs e) {
			// Any non-empty text enables Register, whitespace included; the designer starts the
			// button disabled.
			cmdRegister.Enabled = txtLicensePath.Text.Length > 0;
		}

		private void cmdFindLicense_Click(object sender, EventArgs e) {
			// The file dialog is owned by this form and disposed after use; if it is cancelled the
			// path is left unchanged.
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				dialog.Filter = "All files (*.*)|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK) {
					txtLicensePath.Text = dialog.FileName;
				}
			}
		}

		private void cmdRegister_Click(object sender, EventArgs e) {
			// DialogResult is set before Close so that ShowDialog returns OK.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void cmdCancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void lblEvalutionComplete_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e) {
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.lblEvalutionComplete = new DevComponents.DotNetBar.LabelX();
			this.panel1 = new System.Windows.Forms.Panel();
			this.txtLicensePath = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.cmdFindLicense = new DevComponents.DotNetBar.ButtonX();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.cmdCancel = new DevComponents.DotNetBar.ButtonX();
			this.cmdRegister = new DevComponents.DotNetBar.ButtonX();
			this.panel1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblEvalutionComplete
			// 
			this.lblEvalutionComplete.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblEvalutionComplete.Name = "lblEvalutionComplete";
			this.lblEvalutionComplete.Size = new System.Drawing.Size(400, 40);
			this.lblEvalutionComplete.TabIndex = 0;
			this.lblEvalutionComplete.Text = "Your evaluation period is complete. Please register to continue.";
			this.lblEvalutionComplete.Visible = false;
			this.lblEvalutionComplete.WordWrap = true;
			this.lblEvalutionComplete.MarkupLinkClick += this.lblEvalutionComplete_MarkupLinkClick;
			// 
			// txtLicensePath
			// 
			this.txtLicensePath.Border.Class = "TextBoxBorder";
			this.txtLicensePath.Location = new System.Drawing.Point(3, 5);
			this.txtLicensePath.Name = "txtLicensePath";
			this.txtLicensePath.Size = new System.Drawing.Size(310, 20);
			this.txtLicensePath.TabIndex = 0;
			this.txtLicensePath.TextChanged += new System.EventHandler(this.txtLicensePath_TextChanged);
			// 
			// cmdFindLicense
			// 
			this.cmdFindLicense.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.cmdFindLicense.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.cmdFindLicense.Location = new System.Drawing.Point(319, 3);
			this.cmdFindLicense.Name = "cmdFindLicense";
			this.cmdFindLicense.Size = new System.Drawing.Size(77, 23);
			this.cmdFindLicense.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.cmdFindLicense.TabIndex = 1;
			this.cmdFindLicense.Text = "&Browse...";
			this.cmdFindLicense.Click += new System.EventHandler(this.cmdFindLicense_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.txtLicensePath);
			this.panel1.Controls.Add(this.cmdFindLicense);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(400, 32);
			this.panel1.TabIndex = 1;
			// 
			// cmdCancel
			// 
			this.cmdCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.cmdCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(77, 23);
			this.cmdCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.cmdCancel.TabIndex = 1;
			this.cmdCancel.Text = "&Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdRegister
			// 
			this.cmdRegister.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.cmdRegister.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.cmdRegister.Enabled = false;
			this.cmdRegister.Name = "cmdRegister";
			this.cmdRegister.Size = new System.Drawing.Size(77, 23);
			this.cmdRegister.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.cmdRegister.TabIndex = 0;
			this.cmdRegister.Text = "&Register";
			this.cmdRegister.Click += new System.EventHandler(this.cmdRegister_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.cmdCancel);
			this.flowLayoutPanel1.Controls.Add(this.cmdRegister);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(400, 32);
			this.flowLayoutPanel1.TabIndex = 2;
			// 
			// RegistrationForm
			// 
			this.AcceptButton = this.cmdRegister;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(400, 110);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblEvalutionComplete);
			this.Controls.Add(this.flowLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistrationForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Register";
			this.panel1.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
