/*
 * Presents a minutes NumericUpDown as a TimeSpan value and raises its ValueChanged as this
 * control's own event.
 */
using System;
using System.Windows.Forms;

namespace MelvaTec.Controls {
	/// <summary>
	/// Edits a span of time in whole minutes (less than a day).
	/// </summary>
	public class TimeSpanPicker : UserControl {
		private NumericUpDown minutes;
		private Label lblMinutes;

		public TimeSpanPicker() {
			InitializeComponent();
		}

		public TimeSpan Value {
			get { return TimeSpan.FromMinutes((double)minutes.Value); }
			// Rounds to whole minutes, so 90.6 minutes becomes 91. A span outside 0 to 1439
			// minutes makes NumericUpDown throw.
			set { minutes.Value = (decimal)Math.Round(value.TotalMinutes); }
		}

		public event EventHandler ValueChanged;

		private void minutes_ValueChanged(object sender, EventArgs e) {
			if (ValueChanged != null) {
				ValueChanged(this, e);
			}
		}

		private void InitializeComponent() {
			this.minutes = new NumericUpDown();
			this.lblMinutes = new Label();
			((System.ComponentModel.ISupportInitialize)(this.minutes)).BeginInit();
			this.SuspendLayout();
			// 
			// minutes
			// 
			this.minutes.Dock = DockStyle.Fill;
			this.minutes.Maximum = 1439;
			this.minutes.Name = "minutes";
			this.minutes.ValueChanged += new EventHandler(this.minutes_ValueChanged);
			// 
			// lblMinutes
			// 
			this.lblMinutes.Dock = DockStyle.Right;
			this.lblMinutes.Name = "lblMinutes";
			this.lblMinutes.Size = new System.Drawing.Size(30, 21);
			this.lblMinutes.Text = "min";
			this.lblMinutes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TimeSpanPicker
			// 
			this.Controls.Add(this.minutes);
			this.Controls.Add(this.lblMinutes);
			this.Name = "TimeSpanPicker";
			this.Size = new System.Drawing.Size(90, 21);
			((System.ComponentModel.ISupportInitialize)(this.minutes)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
