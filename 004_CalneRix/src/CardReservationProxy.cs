using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;
using NorveRa;

namespace CalneRix
{
	/// <summary>
	/// The service's handle on a CardReservation that lives in a card helper process, with that
	/// process and the proxies of the objects made on the reservation. When the helper has gone,
	/// the reservation counts as locked and refuses to give up its card; the CardManager's watch
	/// removes it.
	/// </summary>
	public class CardReservationProxy
	{
		private readonly CardReservation reservation;
		private readonly TVCard card;
		private readonly Process process;
		private readonly List<CardObjects.CardObjectProxy> objects = new List<CardObjects.CardObjectProxy>();

		public CardReservationProxy(CardReservation reservation, TVCard card, Process process)
		{
			this.reservation = reservation;
			this.card = card;
			this.process = process;
		}

		public TVCard Card
		{
			get { return card; }
		}

		/// <summary>
		/// The helper process; null when the helper was not started by this service.
		/// </summary>
		public Process Process
		{
			get { return process; }
		}

		public IEnumerable<CardObjects.CardObjectProxy> Objects
		{
			get
			{
				lock (objects)
					return new List<CardObjects.CardObjectProxy>(objects);
			}
		}

		public bool IsLocked
		{
			get
			{
				try
				{
					return reservation.IsLocked;
				}
				catch (RemotingException)
				{
					return true;
				}
			}
		}

		public void Lock()
		{
			reservation.Lock();
		}

		public void AddRef()
		{
			reservation.AddRef();
		}

		public bool RequestRelease()
		{
			try
			{
				return reservation.RequestRelease();
			}
			catch (RemotingException)
			{
				return false;
			}
		}

		public CardObjects.ActiveRecordingProxy GetRecording(Manager manager, PlannedRecording plan)
		{
			return Add(new CardObjects.ActiveRecordingProxy(manager, reservation.GetRecording(plan), plan));
		}

		public CardObjects.ViewerProxy GetViewer(string filename, TuningInfo ti, short pmtPid)
		{
			return Add(new CardObjects.ViewerProxy(reservation.GetViewer(filename, ti, pmtPid)));
		}

		public CardObjects.EpgScannerProxy GetEpgScanner(TuningInfo ti)
		{
			return Add(new CardObjects.EpgScannerProxy(reservation.GetEpgScanner(ti)));
		}

		private T Add<T>(T proxy) where T : CardObjects.CardObjectProxy
		{
			lock (objects)
				objects.Add(proxy);
			return proxy;
		}
	}
}
