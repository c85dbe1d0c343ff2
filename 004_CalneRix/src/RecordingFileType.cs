namespace CalneRix
{
	/// <summary>
	/// The format a recording is written in, stored as a byte in PlannedRecordings.FileType.
	/// </summary>
	public enum RecordingFileType : byte
	{
		/// <summary>
		/// The service's packets of the MPEG-2 transport stream, as broadcast (.ts).
		/// </summary>
		TransportStream = 0,
		/// <summary>
		/// Windows' stream buffer format (.dvr-ms).
		/// </summary>
		StreamBuffer
	}
}
