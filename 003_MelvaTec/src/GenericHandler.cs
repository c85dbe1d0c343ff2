namespace MelvaTec {
	/// <summary>
	/// An event handler whose argument is any type, for events that cross processes.
	/// </summary>
	public delegate void GenericHandler<T>(object sender, T e);
}
