namespace MelvaTecCommon {
	/// <summary>
	/// A window that a second start of the program can bring forward over remoting.
	/// </summary>
	public interface IRemoteControlledForm {
		/// <summary>
		/// Shows the window and brings it to the front.
		/// </summary>
		void RemoteShow();
	}
}
