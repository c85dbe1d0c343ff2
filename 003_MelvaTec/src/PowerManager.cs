using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace MelvaTec {
	/// <summary>
	/// Keeps the computer from sleeping while PreventSuspend is set. Windows ties the request to the
	/// thread that makes it, so one thread of this object makes every request. Elsewhere there is
	/// no such request and the setting is only kept.
	/// </summary>
	public class PowerManager : IDisposable {
		private const uint ES_CONTINUOUS = 0x80000000;
		private const uint ES_SYSTEM_REQUIRED = 0x00000001;

		[DllImport("kernel32.dll")]
		private static extern uint SetThreadExecutionState(uint esFlags);

		private readonly AutoResetEvent changed = new AutoResetEvent(false);
		private readonly Thread thread;
		private volatile bool preventSuspend;
		private volatile bool disposed;

		public PowerManager() {
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
				thread = new Thread(ThreadMain);
				thread.IsBackground = true;
				thread.Start();
			}
		}

		public bool PreventSuspend {
			get { return preventSuspend; }
			set {
				preventSuspend = value;
				changed.Set();
			}
		}

		private void ThreadMain() {
			while (!disposed) {
				SetThreadExecutionState(preventSuspend ? ES_CONTINUOUS | ES_SYSTEM_REQUIRED : ES_CONTINUOUS);
				changed.WaitOne();
			}
			SetThreadExecutionState(ES_CONTINUOUS);
		}

		public void Dispose() {
			disposed = true;
			preventSuspend = false;
			changed.Set();
		}
	}
}
