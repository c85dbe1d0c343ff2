/*
 * A modal wait dialog that mirrors a ProgressInfo. The constructor copies its fields into the
 * label, bar and cancel button and subscribes to Updated, and each Updated marshals the new values
 * onto the UI thread. The cancel button raises Cancelled for listeners. CloseSafe can be called
 * from a worker thread at any time, even before the dialog's window exists; a flag shared under a
 * lock with OnShown turns such an early call into a close right after the dialog is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace MelvaTec.Forms {
	/// <summary>
	/// Shows the progress of a background operation that may run for an unknown time.
	/// </summary>
	public class EndlessProgressForm : Office2007Form {
		private ProgressInfo progressInfo;
		private bool closeWhenShown;
		private IContainer components;
		private ProgressBarX progressBarX1;
		private TableLayoutPanel tableLayoutPanel;
		private LabelX labelX1;
		private ButtonX cmdCancel;

		public EndlessProgressForm() {
			InitializeComponent();
		}

		/// <summary>
		/// With a null progressInfo the form keeps its designer text and subscribes to nothing.
		/// </summary>
		public EndlessProgressForm(ProgressInfo progressInfo) : this() {
			this.progressInfo = progressInfo;
			if (progressInfo != null) {
				Caption = progressInfo.Caption;
				labelX1.Text = progressInfo.Text;
				ProgressText = progressInfo.ProgressText;
				Progress = progressInfo.Progress;
				IsCancellable = progressInfo.IsCancellable;
				progressInfo.Updated += progressInfo_Updated;
			}
		}

		public string Caption {
			get { return Text; }
			set { Text = value; }
		}

		public bool IsCancellable {
			get { return cmdCancel.Visible; }
			set { cmdCancel.Visible = value; }
		}

		public double Progress {
			get { return progressBarX1.Value; }
			// The fraction is dropped, so 42.9 shows as 42.
			set { progressBarX1.Value = (int)value; }
		}

		public string ProgressText {
			get { return progressBarX1.Text; }
			set { progressBarX1.Text = value; }
		}

		private void tableLayoutPanel_Resize(object sender, EventArgs e) {
		}

		private void cmdCancel_Click(object sender, EventArgs e) {
			OnCancelled();
		}

		private void progressInfo_Updated(object sender, EventArgs e) {
			// BeginInvoke needs a window handle, so updates that arrive before the window exists
			// are dropped; the constructor has already copied the values by then.
			if (!IsHandleCreated) {
				return;
			}
			// Runs later on the UI thread and reads progressInfo at that time, so several quick
			// updates may show only the latest values. ProgressType is applied here only, not in
			// the constructor.
			BeginInvoke(new EventHandler(delegate {
				Caption = progressInfo.Caption;
				labelX1.Text = progressInfo.Text;
				ProgressText = progressInfo.ProgressText;
				Progress = progressInfo.Progress;
				IsCancellable = progressInfo.IsCancellable;
				progressBarX1.ProgressType = progressInfo.ProgressType;
			}));
		}

		public event EventHandler Cancelled;

		public void OnCancelled() {
			if (Cancelled != null) {
				Cancelled(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Closes the form from any thread. A form not shown yet closes as soon as it is shown.
		/// </summary>
		public void CloseSafe() {
			// Checked under the same lock as OnShown, so a call racing with the showing either
			// sets the flag before OnShown reads it or finds the handle and posts Close.
			lock (this) {
				if (!IsHandleCreated) {
					closeWhenShown = true;
					return;
				}
			}
			BeginInvoke(new MethodInvoker(Close));
		}

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			lock (this) {
				if (closeWhenShown) {
					Close();
				}
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
			this.cmdCancel = new DevComponents.DotNetBar.ButtonX();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.labelX1, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.progressBarX1, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.cmdCancel, 0, 2);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 3;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tableLayoutPanel.TabIndex = 0;
			this.tableLayoutPanel.Resize += new System.EventHandler(this.tableLayoutPanel_Resize);
			// 
			// labelX1
			// 
			this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(314, 23);
			this.labelX1.TabIndex = 0;
			this.labelX1.WordWrap = true;
			// 
			// progressBarX1
			// 
			this.progressBarX1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.progressBarX1.Name = "progressBarX1";
			this.progressBarX1.ProgressType = DevComponents.DotNetBar.eProgressItemType.Marquee;
			this.progressBarX1.Size = new System.Drawing.Size(314, 23);
			this.progressBarX1.TabIndex = 1;
			this.progressBarX1.TextVisible = true;
			// 
			// cmdCancel
			// 
			this.cmdCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.cmdCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(77, 23);
			this.cmdCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "&Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// EndlessProgressForm
			// 
			this.ClientSize = new System.Drawing.Size(320, 100);
			this.ControlBox = false;
			this.Controls.Add(this.tableLayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "EndlessProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Please wait";
			this.tableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
