/*
 * Creates the Errors table if it is missing, then adds the Logs table and its DateAdded column in
 * steps.
 */
using System;

namespace MelvaTec.Migrations {
	class LogMigrations : RikMigrations.IMigration {
		public void Up(RikMigrations.DbProvider db) {
			DB database = new DB();

			if (!database.TableExists("Errors")) {
				RikMigrations.Table errors = db.AddTable("Errors");
				errors.AddColumn("Time", typeof(DateTime));
				errors.AddColumn("User", typeof(string));
				errors.AddColumn("ExceptionType", typeof(string));
				errors.AddColumn("ExceptionMessage", typeof(string));
				errors.AddColumn("StackTrace", typeof(string));
				errors.AddColumn("InnerExceptions", typeof(string));
				errors.AddColumn("Message", typeof(string));
				errors.AddColumn("Build", typeof(string));
				errors.AddColumn("ClrVersion", typeof(string));
				errors.AddColumn("OperatingSystem", typeof(string));
				errors.Save();
			}

			// Each later step runs only while the value GetModuleVersion returns for 'Errors' is
			// below its number. A database at 2 skips creating Logs, and one at 3 also skips
			// adding DateAdded.
			if (database.GetModuleVersion("Errors") < 2) {
				RikMigrations.Table logs = db.AddTable("Logs");
				logs.AddColumn("User", typeof(string));
				logs.AddColumn("Log", typeof(string));
				logs.Save();
			}

			if (database.GetModuleVersion("Errors") < 3) {
				RikMigrations.Table logs = db.AlterTable("Logs");
				logs.AddColumn("DateAdded", typeof(DateTime));
				logs.Save();
			}
		}

		public void Down(RikMigrations.DbProvider db) {
			throw new NotImplementedException();
		}
	}
}
