using System;
using System.Windows.Forms;
using MelvaTec.Data;
using MelvaTec.Modules;

namespace MelvaTec.Controls {
	/// <summary>
	/// The TV guide: the visible channels of the user's settings down, time across, with their
	/// cached shows. A click selects a show and its channel; a right-click opens their menu.
	/// </summary>
	public class Schedule : UserControl {
		private EpgGridControl grid;
		private DateTime currentTime;

		public Schedule() {
			InitializeComponent();
			currentTime = DateTime.Now;
		}

		/// <summary>
		/// The time the guide was last moved to.
		/// </summary>
		public DateTime CurrentTime {
			get { return currentTime; }
		}

		/// <summary>
		/// Moves the guide to time: it starts at the half hour before.
		/// </summary>
		public void JumpTo(DateTime time) {
			currentTime = time;
			DateTime start = time.Date.AddMinutes(Math.Floor(time.TimeOfDay.TotalMinutes / 30) * 30);
			grid.SetView(UserSettings.Current.VisibleChannels, start);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			JumpTo(currentTime);
		}

		private void grid_MouseClick(object sender, MouseEventArgs e) {
			Show show;
			Channel channel;
			if (!grid.HitTest(e.Location, out show, out channel)) {
				return;
			}
			ContextModule context = ContextModule.Current;
			context.SelectedChannel = channel;
			context.SelectedShow = show;
			grid.SelectedShow = show;
			if (e.Button == MouseButtons.Right) {
				ContextMenuStrip menu = show != null ? context.GenerateMenu(show) : context.GenerateMenu(channel);
				menu.Show(grid, e.Location);
			}
		}

		private void InitializeComponent() {
			this.grid = new MelvaTec.Controls.EpgGridControl();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Name = "grid";
			this.grid.TabIndex = 0;
			this.grid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.grid_MouseClick);
			// 
			// Schedule
			// 
			this.Controls.Add(this.grid);
			this.Name = "Schedule";
			this.Size = new System.Drawing.Size(600, 400);
			this.ResumeLayout(false);
		}
	}
}
