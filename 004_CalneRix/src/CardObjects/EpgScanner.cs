using System;
using System.Collections.Generic;
using System.Threading;
using MelvaTec;
using NorveRa;
using NorveRa.TVLibrary;
using MelvaTec.Utilities;

namespace CalneRix.CardObjects
{
	/// <summary>
	/// Reads a multiplex's network, its services and, when asked, its broadcast guide (EIT). Once the
	/// card is tuned, the scan runs on a thread of its own and reports through the events, ending
	/// with ScanComplete. A scanner does not lock its card.
	/// </summary>
	public class EpgScanner : CardObject
	{
		private bool includeEit;

		public event GenericHandler<Network> NetworkFound;
		public event GenericHandler<List<EpgEvent>> EventsFound;
		public event EventHandler ScanComplete;
		public event NormelorProgressChangedEventHandler Feedback;

		internal EpgScanner(CardReservation reservation, TuningInfo tuningInfo)
			: base(reservation, tuningInfo, false)
		{
		}

		/// <summary>
		/// Tunes the card and starts the scan; false when the card could not be tuned.
		/// </summary>
		public bool Start(bool includeEit)
		{
			this.includeEit = includeEit;
			return ObtainReservation(1);
		}

		public override bool RequestRelease()
		{
			return true;
		}

		protected override bool PrepareAndRunGraph(NormelorSourceGraph graph)
		{
			if (!graph.RunGraph())
				return false;
			Thread thread = new Thread(delegate() { Scan(graph); });
			thread.IsBackground = true;
			thread.Start();
			return true;
		}

		private void Scan(NormelorSourceGraph graph)
		{
			try
			{
				Fire(Feedback, new NormelorProgressChangedEventArgs(0, "Reading the network at " + TuningInfo));
				Network network = ScanningManager.ScanNetwork(graph.SectionsFilter, TuningInfo);
				if (network != null)
				{
					Fire(NetworkFound, network);
					if (includeEit)
					{
						Fire(Feedback, new NormelorProgressChangedEventArgs(50, "Reading the broadcast guide of " + network.Name));
						Fire(EventsFound, ScanningManager.ScanEpg(graph.SectionsFilter, TuningInfo));
					}
				}
			}
			catch (Exception ex)
			{
				Log.WriteError(ex, "Scanning {0}", TuningInfo);
			}
			Fire(ScanComplete, EventArgs.Empty);
		}

		/// <summary>
		/// Calls each handler on its own, so a subscriber that has gone does not keep the others
		/// from hearing.
		/// </summary>
		private void Fire(Delegate handlers, object argument)
		{
			if (handlers == null)
				return;
			foreach (Delegate handler in handlers.GetInvocationList())
			{
				try
				{
					handler.DynamicInvoke(this, argument);
				}
				catch (Exception ex)
				{
					Log.WriteLine("Error in scanner event - {0}", ex);
				}
			}
		}
	}
}
