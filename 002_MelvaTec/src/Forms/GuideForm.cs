using System;
using DevComponents.DotNetBar;
using MelvaTec.Controls;

namespace MelvaTec.Forms {
	/// <summary>
	/// The TV guide in a window of its own.
	/// </summary>
	public class GuideForm : Office2007Form {
		private static GuideForm current;
		private Schedule schedule;

		public GuideForm() {
			InitializeComponent();
			current = this;
		}

		/// <summary>
		/// The open guide window, or null.
		/// </summary>
		public static GuideForm Current {
			get { return current; }
			set { current = value; }
		}

		protected override void OnClosed(EventArgs e) {
			if (current == this) {
				current = null;
			}
			base.OnClosed(e);
		}

		private void InitializeComponent() {
			this.schedule = new MelvaTec.Controls.Schedule();
			this.SuspendLayout();
			// 
			// schedule
			// 
			this.schedule.Dock = System.Windows.Forms.DockStyle.Fill;
			this.schedule.Name = "schedule";
			this.schedule.TabIndex = 0;
			// 
			// GuideForm
			// 
			this.ClientSize = new System.Drawing.Size(800, 500);
			this.Controls.Add(this.schedule);
			this.Name = "GuideForm";
			this.Text = "TV Guide";
			this.ResumeLayout(false);
		}
	}
}
