using System;

namespace MelvaTec {
	/// <summary>
	/// Debugging switches of the program.
	/// </summary>
	[Flags]
	public enum DebugLevel {
		None = 0,
		/// <summary>
		/// Gather the guide data from the first gatherer only.
		/// </summary>
		DebugOnlyGatherService = 1
	}
}
