/*
 * Checks DB.UpdateDatabase, which creates or upgrades the SQLite tables and records each module's
 * schema version. Each test points the data-folder environment variable at a new subfolder, so the
 * database starts absent, and restores the variable afterwards. Schema reads the stored CREATE
 * statements back so that runs can be compared.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using MelvaTec;
using NUnit.Framework;

namespace Tests.Common {
	[TestFixture]
	public class MigrationTests {
		private string oldFolder;

		[SetUp]
		public void UseAnEmptyFolder() {
			oldFolder = Environment.GetEnvironmentVariable(Utility.DataFolderVariable);
			Environment.SetEnvironmentVariable(Utility.DataFolderVariable, Path.Combine(oldFolder, "migrate" + Guid.NewGuid().ToString("N")));
		}

		[TearDown]
		public void RestoreFolder() {
			Environment.SetEnvironmentVariable(Utility.DataFolderVariable, oldFolder);
		}

		/// <summary>
		/// Every table with its quoted columns, from SQLite's own record of the schema.
		/// </summary>
		private static string Schema() {
			List<string> tables = new List<string>();
			DB db = new DB();
			using (LockedDbConnection connection = db.CreateConnection())
			using (DbDataReader reader = db.ExecuteReader(connection, "SELECT sql FROM sqlite_master WHERE type = 'table' ORDER BY name"))
				while (reader.Read())
					tables.Add(reader.GetString(0));
			// Tables are ordered by name, so two identical schemas give identical strings.
			return string.Join("\n", tables.ToArray());
		}

		[Test]
		public void ANewFileGetsEveryTableAndASecondRunChangesNothing() {
			DB.UpdateDatabase();
			string schema = Schema();
			foreach (string column in new[] { "\"Priority\" SMALLINT DEFAULT 64", "\"HasNowNext\" BOOLEAN", "\"Index\" INTEGER DEFAULT -1",
				"\"Bandwidth\" INTEGER DEFAULT 7", "\"Status\" TINYINT", "\"DateAdded\" DATETIME", "\"OperatingSystem\" TEXT",
				"CONSTRAINT \"PK_ChannelServices\" PRIMARY KEY (\"ChannelName\", \"ServiceID\")", "\"ExtraData\" BLOB" })
				StringAssert.Contains(column, schema);
			Assert.That(new DB().GetModuleVersion("Errors"), Is.EqualTo(3));
			Assert.That(new DB().GetModuleVersion("Recordings"), Is.EqualTo(2));

			// A second run on an up-to-date file must leave every CREATE statement exactly as it
			// was.
			DB.UpdateDatabase();
			Assert.That(Schema(), Is.EqualTo(schema));
		}

		[Test]
		public void ErrorsAtVersionOneIsBroughtUpToDateKeepingItsRows() {
			DB db = new DB();
			Utility.CheckFolderSecurity(Utility.DataFolder);
			// Builds an Errors table by hand and records it at version 1 in ModuleVersions.
			// UpdateDatabase then has to run the steps from version 1 to version 3 over an
			// existing table.
			db.ExecuteNonQuery("CREATE TABLE Errors ([Time] DATETIME, [User] TEXT, ExceptionType TEXT, ExceptionMessage TEXT, StackTrace TEXT, InnerExceptions TEXT, Message TEXT, Build TEXT, ClrVersion TEXT, OperatingSystem TEXT)");
			db.ExecuteNonQuery("CREATE TABLE ModuleVersions (Module TEXT PRIMARY KEY, Version INTEGER)");
			db.ExecuteNonQuery("INSERT INTO ModuleVersions (Module, Version) SELECT ?, ?", "Errors", 1);
			// This row, written at version 1, must survive the upgrade.
			new Log.ErrorItem(new Exception("kept"), "old row").Save();

			DB.UpdateDatabase();

			Assert.That(Log.ErrorItem.GetItems().ConvertAll(e => e.ExceptionMessage), Is.EqualTo(new[] { "kept" }));
			Assert.That(db.GetModuleVersion("Errors"), Is.EqualTo(3));
			// Writing a user log after the upgrade shows that the table it needs now exists.
			Log.SaveLog("user", "after the upgrade");
			Assert.That(Log.UserLog.GetAll()[0].Log, Is.EqualTo("after the upgrade"));
		}
	}
}
