namespace CalneRix
{
	/// <summary>
	/// What the computer does once a recording has ended normally, stored as a byte in
	/// PlannedRecordings.ShutdownType.
	/// </summary>
	public enum ShutdownType : byte
	{
		None = 0,
		StandBy,
		Hibernate,
		Shutdown
	}
}
