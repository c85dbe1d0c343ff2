using System;
using System.Collections.Generic;
using MelvaTec;
using NorveRa;

namespace CalneRix.CardObjects
{
	/// <summary>
	/// The service's handle on an EpgScanner that runs in a card helper. Handlers given to its events
	/// are handed on to the scanner, which calls them directly.
	/// </summary>
	public class EpgScannerProxy : CardObjectProxy
	{
		private readonly EpgScanner scanner;

		public EpgScannerProxy(EpgScanner scanner)
			: base(scanner, scanner.ID)
		{
			this.scanner = scanner;
		}

		public event GenericHandler<SignalStatistics> SignalObtained
		{
			add { scanner.SignalObtained += value; }
			remove { scanner.SignalObtained -= value; }
		}

		public event GenericHandler<Network> NetworkFound
		{
			add { scanner.NetworkFound += value; }
			remove { scanner.NetworkFound -= value; }
		}

		public event GenericHandler<List<EpgEvent>> EventsFound
		{
			add { scanner.EventsFound += value; }
			remove { scanner.EventsFound -= value; }
		}

		public event EventHandler ScanComplete
		{
			add { scanner.ScanComplete += value; }
			remove { scanner.ScanComplete -= value; }
		}

		public event MelvaTec.Utilities.NormelorProgressChangedEventHandler Feedback
		{
			add { scanner.Feedback += value; }
			remove { scanner.Feedback -= value; }
		}

		/// <summary>
		/// Tunes the card and starts the scan, with the broadcast guide when includeEit is set.
		/// </summary>
		public bool Start(bool includeEit)
		{
			return scanner.Start(includeEit);
		}
	}
}
