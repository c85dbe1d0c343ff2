using System;

namespace MelvaTec.Data {
	/// <summary>
	/// A show the user records.
	/// </summary>
	[Serializable]
	public class Recording : Show {
		public Recording() {
		}
	}
}
