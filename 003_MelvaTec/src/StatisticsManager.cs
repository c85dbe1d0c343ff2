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

		/// <summary>
		/// The counter's total; 0 while it has none. A time reads back in ticks.
		/// </summary>
		public static long Get(string counter) {
			return Convert.ToInt64(new DB().ExecuteScalar("SELECT Value FROM Statistics WHERE Counter = ?", counter));
		}

		private static void Add(string counter, long value) {
			DB db = new DB();
			db.ExecuteNonQuery("INSERT OR IGNORE INTO Statistics (Counter, Value) SELECT ?, 0", counter);
			db.ExecuteNonQuery("UPDATE Statistics SET Value = Value + ? WHERE Counter = ?", value, counter);
		}
	}
}
