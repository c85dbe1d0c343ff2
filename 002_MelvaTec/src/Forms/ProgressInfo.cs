using System;
using System.ComponentModel;
using System.Drawing;
using DevComponents.DotNetBar;

namespace MelvaTec.Forms {
	/// <summary>
	/// Describes the progress of a background operation.
	/// </summary>
	public class ProgressInfo {
		private string text;
		private string caption;
		private double progress;
		private string progressText;
		private bool isCancelled;
		private bool isCancellable;
		private eProgressItemType progressType;
		private Image startImage;
		private Image finishImage;

		/// <summary>
		/// Cancellable by default.
		/// </summary>
		public ProgressInfo() {
			isCancellable = true;
		}

		/// <summary>
		/// Progress that the main window shows through the taskbar manager.
		/// </summary>
		public ProgressInfo(TaskbarManager taskbarManager) : this() {
		}

		public ProgressInfo(string text, string caption) : this() {
			this.text = text;
			this.caption = caption;
		}

		public string Text {
			get { return text; }
			set { text = value; }
		}

		public string Caption {
			get { return caption; }
			set { caption = value; }
		}

		/// <summary>
		/// EndlessProgressForm truncates this to an int, e.g. 42.9 shows as 42.
		/// </summary>
		public double Progress {
			get { return progress; }
			set { progress = value; }
		}

		public string ProgressText {
			get { return progressText; }
			set { progressText = value; }
		}

		public bool IsCancelled {
			get { return isCancelled; }
		}

		[DefaultValue(true)]
		public bool IsCancellable {
			get { return isCancellable; }
			set { isCancellable = value; }
		}

		public eProgressItemType ProgressType {
			get { return progressType; }
			set { progressType = value; }
		}

		/// <summary>
		/// The bar's style, the same as ProgressType: Marquee or a standard bar.
		/// </summary>
		public ProgressBarStyle BarStyle {
			get { return progressType == eProgressItemType.Marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous; }
			set { progressType = value == ProgressBarStyle.Marquee ? eProgressItemType.Marquee : eProgressItemType.Standard; }
		}

		/// <summary>
		/// The progress as a whole number, the same as Progress.
		/// </summary>
		public int Value {
			get { return (int)progress; }
			set { progress = value; }
		}

		/// <summary>
		/// The icon of the work running.
		/// </summary>
		public Image StartImage {
			get { return startImage; }
			set { startImage = value; }
		}

		/// <summary>
		/// The icon of the work done.
		/// </summary>
		public Image FinishImage {
			get { return finishImage; }
			set { finishImage = value; }
		}

		/// <summary>
		/// A copy with the same details and no listeners.
		/// </summary>
		public ProgressInfo Copy() {
			ProgressInfo copy = (ProgressInfo)MemberwiseClone();
			copy.Cancelled = null;
			copy.Updated = null;
			return copy;
		}

		/// <summary>
		/// Notifies listeners that the progress details have changed.
		/// </summary>
		public void Update() {
			// Setting properties does not raise Updated. Callers call Update after changing them.
			if (Updated != null) {
				Updated(this, EventArgs.Empty);
			}
		}

		public event EventHandler Cancelled;

		/// <summary>
		/// IsCancelled is set before Cancelled fires, so handlers already see it as true.
		/// </summary>
		public void OnCancelled() {
			isCancelled = true;
			if (Cancelled != null) {
				Cancelled(this, EventArgs.Empty);
			}
		}

		public event EventHandler Updated;
	}
}
