// Stand-in for DirectShow's Infinite Pin Tee filter: every packet on its input goes to every connected output; a free output always exists.
using System;
using System.Runtime.InteropServices;
using DirectShowLib.StandIn;

namespace DirectShowLib
{
	/// <summary>A new output pin appears whenever one gets connected; it comes first, so output 0 is always free.</summary>
	[Guid("F8388A40-D5BB-11d0-BE5A-0080C706568E")]
	public class InfTee : StandInFilter
	{
		private int outputs = 1;

		public InfTee()
			: base("Infinite Pin Tee Filter", 1, 0)
		{
			AddPin(PinDirection.Output, "Output1", null);
		}

		internal override void OnPinConnected(StandInPin pin)
		{
			if (pin.Direction != PinDirection.Output) return;
			foreach (StandInPin other in Pins)
			{
				if (other.Direction == PinDirection.Output && other.Peer == null) return;
			}
			AddPin(PinDirection.Output, "Output" + (++outputs), null, true);
		}

		protected override void Receive(IPin inputPin, byte[] data, int length)
		{
			Deliver(data, length);
		}
	}
}
