using System;
using System.Threading;
using CalneRix;
using NorveRa.TVLibrary;
using NUnit.Framework;

namespace Tests.CalneRix {
	[TestFixture]
	public class DataInfoMonitorTests {
		/// <summary>
		/// A byte counter that nothing reaches, as a sink whose stream has stopped.
		/// </summary>
		private class SilentCounter : IDataInfo {
			public int ResetDataProcessed(ref long bytes) {
				bytes = 0;
				return 0;
			}
		}

		/// <summary>
		/// Two 4-second periods without data end the monitor, which lets go of a managed counter
		/// without treating it as a COM object.
		/// </summary>
		[Test]
		public void AStreamWithoutDataLapsesAfterTwoPeriods() {
			using (ManualResetEvent lapsed = new ManualResetEvent(false)) {
				DateTime start = DateTime.Now;
				DataInfoMonitor monitor = DataInfoMonitor.AddMonitor(new SilentCounter(), delegate { lapsed.Set(); }, null);
				Assert.That(lapsed.WaitOne(15000), Is.True);
				Assert.That(DateTime.Now - start, Is.GreaterThan(TimeSpan.FromSeconds(7)));
				Assert.That(monitor.TotalData, Is.Zero);
				monitor.Stop();
			}
		}
	}
}
