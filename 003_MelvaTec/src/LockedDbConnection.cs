using System;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace MelvaTec {
	/// <summary>
	/// An open connection to the database file. SQLite locks the file itself; the busy timeout makes
	/// a connection wait for the service, its card helpers or the front end to finish rather than fail.
	/// </summary>
	public class LockedDbConnection : IDisposable {
		/// <summary>
		/// How long a statement waits for another process's lock, in milliseconds.
		/// </summary>
		private const int BusyTimeout = 30000;

		private SqliteConnection connection;

		public LockedDbConnection(string fileName) {
			connection = new SqliteConnection("Data Source=" + fileName);
			connection.Open();
			using (DbCommand command = connection.CreateCommand()) {
				command.CommandText = "PRAGMA busy_timeout = " + BusyTimeout;
				command.ExecuteNonQuery();
			}
		}

		public SqliteConnection Connection {
			get { return connection; }
		}

		public void Dispose() {
			if (connection != null) {
				connection.Dispose();
				connection = null;
			}
		}
	}
}
