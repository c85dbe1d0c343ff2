using System;
using System.Threading;

namespace CalneRix.CardObjects
{
	/// <summary>
	/// The service's handle on a recording that runs in a card helper. When the recording ends, the
	/// proxy takes it out of the Manager's running recordings and raises RecordingStopped.
	/// </summary>
	public class ActiveRecordingProxy : CardObjectProxy
	{
		private readonly Manager manager;
		private readonly ActiveRecording recording;
		private readonly PlannedRecording plannedRecording;
		private readonly ManualResetEvent finished = new ManualResetEvent(false);

		public ActiveRecordingProxy(Manager manager, ActiveRecording recording, PlannedRecording plannedRecording)
			: base(recording, recording.ID)
		{
			this.manager = manager;
			this.recording = recording;
			this.plannedRecording = plannedRecording;
			recording.RecordingFinished += this.OnRecordingFinished;
		}

		/// <summary>
		/// The service's copy of the plan.
		/// </summary>
		public PlannedRecording PlannedRecording
		{
			get { return plannedRecording; }
		}

		public ActiveRecording Recording
		{
			get { return recording; }
		}

		public bool Start()
		{
			return recording.Start();
		}

		/// <summary>
		/// Returns once the recording has ended and told the service so (or after 30 s).
		/// </summary>
		public void Stop()
		{
			recording.Stop();
			finished.WaitOne(30000);
		}

		/// <summary>
		/// Called from the card helper when the recording has ended (public, as remoting needs).
		/// A recording that never started is not among the running ones and raises nothing.
		/// </summary>
		public void OnRecordingFinished(object sender, EventArgs e)
		{
			bool wasRunning;
			lock (manager.RunningRecordings)
				wasRunning = manager.RunningRecordings.Remove(this);
			if (wasRunning)
			{
				manager.OnRecordingStopped(this);
				manager.RefreshTimer();
			}
			finished.Set();
		}
	}
}
