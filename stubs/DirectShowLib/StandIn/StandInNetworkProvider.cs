// Stand-in for a BDA network provider filter: keeps the tuning space and tune request and tunes the tuner filter on its output pin.
using System;
using DirectShowLib.BDA;

namespace DirectShowLib.StandIn
{
	/// <summary>
	/// Common part of the network providers. The current tune request goes to the tuner connected to the output pin
	/// when it is put, when the output gets connected and when the filter runs.
	/// </summary>
	public abstract class StandInNetworkProvider : StandInFilter, ITuner
	{
		private ITuningSpace tuningSpace;
		private ITuneRequest tuneRequest;

		protected StandInNetworkProvider(string name)
			: base(name, 0, 1)
		{
			Pins[0].Name = "Antenna Out";
		}

		public int get_TuningSpace(out ITuningSpace TuningSpace) { TuningSpace = tuningSpace; return DsError.S_OK; }
		public int put_TuningSpace(ITuningSpace TuningSpace) { tuningSpace = TuningSpace; return DsError.S_OK; }

		public int put_TuneRequest(ITuneRequest TuneRequest)
		{
			int hr = Validate(TuneRequest);
			if (hr < 0) return hr;
			tuneRequest = TuneRequest;
			if (tuningSpace == null) TuneRequest.get_TuningSpace(out tuningSpace);
			HandOver();
			return DsError.S_OK;
		}

		/// <summary>A request needs a locator with a frequency.</summary>
		private static int Validate(ITuneRequest TuneRequest)
		{
			if (TuneRequest == null) return DsError.E_POINTER;
			ILocator locator;
			TuneRequest.get_Locator(out locator);
			if (locator == null) return DsError.E_INVALIDARG;
			return DsError.S_OK;
		}

		private StandInTunerFilter Tuner
		{
			get
			{
				StandInPin peer = Pins[0].Peer;
				return peer == null ? null : peer.Filter as StandInTunerFilter;
			}
		}

		private void HandOver()
		{
			StandInTunerFilter tuner = Tuner;
			ITuneRequest request = tuneRequest;
			if (tuner == null || request == null) return;
			ILocator locator;
			request.get_Locator(out locator);
			int frequency = -1;
			int bandwidth = -1;
			if (locator != null) locator.get_CarrierFrequency(out frequency);
			IDVBTLocator terrestrial = locator as IDVBTLocator;
			if (terrestrial != null) terrestrial.get_Bandwidth(out bandwidth);
			tuner.Tune(frequency, bandwidth);
		}

		internal override void OnPinConnected(StandInPin pin)
		{
			HandOver();
		}

		protected override void OnRun()
		{
			HandOver();
		}
	}
}
