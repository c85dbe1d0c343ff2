using System;

namespace MelvaTec {
	/// <summary>
	/// Comparisons of times.
	/// </summary>
	public static class DateTimeExtensions {
		/// <summary>
		/// True when time has reached other, allowing it to fall short by tolerance.
		/// </summary>
		public static bool IsReached(this DateTime time, DateTime other, TimeSpan tolerance) {
			return time >= other - tolerance;
		}
	}
}
