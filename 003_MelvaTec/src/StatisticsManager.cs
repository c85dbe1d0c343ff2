using System;

namespace MelvaTec {
	/// <summary>
	/// Running totals kept in the Statistics table, one row per counter. A time is added in ticks.
	/// </summary>
	public static class StatisticsManager {
		public static void Increment(string counter) {
			Add(counter, 1);
		}

		public static void Add(string counter, TimeSpan value) {
			Add(counter, value.Ticks);
		}

		private static void Add(string counter, long value) {
			DB db = new DB();
			db.ExecuteNonQuery("INSERT OR IGNORE INTO Statistics (Counter, Value) SELECT ?, 0", counter);
			db.ExecuteNonQuery("UPDATE Statistics SET Value = Value + ? WHERE Counter = ?", value, counter);
		}
	}
}
