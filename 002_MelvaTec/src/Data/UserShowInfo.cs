using System;

namespace MelvaTec.Data {
	/// <summary>
	/// What the user wants of a show, kept by the show's id.
	/// </summary>
	[Serializable]
	public class UserShowInfo {
	}
}
