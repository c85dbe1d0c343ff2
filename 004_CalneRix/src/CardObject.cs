/*
 * Base for objects that use a card reservation. A subclass calls ObtainReservation, which fetches
 * the reservation's graph, raises SignalObtained with signal statistics and lets the subclass
 * prepare and run the graph. On success the object adds itself to the reservation under its Guid
 * and keeps the graph. On failure it releases the reservation, disposes the graph and drops both.
 * Stop and Dispose release the reservation and dispose the graph.
 */
using System;
using NorveRa;
using MelvaTec;
using NorveRa.TVLibrary;
using System.Windows.Forms;
using System.Runtime.Remoting;

namespace CalneRix
{
	/// <summary>
	/// CardObject holds a reservation whilst it is in use - it manages startup and frees resources when it is stopped.
	/// </summary>
	public abstract class CardObject : EndlessMarshalByRefObject, IDisposable
	{
		private Guid id = Guid.NewGuid();
		private CardManager cardManager;
		private TuningInfo tuningInfo;
		private CardReservation reservation;
		private NormelorSourceGraph graph;
		private bool locksCard;
		private int startAttempts;

		internal CardObject(CardReservation reservation, TuningInfo tuningInfo, bool locksCard)
		{
			this.cardManager = reservation.Manager;
			this.reservation = reservation;
			this.tuningInfo = tuningInfo;
			this.locksCard = locksCard;
		}
		public Guid ID { get { return this.id; } }
		public CardManager CardManager { get { return this.cardManager; } }
		public TuningInfo TuningInfo { get { return this.tuningInfo; } }
		internal CardReservation Reservation { get { return this.reservation; } }
		public NormelorSourceGraph Graph { get { return this.graph; } }
		public bool LocksCard { get { return this.locksCard; } }
		public virtual int StartAttempts { get { return this.startAttempts; } protected set { this.startAttempts = value; } }

		/// <summary>
		/// Returns false without trying when no reservation is held.
		/// </summary>
		protected bool ObtainReservation(int maxAttempts)
		{
			if (this.reservation != null)
			{
				if (AttemptStart())
				{
					this.reservation.AddCardObject(this, this.ID);
					return true;
				}
				this.reservation = null;
			}
			return false;
		}

		private bool AttemptStart()
		{
			NormelorSourceGraph cardGraph = null;

			try
			{
				cardGraph = this.reservation.GetGraph();

				if (cardGraph != null)
				{
					this.OnSignalObtained();

					if (PrepareAndRunGraph(cardGraph))
					{
						this.graph = cardGraph;
						return true;
					}
				}
			}
			catch (TuningException)
			{
				Log.WriteLine("Unable to tune graph.");
			}
			catch (Exception ex)
			{
				Log.WriteError(ex, "Failed to setup reservation - {0}", ex);
			}

			// Every failure path, a null graph included, reaches here and hands the reservation
			// back under this object's id before dropping it.
			this.reservation.Release(this.ID, this.LocksCard);
			this.reservation = null;
			if (cardGraph != null)
			{
				cardGraph.Dispose();
				cardGraph = null;
			}
			GC.Collect();
			return false;
		}

		public abstract bool RequestRelease();

		protected abstract bool PrepareAndRunGraph(NormelorSourceGraph graph);

		/// <summary>
		/// The graph is stopped before the reservation is released and disposed only afterwards; a
		/// RemotingException on release is ignored so the graph still gets disposed.
		/// </summary>
		public virtual void Stop()
		{
			if (this.graph != null)
				this.graph.Stop();

			if (this.reservation != null)
			{
				try
				{
					this.reservation.Release(this.id, this.LocksCard);
				}
				catch (RemotingException)
				{
				}
				this.reservation = null;
			}

			if (this.graph != null)
			{
				this.graph.Dispose();
				this.graph = null;
			}
		}

		/// <summary>
		/// Called in a different thread - BE CAREFUL!
		/// </summary>
		private event GenericHandler<SignalStatistics> signalObtained;
		public event GenericHandler<SignalStatistics> SignalObtained { add { this.signalObtained += value; } remove { this.signalObtained -= value; } }
		/// <summary>
		/// Each handler is called on its own, so one failing or unreachable remote handler does not
		/// stop the rest.
		/// </summary>
		protected void OnSignalObtained()
		{
			SignalStatistics stats = this.reservation.GetSignalStatistics();
			if ((this.signalObtained != null) && (this.reservation != null))
			{
				foreach (GenericHandler<SignalStatistics> action in this.signalObtained.GetInvocationList())
				{
					try { action(this, stats); }
					catch (RemotingException ex)
					{
						Log.WriteRemotingException(ex, "OnSignalObtained");
					}
					catch (Exception ex) { Log.WriteError(ex, "OnSignalObtained"); }
				}
			}
		}

		~CardObject()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}
		/// <summary>
		/// Finalizer and Dispose both end in Stop, which can run twice because it nulls what it
		/// frees.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				GC.SuppressFinalize(this);
			this.Stop();
		}
	}
}
