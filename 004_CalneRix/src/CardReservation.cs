using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

using MelvaTec;
using NorveRa;
using NorveRa.TVLibrary;

namespace CalneRix {
	public class CardReservation : EndlessMarshalByRefObject, IDisposable {
		#region Variables
		internal NormelorSinkAttachment normelorSinkAttachment;
		private DataInfoMonitor dataInfoMonitor;

		private CardManager manager;
		private List<CardObjects.CardObjectProxy> cardObjects = new List<CardObjects.CardObjectProxy>();
		private TVCard card;
		private TuningInfo tuningInfo;

		/// <summary>
		/// The creator holds the first reference. When the count reaches zero, the tuning is
		/// released from the manager and the reservation is disposed.
		/// </summary>
		private int referenceCount = 1;
		private int lockCount = 0;

		private ManualResetEvent disposalEvent = new ManualResetEvent(false);

		private TVGraph sourceGraph;

		/// <summary>
		/// Event that occurs when there is no data in the graph
		/// </summary>
		public event EventHandler NoData;

		private bool currentlyDisposing = false;
		#endregion

		/// <summary>
		/// Creates a new Card Reservation
		/// </summary>
		/// <param name="manager">Card Manager Object</param>
		/// <param name="card">Card to use</param>
		/// <param name="tuningInfo">Tuning details</param>
		/// <param name="lockCard">Whether the card should be created in a locked state</param>
		public CardReservation(CardManager manager, TVCard card, TuningInfo tuningInfo, bool lockCard) {
			this.manager = manager;
			this.card = card;
			this.tuningInfo = tuningInfo;
			// Counts as one lock, which needs one matching Unlock.
			if (lockCard)
				lockCount++;

			Log.WriteLine("Starting manager for {0}", card.Name);
		}

		#region Properties
		/// <summary>
		/// Gets the card manager object
		/// </summary>
		public CardManager Manager {
			get { return manager; }
		}
		/// <summary>
		/// Gets the card object
		/// </summary>
		public TVCard Card {
			get { return card; }
		}
		/// <summary>
		/// Gets the tuning information object
		/// </summary>
		public TuningInfo TuningInfo {
			get { return tuningInfo; }
		}
		/// <summary>
		/// Gets whether the object is locked
		/// </summary>
		public bool IsLocked {
			get { return lockCount > 0; }
		}
		#endregion

		#region Lock/Release
		/// <summary>
		/// Locks the object
		/// When locked, requests for release of the object will be ignored 
		/// (CardObjects should not then be able to choose to release a shared card)
		/// Note that multiple locks may be set and each must be unlocked.
		/// </summary>
		public void Lock() {
			lock (this) {
				lockCount++;
			}
		}

		/// <summary>
		/// Unlocks the object
		/// </summary>
		public void Unlock() {
			lock (this) {
				lockCount--;
			}
		}

		/// <summary>
		/// Adds a card object to be locked until explicitly released
		/// </summary>
		/// <param name="cardObject">CardObject</param>
		/// <param name="id">New ID</param>
		public void AddCardObject(CardObject cardObject, Guid id) {
			lock (this) {
				cardObjects.Add(new CardObjects.CardObjectProxy(cardObject, id));
			}
		}

		/// <summary>
		/// Requests the release of this card allocation from locked components
		/// CardObjects which have been explicitly added are required to decide
		/// whether they want to respond to this request (they may release their hold
		/// on the object and request to dispose), and return the result
		/// </summary>
		/// <returns>Whether to proceed with disposal</returns>
		public bool RequestRelease() {
			// Any object that refuses aborts the whole release before the manager or the graph is
			// touched.
			foreach (CardObjects.CardObjectProxy cardObject in cardObjects) {
				if (!cardObject.RequestRelease()) return false;
			}
			try {
				// A RemotingException from the manager is ignored so that disposal still goes
				// ahead.
				if (manager != null)
					manager.Release(tuningInfo);
			} catch (System.Runtime.Remoting.RemotingException) {}
			Dispose();
			return true;
		}
		#endregion

		#region Source Graph Handling
		/// <summary>
		/// Gets the strength and quality of the signal for the current source graph
		/// </summary>
		/// <returns>SignalStatistics object if available</returns>
		public SignalStatistics GetSignalStatistics() {
			if (sourceGraph == null)
				return null;
			return sourceGraph.GetSignalStatistics();
		}

