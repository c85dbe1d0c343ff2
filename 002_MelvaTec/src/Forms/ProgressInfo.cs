using System;
using System.ComponentModel;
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

		/// <summary>
		/// Cancellable by default.
		/// </summary>
		public ProgressInfo() {
			isCancellable = true;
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
