// Stand-in for a BDA DVB-T tuner/capture card filter: tuned by its network provider, it emits the multiplex of a listed frequency as a transport stream.
using System;
using DirectShowLib.BDA;

namespace DirectShowLib.StandIn
{
	/// <summary>
	/// The filter a stand-in card's device path gives. Signal is present and locked only while tuned to a frequency the
	/// tuner file lists; while running it then emits that multiplex at a steady rate.
	/// </summary>
	internal class StandInTunerFilter : StandInFilter, IBDA_SignalStatistics
	{
		private const double PacketsPerMillisecond = TransportStreamGenerator.PacketsPerSecond / 1000.0;
		private int frequency = -1;
		private int bandwidth = -1;
		private Multiplex multiplex;
		private TransportStreamGenerator generator;
		private DateTime started;
		private DateTime tuned;
		private long emitted;

		internal StandInTunerFilter(TunerCard card)
			: base(card.Name, 1, 1)
		{
			Pins[0].Name = "Input0";
			Pins[1].Name = "MPEG2 Transport";
			Pins[1].MediaType = new AMMediaType { majorType = MediaType.Stream, subType = MediaSubType.Mpeg2Transport };
		}

		internal void Tune(int frequency, int bandwidth)
		{
			lock (this)
			{
				if (frequency == this.frequency && bandwidth == this.bandwidth) return;
				this.frequency = frequency;
				this.bandwidth = bandwidth;
				TunerFile file = TunerFile.Current;
				multiplex = file.FindMultiplex(frequency, bandwidth);
				generator = multiplex == null ? null : new TransportStreamGenerator(multiplex, file);
				tuned = DateTime.UtcNow;
				Restart();
			}
		}

		private void Restart()
		{
			started = DateTime.UtcNow;
			emitted = 0;
		}

		protected override void OnRun()
		{
			lock (this) Restart();
		}

		/// <summary>
		/// Emits the packets due since the start (at most two seconds' worth after a stall); nothing once the multiplex's
		/// dataStopsAfter seconds have passed since tuning.
		/// </summary>
		internal override void Pump()
		{
			lock (this)
			{
				if (generator == null) return;
				if (multiplex.DataStopsAfter > 0 && DateTime.UtcNow - tuned > TimeSpan.FromSeconds(multiplex.DataStopsAfter)) return;
				long due = (long)((DateTime.UtcNow - started).TotalMilliseconds * PacketsPerMillisecond);
				if (due - emitted > 2 * TransportStreamGenerator.PacketsPerSecond) emitted = due - 2 * TransportStreamGenerator.PacketsPerSecond;
				while (emitted < due && IsRunning)
				{
					byte[] packet = generator.NextPacket();
					emitted++;
					Deliver(packet, packet.Length);
				}
			}
		}

		public int get_SignalStrength(out int plDbStrength)
		{
			Multiplex tuned = multiplex;
			plDbStrength = tuned == null ? 0 : tuned.Strength;
			return DsError.S_OK;
		}

		public int get_SignalQuality(out int plPercentQuality)
		{
			Multiplex tuned = multiplex;
			plPercentQuality = tuned == null ? 0 : tuned.Quality;
			return DsError.S_OK;
		}

		public int get_SignalPresent(out bool pfPresent)
		{
			pfPresent = multiplex != null;
			return DsError.S_OK;
		}

		public int get_SignalLocked(out bool pfLocked)
		{
			pfLocked = multiplex != null;
			return DsError.S_OK;
		}
	}
}
