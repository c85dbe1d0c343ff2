using System;

namespace MelvaTec {
	/// <summary>
	/// Reports exceptions that were caught so that the work could go on.
	/// </summary>
	public static class DebugException {
		/// <summary>
		/// Writes the exception to the error log.
		/// </summary>
		public static void CheckException(Exception e) {
			Log.WriteError(e);
		}
	}
}