		private TVGraph GetSourceGraph() {
			GC.Collect();
			lock (this) {
				// One source graph is shared by every user of the reservation. Later calls reuse
				// it and skip the tuning.
				if (sourceGraph != null)
					return sourceGraph;

				//Reset card driver if required
				if (card.RequiresRestart) RestartCard();

				Log.WriteLine("Creating source graph - {0}", Card.Name);

				sourceGraph = card.CreateGraph();

				//Set up NormelorSink as source
				normelorSinkAttachment = new NormelorSinkAttachment(card.Name + Guid.NewGuid().ToString());
				// The fresh Guid gives each sink a distinct name even on the same card.
				sourceGraph.Attach(normelorSinkAttachment);

				Log.WriteLine("Running graph");
				// On failure the field is cleared so a later call builds a new graph rather than
				// reusing a dead one.
				if (!sourceGraph.RunGraph()) {
					sourceGraph.Stop();
					sourceGraph.Dispose();
					sourceGraph = null;
					throw new TuningException();
				}

				// Tune to the channel
				sourceGraph.SubmitTuneRequest(tuningInfo);
				int count = 0;
				SignalStatistics stats = null;
				// Reads signal statistics up to 4 times and sleeps 2 s only after a non-null
				// reading that is not good, so the worst case waits about 6 s. Null readings are
				// retried at once, with no sleep.
				while (count < 4 && (stats == null || !stats.IsGood) ) {
					if (stats != null)
						Thread.Sleep(2000);

					stats = sourceGraph.GetSignalStatistics();
					count++;
					if (stats != null)
						Log.WriteLine("Signal Strength: {0}, Quality: {1}", stats.Strength, stats.Quality);
				}
				if (stats == null || !stats.IsGood) {
					Log.WriteLine("Unable to tune source graph");

					// Need to burn the remaining NormelorSink and graph here since they will never be released
					this.normelorSinkAttachment = null;
					sourceGraph.Stop();
					sourceGraph.Dispose();
					sourceGraph = null;

					throw new TuningException();
				}

				// Create a monitor that raises an event when there is no data in the normelorSink
				dataInfoMonitor =
					DataInfoMonitor.AddMonitor(
					normelorSinkAttachment.DataInfo,
					new EventHandler(this.OnNoData), null);

				return sourceGraph;
			}
		}

