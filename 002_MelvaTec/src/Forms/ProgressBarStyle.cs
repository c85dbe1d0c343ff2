namespace MelvaTec.Forms {
	/// <summary>
	/// How a progress bar shows progress.
	/// </summary>
	public enum ProgressBarStyle {
		/// <summary>
		/// A bar that fills with the progress.
		/// </summary>
		Continuous,
		/// <summary>
		/// A moving bar for work of unknown length.
		/// </summary>
		Marquee
	}
}
