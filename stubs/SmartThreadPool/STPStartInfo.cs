// Stand-in for Amib.Threading's STPStartInfo: how a SmartThreadPool starts.
namespace Amib.Threading {
	public class STPStartInfo {
		private bool startSuspended;

		/// <summary>A suspended pool holds queued work until Start.</summary>
		public bool StartSuspended {
			get { return startSuspended; }
			set { startSuspended = value; }
		}
	}
}
