namespace MelvaTec.Forms {
	/// <summary>
	/// What the trial popup tells the user.
	/// </summary>
	public enum TrialMode {
		/// <summary>
		/// The trial is running.
		/// </summary>
		Trial
	}
}