		/// <summary>
		/// Restarts a card as required
		/// </summary>
		private void RestartCard() {
			// Keeps the text after "?\", turns '#' into '\', then cuts at the second backslash, so
			// "\\?\a#b#c#d" gives "a\b".
			string deviceID = card.DevicePath.Substring(card.DevicePath.IndexOf("?\\") + 2)
							 .Replace('#', '\\');
			deviceID = deviceID.Substring(0,
									deviceID.IndexOf("\\", deviceID.IndexOf("\\") + 1));
			Log.WriteLine("Resetting card driver - {0}", deviceID);
			string cmd = Path.Combine(
				Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
				"NormelorDriverManager.exe");
			ProcessStartInfo info = new ProcessStartInfo(cmd, "\"" + deviceID + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			Process p = Process.Start(info);
			// Waits at most 120000 ms (2 minutes) for the reset tool, then throws, so graph
			// creation is abandoned.
			if (!p.WaitForExit(120000)) {
				Log.WriteLine("Card reset timed out");
				p.Kill();
				p.Dispose();
				throw new Exception("Unable to reset card as required");
			}
			Log.WriteLine("Reset result: " + p.StandardOutput.ReadToEnd());
			p.Dispose();
			// Graph creation is held back 4 s after every driver reset.
			Thread.Sleep(4000);
		}

		private void OnNoData(object sender, EventArgs args) {
			Log.WriteLine("No data in NormelorSink: {0}", TuningInfo);
			if (NoData != null)
				foreach (Delegate del in NoData.GetInvocationList()) {
					try {
						del.DynamicInvoke(new object[] { sender, args });
					} catch { } // Ignore disconnected objects
				}
		}

		/// <summary>
		/// Retrieves a NormelorGraph object
		/// NormelorGraph objects are disposable - they won't actually dispose the underlying source 
		/// graph, only remove the NormelorSink attachment etc
		/// </summary>
		/// <returns></returns>
		public NormelorSourceGraph GetGraph() {
			lock (this) {
				if (GetSourceGraph() == null)
					return null;

				// Each call wraps the same shared attachment. Disposing the wrapper leaves the
				// source graph running.
				return new NormelorSourceGraph(normelorSinkAttachment);
			}
		}
		#endregion

		#region Release Handling
		/// <summary>
		/// Reserves an object for use
		/// Dispose must be called when the object is no longer required
		/// </summary>
		public void AddRef() {
			lock (this) {
				referenceCount++;
			}
			Log.WriteLine("Add reference for {0} - {1}", TuningInfo, referenceCount);
		}

		/// <summary>
		/// Releases a component
		/// If the caller was holding the component locked, they should
		/// set wasLocked, which will cause the component to be unlocked
		/// </summary>
		/// <param name="wasLocked">Whether the component should be unlocked</param>
		public void Release(bool wasLocked) {
			// Do nothing if we are currently disposing
			if (currentlyDisposing) return;

			lock (this) {
				// Logs the count as it will be after this release.
				Log.WriteLine("Releasing reservation for {0} - {1} left", TuningInfo, referenceCount - 1);
				if (wasLocked)
					Unlock();
				referenceCount--;
				// Unlock above re-enters the same monitor, which is allowed because the lock is
				// reentrant.
				if (referenceCount == 0) {
					try {
						if (manager != null) manager.Release(tuningInfo);
					} catch (System.Runtime.Remoting.RemotingException) {}
					Dispose();
				}
			}
		}
		/// <summary>
		/// Releases a component
		/// If calling this removes the only locked object, this object
		/// will be disposed and released
		/// </summary>
		public void Release(Guid id, bool wasLocked) {
			// Do nothing if we are currently disposing
			if (currentlyDisposing) return;

			lock (this) {
				// The nested Release takes the same lock again on this thread.
				Release(wasLocked);
				cardObjects.RemoveAll(delegate(CardObjects.CardObjectProxy p) { return p.ID == id; });
			}
		}

		/// <summary>
		/// Waits for all tasks using this 
		/// </summary>
		public void WaitForDisposal() {
			// Blocks until Dispose has run. The event is never reset, so later waits return at
			// once.
			disposalEvent.WaitOne();
		}
		#endregion

		/// <summary>
		/// Retrieves an ActiveRecording object used for recording 
		/// </summary>
		/// <returns></returns>
		public ActiveRecording GetRecording(PlannedRecording plannedRecording) {
			return new ActiveRecording(this, plannedRecording);
		}
		
		/// <summary>
		/// Retrieves a Viewer object used for viewing
		/// </summary>
		/// <returns></returns>
		public Viewer GetViewer(string filename, NorveRa.TuningInfo tuningInfo, short pmtPid) {
			return new Viewer(this, tuningInfo, filename, pmtPid);
		}

		/// <summary>
		/// Retrieves a EpgScanner object used for epg retrieval
		/// </summary>
		/// <returns></returns>
		public CardObjects.EpgScanner GetEpgScanner(NorveRa.TuningInfo tuningInfo) {
			return new CardObjects.EpgScanner(this, tuningInfo);
		}

		#region IDisposable Members
		~CardReservation() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
		}

		/// <summary>
		/// Disposes the reservation
		/// </summary>
		/// <param name="disposing">If we are disposing, suppress the finalization and perform a garbage collect</param>
		private void Dispose(bool disposing) {
			// Set first so that Release calls arriving during disposal return without changing the
			// count.
			currentlyDisposing = true;
			// The finalizer path skips both suppression and the forced collection.
			if (disposing) GC.SuppressFinalize(this);

			// Stopped before the graph is torn down, so no NoData is raised for a graph being
			// disposed.
			if (dataInfoMonitor != null) dataInfoMonitor.Stop();

			lock (this) {
				foreach (CardObjects.CardObjectProxy cardObject in cardObjects) {
					cardObject.Dispose();
				}
				cardObjects.Clear();
			}

			//Close down the graph
			Log.WriteLine("Disposing reservation");
			if (sourceGraph != null) {
				sourceGraph.Stop();
				sourceGraph.Dispose();
				sourceGraph = null;
			}

			// Forces the count to zero whatever it was, so the reservation cannot be reused.
			referenceCount = 0;
			disposalEvent.Set();

			if (disposing) GC.Collect();
		}
		#endregion
	}
}
