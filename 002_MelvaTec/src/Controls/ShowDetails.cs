/*
 * Shows the title, channel, times and description of the context module's selected show, and
 * updates them when that selection changes. OnLoad subscribes to the module's PropertyChanged and
 * Dispose unsubscribes, so the module stops calling a disposed control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MelvaTec.Data;
using MelvaTec.Modules;

namespace MelvaTec.Controls {
	/// <summary>
	/// The details of the show selected in the context module.
	/// </summary>
	public class ShowDetails : UserControl {
		private Label lblTitle;
		private Label lblTime;
		private Label lblDescription;
		private ContextModule context;

		public ShowDetails() {
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			context = ContextModule.Current;
			// context is only set here, which is why Dispose checks it for null before
			// unsubscribing.
			context.PropertyChanged += context_PropertyChanged;
			ShowShow(context.SelectedShow);
		}

		private void context_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "SelectedShow") {
				ShowShow(context.SelectedShow);
			}
		}

		private void ShowShow(Show show) {
			// A null show clears all three labels rather than leaving the previous show's text.
			if (show == null) {
				lblTitle.Text = "";
				lblTime.Text = "";
				lblDescription.Text = "";
				return;
			}
			lblTitle.Text = show.Title;
			lblTime.Text = String.Format("{0} {1:ddd d MMM HH:mm}-{2:HH:mm}", show.Channel == null ? "" : show.Channel.Title, show.StartTime, show.EndTime);
			lblDescription.Text = show.Description;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && context != null) {
				context.PropertyChanged -= context_PropertyChanged;
				context = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblTime = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(600, 24);
			this.lblTitle.TabIndex = 0;
			// 
			// lblTime
			// 
			this.lblTime.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new System.Drawing.Size(600, 20);
			this.lblTime.TabIndex = 1;
			// 
			// lblDescription
			// 
			this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.TabIndex = 2;
			// 
			// ShowDetails
			// 
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblTime);
			this.Controls.Add(this.lblTitle);
			this.Name = "ShowDetails";
			this.Padding = new System.Windows.Forms.Padding(6);
			this.Size = new System.Drawing.Size(600, 120);
			this.ResumeLayout(false);
		}
	}
}
