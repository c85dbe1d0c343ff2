namespace CalneRix
{
	/// <summary>
	/// What became of a planned recording, stored as a byte in PlannedRecordings.Status.
	/// </summary>
	public enum RecordingStatus : byte
	{
		/// <summary>
		/// The recording ended at its stop time. Only this status leads to the statistics and the
		/// planned shutdown when a recording ends.
		/// </summary>
		Normal = 0,
		/// <summary>
		/// The recording has started.
		/// </summary>
		New,
		/// <summary>
		/// The user stopped the recording.
		/// </summary>
		Stopped,
		/// <summary>
		/// The stream stopped carrying data.
		/// </summary>
		NoData,
		/// <summary>
		/// No card was free when the recording was due.
		/// </summary>
		NotEnoughCards,
		/// <summary>
		/// The plan needs no more recording: it ended normally or the user stopped it. A plan that
		/// ends Normal or Stopped is stored with this status, so that it is never started again.
		/// </summary>
		Success
	}
}
