using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;
using MelvaTec.Migrations;

namespace MelvaTec {
	/// <summary>
	/// The only way into the SQLite database in the data folder. Values are bound to positional ?
	/// placeholders in argument order.
	/// </summary>
	public class DB {
		/// <summary>
		/// Every migration, in the order it runs: by module, then by the version it brings the
		/// module to. Channels needs the Services table of Broadcast version 1.
		/// </summary>
		private static readonly object[][] migrations = {
			new object[] { "Errors", 3, typeof(LogMigrations) },
			new object[] { "CardManager", 1, typeof(CardManagerMigration1) },
			new object[] { "CardManager", 2, typeof(CardManagerMigration2) },
			new object[] { "Broadcast", 1, typeof(BroadcastMigration1) },
			new object[] { "Broadcast", 2, typeof(BroadcastMigration2) },
			new object[] { "Channels", 1, typeof(ChannelMigration1) },
			new object[] { "Channels", 2, typeof(AddChannelIndexes) },
			new object[] { "Recordings", 1, typeof(RecordingMigrations1) },
			new object[] { "Recordings", 2, typeof(RecordingMigrations2) },
			new object[] { "Statistics", 1, typeof(StatisticsMigration1) },
			new object[] { "ShowCache", 1, typeof(ShowCacheMigration1) },
		};

		public static string FileName {
			get { return Path.Combine(Utility.DataFolder, "TalteRel.db"); }
		}

		/// <summary>
		/// Brings every module up to its latest version. Each step runs in its own transaction
		/// together with the new version number, so a failed step is retried at the next start.
		/// </summary>
		public static void UpdateDatabase() {
			Utility.CheckFolderSecurity(Utility.DataFolder);
			DB db = new DB();
			db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS ModuleVersions (Module TEXT PRIMARY KEY, Version INTEGER)");
			foreach (object[] migration in migrations) {
				string module = (string)migration[0];
				int version = (int)migration[1];
				using (LockedDbConnection connection = db.CreateConnection())
				using (SqliteTransaction transaction = connection.Connection.BeginTransaction()) {
					if (db.GetModuleVersion(connection, module) >= version)
						continue;
					RikMigrations.IMigration step = (RikMigrations.IMigration)Activator.CreateInstance((Type)migration[2]);
					step.Up(new RikMigrations.DbProvider(connection.Connection));
					Execute(connection, "INSERT OR REPLACE INTO ModuleVersions (Module, Version) SELECT ?, ?", module, version).ExecuteNonQuery();
					transaction.Commit();
				}
			}
		}

		public LockedDbConnection CreateConnection() {
			return new LockedDbConnection(FileName);
		}

		/// <summary>
		/// The reader belongs to the connection, which must outlive it. Arguments beyond the
		/// placeholders of the SQL are not bound.
		/// </summary>
		public DbDataReader ExecuteReader(LockedDbConnection connection, string sql, params object[] args) {
			return Execute(connection, sql, args).ExecuteReader();
		}

		public int ExecuteNonQuery(string sql, params object[] args) {
			using (LockedDbConnection connection = CreateConnection())
				return Execute(connection, sql, args).ExecuteNonQuery();
		}

		/// <summary>
		/// Returns null when the query gives no row.
		/// </summary>
		public object ExecuteScalar(string sql, params object[] args) {
			using (LockedDbConnection connection = CreateConnection()) {
				object result = Execute(connection, sql, args).ExecuteScalar();
				return result == DBNull.Value ? null : result;
			}
		}

		public bool TableExists(string table) {
			return Convert.ToInt32(ExecuteScalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = ?", table)) > 0;
		}

		/// <summary>
		/// Returns 0 for a module that has never been migrated.
		/// </summary>
		public int GetModuleVersion(string module) {
			using (LockedDbConnection connection = CreateConnection())
				return GetModuleVersion(connection, module);
		}

		private int GetModuleVersion(LockedDbConnection connection, string module) {
			object version = Execute(connection, "SELECT Version FROM ModuleVersions WHERE Module = ?", module).ExecuteScalar();
			return version == null ? 0 : Convert.ToInt32(version);
		}

		private static SqliteCommand Execute(LockedDbConnection connection, string sql, params object[] args) {
			SqliteCommand command = connection.Connection.CreateCommand();
			command.CommandText = sql;
			int placeholders = sql.Split('?').Length - 1;
			for (int i = 0; i < args.Length && i < placeholders; i++) {
				object value = args[i];
				if (value == null)
					value = DBNull.Value;
				else if (value is Enum)
					value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
				command.Parameters.Add(new SqliteParameter { Value = value });
			}
			return command;
		}
	}
}
