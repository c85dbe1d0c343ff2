using System;
using System.Windows.Forms;

namespace MelvaTec.Controls {
	/// <summary>
	/// Edits a span of time, in hours and minutes (less than a day).
	/// </summary>
	public class TimeSpanPicker : UserControl {
		private DateTimePicker picker;

		public TimeSpanPicker() {
			InitializeComponent();
		}

		public TimeSpan Value {
			get { return picker.Value.TimeOfDay; }
			set { picker.Value = DateTime.Today.Add(value); }
		}

		public event EventHandler ValueChanged;

		private void picker_ValueChanged(object sender, EventArgs e) {
			if (ValueChanged != null) {
				ValueChanged(this, e);
			}
		}

		private void picker_LostFocus(object sender, EventArgs e) {
			OnLostFocus(e);
		}

		private void InitializeComponent() {
			this.picker = new DateTimePicker();
			this.SuspendLayout();
			// 
			// picker
			// 
			this.picker.CustomFormat = "HH:mm";
			this.picker.Dock = DockStyle.Fill;
			this.picker.Format = DateTimePickerFormat.Custom;
			this.picker.Name = "picker";
			this.picker.ShowUpDown = true;
			this.picker.Value = DateTime.Today;
			this.picker.ValueChanged += new EventHandler(this.picker_ValueChanged);
			this.picker.LostFocus += new EventHandler(this.picker_LostFocus);
			// 
			// TimeSpanPicker
			// 
			this.Controls.Add(this.picker);
			this.Name = "TimeSpanPicker";
			this.Size = new System.Drawing.Size(70, 21);
			this.ResumeLayout(false);
		}
	}
}
