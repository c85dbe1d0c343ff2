using System;
using System.Threading;

namespace MelvaTec {
	/// <summary>
	/// Raises Tick on its own thread once the time given to WaitFor has come. Arming it again
	/// replaces the earlier time; a time already past fires at once.
	/// </summary>
	public class WaitableTimer : IDisposable {
		/// <summary>
		/// The longest single sleep, so that a change of the clock is noticed within a minute.
		/// </summary>
		private static readonly TimeSpan longestWait = TimeSpan.FromMinutes(1);

		private readonly object sync = new object();
		private readonly Thread thread;
		private DateTime targetTime;
		private bool isWaiting;
		private bool disposed;

		public event EventHandler Tick;

		public WaitableTimer() {
			thread = new Thread(ThreadMain);
			thread.IsBackground = true;
			thread.Name = "WaitableTimer";
			thread.Start();
		}

		public bool IsWaiting {
			get { return isWaiting; }
		}

		public DateTime TargetTime {
			get { return targetTime; }
		}

		public void WaitFor(DateTime when) {
			lock (sync) {
				targetTime = when;
				isWaiting = true;
				Monitor.Pulse(sync);
			}
		}

		private void ThreadMain() {
			while (true) {
				lock (sync) {
					while (!disposed && (!isWaiting || DateTime.Now < targetTime)) {
						if (isWaiting) {
							TimeSpan wait = targetTime - DateTime.Now;
							if (wait > TimeSpan.Zero)
								Monitor.Wait(sync, wait < longestWait ? wait : longestWait);
						} else {
							Monitor.Wait(sync);
						}
					}
					if (disposed)
						return;
					isWaiting = false;
				}
				// Raised outside the lock, so a handler may arm the timer again.
				EventHandler handler = Tick;
				if (handler != null) {
					try {
						handler(this, EventArgs.Empty);
					} catch (Exception e) {
						Log.WriteError(e, "Error in timer tick");
					}
				}
			}
		}

		public void Dispose() {
			lock (sync) {
				disposed = true;
				isWaiting = false;
				Monitor.Pulse(sync);
			}
		}
	}
}
