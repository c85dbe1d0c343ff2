using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using MelvaTec.Data;
using MelvaTec.Modules;

namespace MelvaTec.Controls {
	/// <summary>
	/// The guide grid: a row per channel, time across, each show a box in its time slot. The
	/// shows are read from the show cache and laid out on one background calculation thread
	/// shared by every grid.
	/// </summary>
	public class EpgGridControl : Control {
		/// <summary>
		/// A show laid out in the grid.
		/// </summary>
		private class ShowBlock {
			public Show Show;
			public Channel Channel;
			public RectangleF Bounds;
		}

		public const int ChannelWidth = 120;
		public const int HeaderHeight = 24;
		public const int RowHeight = 36;

		/// <summary>
		/// Pixels per hour across.
		/// </summary>
		public const float HourWidth = 240;

		private static readonly object sync = new object();
		private static readonly Queue<EpgGridControl> pending = new Queue<EpgGridControl>();
		private static Thread calculationThread;
		private static bool stopping;

		private List<Channel> channels = new List<Channel>();
		private DateTime startTime = DateTime.Today;
		private List<ShowBlock> blocks = new List<ShowBlock>();
		private Show selectedShow;

		public EpgGridControl() {
			DoubleBuffered = true;
			BackColor = Color.White;
		}

		/// <summary>
		/// The time at the left edge.
		/// </summary>
		public DateTime StartTime {
			get { return startTime; }
		}

		/// <summary>
		/// The time at the right edge.
		/// </summary>
		public DateTime EndTime {
			get { return startTime.AddHours(Math.Max(1, Width - ChannelWidth) / HourWidth); }
		}

		/// <summary>
		/// The show drawn as selected.
		/// </summary>
		public Show SelectedShow {
			get { return selectedShow; }
			set {
				selectedShow = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Shows the channels, one a row, from startTime on; their shows follow once the
		/// calculation thread has read them.
		/// </summary>
		public void SetView(IEnumerable<Channel> channels, DateTime startTime) {
			this.channels = new List<Channel>(channels);
			this.startTime = startTime;
			Recalculate();
		}

		/// <summary>
		/// Which row and show lie under a point of the grid: false above the rows and below the
		/// last; on the channel names or between shows the show is null.
		/// </summary>
		public bool HitTest(Point point, out Show show, out Channel channel) {
			show = null;
			channel = null;
			int row = (point.Y - HeaderHeight) / RowHeight;
			if (point.Y < HeaderHeight || row >= channels.Count) {
				return false;
			}
			channel = channels[row];
			foreach (ShowBlock block in blocks) {
				if (block.Bounds.Contains(point)) {
					show = block.Show;
				}
			}
			return true;
		}

		/// <summary>
		/// Ends the calculation thread; a later change of view starts a new one.
		/// </summary>
		public static void StopCalculationThread() {
			Thread thread;
			lock (sync) {
				stopping = true;
				pending.Clear();
				Monitor.PulseAll(sync);
				thread = calculationThread;
			}
			if (thread != null) {
				thread.Join();
			}
			lock (sync) {
				calculationThread = null;
				stopping = false;
			}
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			Recalculate();
		}

		private void Recalculate() {
			Invalidate();
			lock (sync) {
				if (!pending.Contains(this)) {
					pending.Enqueue(this);
				}
				if (calculationThread == null) {
					calculationThread = new Thread(Calculate);
					calculationThread.IsBackground = true;
					calculationThread.Name = "EpgGridControl";
					calculationThread.Start();
				}
				Monitor.PulseAll(sync);
			}
		}

		private static void Calculate() {
			while (true) {
				EpgGridControl grid;
				lock (sync) {
					while (pending.Count == 0 && !stopping) {
						Monitor.Wait(sync);
					}
					if (stopping) {
						return;
					}
					grid = pending.Dequeue();
				}
				try {
					grid.LayOutShows(grid.channels, grid.startTime, grid.EndTime);
				} catch (Exception e) {
					Log.WriteError(e, "Laying out the guide");
				}
			}
		}

		/// <summary>
		/// Reads the shows of the view and places them; runs on the calculation thread.
		/// </summary>
		private void LayOutShows(List<Channel> viewChannels, DateTime viewStart, DateTime viewEnd) {
			List<ShowBlock> result = new List<ShowBlock>();
			for (int row = 0; row < viewChannels.Count; row++) {
				foreach (Show show in ShowCacheModule.Current.GetShows(viewChannels[row], viewStart, viewEnd)) {
					ShowBlock block = new ShowBlock();
					block.Show = show;
					block.Channel = viewChannels[row];
					float left = ChannelWidth + (float)(show.StartTime - viewStart).TotalHours * HourWidth;
					float right = ChannelWidth + (float)(show.EndTime - viewStart).TotalHours * HourWidth;
					left = Math.Max(ChannelWidth, left);
					block.Bounds = new RectangleF(left, HeaderHeight + row * RowHeight, right - left, RowHeight);
					result.Add(block);
				}
			}
			if (viewChannels != channels || viewStart != startTime) {
				return;
			}
			blocks = result;
			if (IsHandleCreated && !IsDisposed) {
				BeginInvoke(new MethodInvoker(Invalidate));
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			Graphics g = e.Graphics;
			using (Pen line = new Pen(Color.LightGray))
			using (Brush text = new SolidBrush(ForeColor))
			using (Brush showBrush = new SolidBrush(Color.FromArgb(255, 250, 244, 220)))
			using (Brush selectedBrush = new SolidBrush(Color.FromArgb(255, 255, 213, 140)))
			using (Brush recordBrush = new SolidBrush(Color.FromArgb(255, 200, 230, 190)))
			using (Brush recordingBrush = new SolidBrush(Color.FromArgb(255, 240, 160, 150))) {
				// Time header: every half hour
				DateTime slot = startTime;
				for (float x = ChannelWidth; x < Width; x += HourWidth / 2) {
					g.DrawLine(line, x, 0, x, Height);
					g.DrawString(slot.ToShortTimeString(), Font, text, x + 2, 4);
					slot = slot.AddMinutes(30);
				}
				for (int row = 0; row < channels.Count; row++) {
					int y = HeaderHeight + row * RowHeight;
					g.DrawLine(line, 0, y, Width, y);
					g.DrawString(channels[row].Title, Font, text, new RectangleF(4, y + 4, ChannelWidth - 8, RowHeight - 8));
				}
				foreach (ShowBlock block in blocks) {
					RectangleF r = block.Bounds;
					// Shows to be recorded are green, shows recording now red.
					Recording recording;
					Brush brush = showBrush;
					if (RecordingModule.Current.TryGetRecording(block.Show, out recording)) {
						brush = recording.Status == CalneRix.RecordingStatus.New ? recordingBrush : recordBrush;
					}
					g.FillRectangle(selectedShow != null && block.Show.Id == selectedShow.Id ? selectedBrush : brush, r);
					g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width, r.Height);
					g.DrawString(block.Show.Title, Font, text, new RectangleF(r.X + 3, r.Y + 3, Math.Max(0, r.Width - 6), r.Height - 6));
				}
			}
		}
	}
}
