using System;
using System.Threading;
using DirectShowLib;
using DirectShowLib.StandIn;

namespace Tests.NorveRa {
	/// <summary>
	/// A renderer that counts the samples reaching its input pin.
	/// </summary>
	public class PayloadCounter : StandInFilter {
		private int samples;

		public PayloadCounter()
			: base("Payload Counter", 1, 0) {
		}

		protected override void Receive(IPin inputPin, byte[] data, int length) {
			Interlocked.Increment(ref samples);
		}

		/// <summary>
		/// The samples counted over the next interval.
		/// </summary>
		public int CountFor(int milliseconds) {
			Interlocked.Exchange(ref samples, 0);
			Thread.Sleep(milliseconds);
			return Interlocked.Exchange(ref samples, 0);
		}
	}
}
