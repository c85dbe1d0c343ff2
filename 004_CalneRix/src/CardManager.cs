/*
 * Hands out TV card reservations, each run by a helper process started from the same executable,
 * and shares one reservation among all callers tuned to the same TuningInfo. GetCard first reuses
 * a registered reservation. Otherwise it starts a helper on a free card, and failing that it asks
 * unlocked reservations to give up their card. Starting a helper adds a ready event, and the
 * caller leaves the monitor to wait until the helper calls Register or exits, then looks the
 * reservation up by TuningInfo. The three dictionaries are guarded by locking this instance, and a
 * five-second timer drops reservations whose helper process has died.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System;
using System.Reflection;
using NorveRa;
using MelvaTec;
using DirectShowLib;
using System.Configuration.Install;
using System.Collections;

namespace CalneRix
{
	public class CardManager : EndlessMarshalByRefObject, IDisposable
	{
		/// <summary>
		/// Fires timer_Tick every five seconds, the first time five seconds after construction.
		/// </summary>
		private Timer timer;
		private Manager manager;
		/// <summary>
		/// Stays null until first read through Cards, which then loads the detected cards.
		/// </summary>
		private List<TVCard> cards;

		public CardManager(Manager manager)
			: this(manager, null)
		{
		}

		public CardManager(Manager manager, List<TVCard> cards)
		{
			this.manager = manager;
			this.cards = cards;
			// Reads through Cards, so constructing with a null list runs card detection here.
			foreach (TVCard card in this.Cards)
				Log.WriteLine("Managing: {0} (Enabled: {1}) {2}", card.Name, card.Enabled, card.DevicePath);

			timer = new Timer(new TimerCallback(timer_Tick), null, 5000, 5000);
		}

		/// <summary>
		/// Registered reservations by tuning; a key appears only once its helper has called
		/// Register.
		/// </summary>
		Dictionary<TuningInfo, CardReservationProxy> reservations = new Dictionary<TuningInfo, CardReservationProxy>();
		/// <summary>
		/// Helper process per tuning, added when the helper starts and handed to the proxy in
		/// Register.
		/// </summary>
		Dictionary<TuningInfo, Process> reservationProcesses = new Dictionary<TuningInfo, Process>();
		/// <summary>
		/// A ready event exists only between CreateReservation and Register. Register, or the exit
		/// of a helper that never registered, sets it and removes it.
		/// </summary>
		Dictionary<TuningInfo, AutoResetEvent> reservationReadyEvents = new Dictionary<TuningInfo, AutoResetEvent>();

		private List<TVCard> GetDefaultCards()
		{
			List<TVCard> tvCards = TVCard.LoadAll();
			Log.WriteLine("Detected {0} TV cards.", tvCards.Count);

			return tvCards;
		}
		public Manager Manager { get { return this.manager; } }
		public List<TVCard> Cards { get { this.cards = this.cards ?? GetDefaultCards(); return this.cards; } }
		public int EnabledCardCount { get { return Utility.Reduce<int, TVCard>(this.cards, 0, (count, card) => (card.Enabled ? count + 1 : count)); } }

		public CardObjects.ActiveRecordingProxy GetRecording(Manager manager, PlannedRecording plannedRecording)
		{
			if (plannedRecording.AttemptedCards == null)
				plannedRecording.AttemptedCards = new List<TVCard>();
			// Once every enabled card has been tried, a new round begins: with 2 enabled cards and
			// 2 attempted, the list is cleared and StartAttempts goes up by one.
			if (plannedRecording.AttemptedCards.Count == this.EnabledCardCount)
			{
				plannedRecording.AttemptedCards.Clear();
				plannedRecording.StartAttempts++;
				plannedRecording.Save();
			}

			// Locks the card for recording and skips cards already attempted in this round.
			CardReservationProxy reservation = this.GetCard(plannedRecording.TuningInfo, true, plannedRecording.AttemptedCards, null);
			if (reservation == null)
			{
				Log.WriteLine("No cards available for recording");
				plannedRecording.SetStatus(RecordingStatus.NotEnoughCards);
				return null;
			}
			// Saved before the recording starts, so a later retry picks a different card.
			plannedRecording.AttemptedCards.Add(reservation.Card);
			plannedRecording.Save();

			return reservation.GetRecording(manager, plannedRecording);
		}

		public CardObjects.ViewerProxy GetViewer(string filename, TuningInfo tuningInfo, short pmtPid)
		{
			CardReservationProxy reservation = this.GetCard(tuningInfo, false, null);
			return reservation == null ? null : reservation.GetViewer(filename, tuningInfo, pmtPid);
		}

		public CardObjects.EpgScannerProxy GetEpgScanner(TVCard card, TuningInfo tuningInfo)
		{
			CardReservationProxy reservation = this.GetCard(tuningInfo, false, card);
			// No reservation when no card is free
			return reservation == null ? null : reservation.GetEpgScanner(tuningInfo);
		}
		public CardObjects.EpgScannerProxy GetEpgScanner(TuningInfo tuningInfo)
		{
			CardReservationProxy reservation = this.GetCard(tuningInfo, false, null);
			return reservation == null ? null : reservation.GetEpgScanner(tuningInfo);
		}

		private IEnumerable<TVCard> GetFreeCards(List<TVCard> attemptedCards)
		{
			// A card qualifies when it is enabled, not yet attempted, and holds no registered
			// reservation.
			return Utility.Filter<TVCard>(this.Cards, c => (c.Enabled && ((attemptedCards == null) || !(attemptedCards.Contains(c))) && this.IsFree(c)));
		}

		public void RefreshCards()
		{
			Log.WriteLine("Refreshing cards");
			// IsFree matches cards by DevicePath, so reloaded cards still line up with existing
			// reservations.
			this.cards = this.GetDefaultCards();
		}

		private CardReservationProxy GetCard(TuningInfo tuningInfo, bool lockCard, TVCard requestedCard)
		{
			return this.GetCard(tuningInfo, lockCard, null, requestedCard);
		}
		/// <summary>
		/// Returns a shared, new or reclaimed reservation, or null when none can be had.
		/// </summary>
		internal CardReservationProxy GetCard(TuningInfo tuningInfo, bool lockCard, List<TVCard> attemptedCards, TVCard requestedCard)
		{
			// find an existing card that's tuned at the specified channel
			lock (this)
			{
				// A reservation on the same tuning info that is still starting is waited for, then shared.
				while (this.reservationReadyEvents.ContainsKey(tuningInfo))
					Monitor.Wait(this);
				// Register and the helper's Exited handler both pulse, so after the wait this
				// tuning either has a registered reservation or none.
				CardReservationProxy existingReservation = this.GetByTuningInfo(tuningInfo);

				if (existingReservation != null)
				{
					// A shared reservation is locked if any sharer asks, which keeps it out of the
					// release requests below.
					if (lockCard)
						existingReservation.Lock();

					// increment reference count for the object
					existingReservation.AddRef();

					// return the reservation so that GetGraph can be called
					return existingReservation;
				}
			}

			// find a free card
			CardReservationProxy newReservation = this.GetNewReservation(tuningInfo, lockCard, attemptedCards, requestedCard);

			// No free card: take a snapshot of the reservations under the lock, then ask each
			// unlocked one to give up its card with the lock released.
			if (newReservation == null)
			{
				List<CardReservationProxy> current;
				lock (this)
					current = new List<CardReservationProxy>(this.reservations.Values);
				IEnumerable<CardReservationProxy> unlockedCards = Utility.Filter<CardReservationProxy>(current, r => !r.IsLocked);
				foreach (CardReservationProxy reservation in unlockedCards)
				{
					Log.WriteLine("Attempting to retrieve reservation from {0}", reservation.Card.Name);
					// The first reservation that agrees hands its card to this tuning and no
					// others are asked; the lock is retaken because StartReservation exits and
					// re-enters it.
					if (reservation.RequestRelease())
					{
						// card is now free, so go ahead and start it
						lock (this)
							return this.StartReservation(tuningInfo, lockCard, reservation.Card);
					}
				}
			}

			return newReservation;
		}

		public void Release(TuningInfo info)
		{
			lock (this)
			{
				this.reservations.Remove(info);
				this.reservationProcesses.Remove(info);
			}
		}

		/// <summary>
		/// Runs under the lock, which is released only while waiting for the helper.
		/// </summary>
		private CardReservationProxy GetNewReservation(TuningInfo tuningInfo, bool lockCard, List<TVCard> attemptedCards, TVCard requestedCard)
		{
			lock (this)
			{
				if (requestedCard != null)
				{
					// A requested card that is disabled, busy or already attempted falls through
					// to any other free card.
					if (requestedCard.Enabled && this.IsFree(requestedCard))
					{
						if ((attemptedCards == null) || !(attemptedCards.Contains(requestedCard)))
						{
							AutoResetEvent resetEvent = this.CreateReservation(requestedCard, tuningInfo, lockCard);
							// Exit and Enter balance the lock statement, letting the helper's
							// Register call take the lock while this thread waits.
							Monitor.Exit(this);
							// Returns once Register sets the event or the helper exits.
							resetEvent.WaitOne();
							Monitor.Enter(this);
							// Null when the helper exited without registering.
							return this.GetByTuningInfo(tuningInfo);
						}
					}
				}

				foreach (TVCard card in this.GetFreeCards(attemptedCards))
				{
					if ((attemptedCards == null) || !attemptedCards.Contains(card))
						return this.StartReservation(tuningInfo, lockCard, card);
				}
				// Null when no enabled, unattempted card is free.
				return null;
			}
		}

		/// <summary>
		/// The caller must hold the monitor on this, since it is exited and re-entered around the
		/// wait.
		/// </summary>
		private CardReservationProxy StartReservation(TuningInfo tuningInfo, bool lockCard, TVCard card)
		{
			Log.WriteLine("Starting reservation: {0} on {1}", tuningInfo.SerialiseToString(), card.Name);
			AutoResetEvent resetEvent = this.CreateReservation(card, tuningInfo, lockCard);
			Monitor.Exit(this);
			resetEvent.WaitOne();
			Monitor.Enter(this);
			return this.GetByTuningInfo(tuningInfo);
		}

		private AutoResetEvent CreateReservation(TVCard card, TuningInfo tuningInfo, bool lockCard)
		{
			AutoResetEvent resetEvent = new AutoResetEvent(false);
			// Add throws when this tuning already has a ready event pending.
			this.reservationReadyEvents.Add(tuningInfo, resetEvent);

			// The helper runs in card mode, with the device path, lock flag and serialised tuning
			// as arguments.
			string exe = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "CalneRix.exe");
			Process process = Process.Start(exe, string.Format("card \"{0}\" {1} {2}", card.DevicePath, lockCard, tuningInfo.SerialiseToString()));
			this.reservationProcesses.Add(tuningInfo, process);
			// A helper that exits without registering leaves nothing pending, and its waiter goes on.
			process.EnableRaisingEvents = true;
			// Checks that the pending event is this start's own, so an Exited from an earlier
			// helper on the same tuning does not clear a newer pending start.
			process.Exited += delegate
			{
				lock (this)
				{
					AutoResetEvent pending;
					if (this.reservationReadyEvents.TryGetValue(tuningInfo, out pending) && pending == resetEvent)
					{
						this.reservationReadyEvents.Remove(tuningInfo);
						this.reservationProcesses.Remove(tuningInfo);
					}
					// Wakes GetCard threads waiting for this tuning to stop starting.
					Monitor.PulseAll(this);
				}
				// Also runs when a helper exits after registering, when nothing waits on the event
				// any more.
				resetEvent.Set();
			};

			return resetEvent;
		}

		/// <summary>
		/// Called once the helper's reservation is ready; Add throws if the tuning is already
		/// registered.
		/// </summary>
		public void Register(CardReservation reservation, TVCard card, TuningInfo tuningInfo)
		{
			lock (this)
			{
				Process process;
				// Leaves process null when no helper entry exists for the tuning.
				this.reservationProcesses.TryGetValue(tuningInfo, out process);
				this.reservations.Add(tuningInfo, new CardReservationProxy(reservation, card, process));

				AutoResetEvent resetEvent;
				if (this.reservationReadyEvents.TryGetValue(tuningInfo, out resetEvent))
					resetEvent.Set();

				// Removing the event ends the GetCard wait for this tuning.
				this.reservationReadyEvents.Remove(tuningInfo);
				Monitor.PulseAll(this);
			}
		}

		/// <summary>
		/// Removes at most one dead reservation per tick, stopping the loop right after changing
		/// the dictionary; further dead ones wait for later ticks.
		/// </summary>
		private void timer_Tick(object state)
		{
			lock (this)
			{
				foreach (KeyValuePair<TuningInfo, CardReservationProxy> pair in this.reservations)
				{
					Process process = pair.Value.Process;
					if (process != null && process.HasExited)
					{
						Log.WriteLine("Detected reservation process died - {0}", pair.Key.ToString());
						foreach (CardObjects.CardObjectProxy cardObject in pair.Value.Objects)
						{
							// Recordings on the dead helper are dropped from the manager's running
							// list.
							if (cardObject is CardObjects.ActiveRecordingProxy)
								manager.RunningRecordings.Remove(cardObject as CardObjects.ActiveRecordingProxy);
						}
						this.reservations.Remove(pair.Key);
						this.reservationProcesses.Remove(pair.Key);
						manager.RefreshTimer();
						break;
					}
				}
			}
		}

		public bool IsFree(TVCard card)
		{
			// Only registered reservations count, so a card whose helper is still starting reads
			// as free.
			return this.GetByCard(card) == null;
		}

		private CardReservationProxy GetByCard(TVCard card)
		{
			return Utility.FirstOrNull<CardReservationProxy>(this.reservations.Values, r => r.Card.DevicePath == card.DevicePath);
		}

		private CardReservationProxy GetByTuningInfo(TuningInfo info)
		{
			CardReservationProxy proxy = null;
			if (this.reservations.TryGetValue(info, out proxy))
				return proxy;
			return null;
		}

		~CardManager()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}
		/// <summary>
		/// Kills each helper still running, iterating over a copy of the processes.
		/// </summary>
		public void Dispose(bool disposing)
		{
			this.timer.Dispose();
			this.reservations.Clear();
			foreach (Process process in new List<Process>(this.reservationProcesses.Values))
			{
				if (!process.HasExited)
					process.Kill();
			}
			this.reservationProcesses.Clear();

			if (disposing)
				GC.SuppressFinalize(this);
		}
	}
}
