/*
 * Creates PlannedRecordings and its key/value property table, then adds a Bandwidth column.
 */
using System;
using RikMigrations;

namespace MelvaTec.Migrations {
	public class RecordingMigrations1 : IMigration {
		public void Up(DbProvider db) {
			// Both tables are created only when PlannedRecordings is missing, so an existing
			// database keeps its tables and data.
			if (!db.TableExists("PlannedRecordings")) {
				Table plannedRecordings = db.AddTable("PlannedRecordings");
				plannedRecordings.AddColumn("PlannedRecordingID", typeof(Guid)).PrimaryKey();
				plannedRecordings.AddColumn("Target", typeof(string));
				plannedRecordings.AddColumn("Frequency", typeof(int));
				plannedRecordings.AddColumn("PmtPID", typeof (Int16));
				plannedRecordings.AddColumn("Start", typeof(DateTime));
				plannedRecordings.AddColumn("Stop", typeof(DateTime));
				plannedRecordings.AddColumn("FileType", typeof(Byte));
				plannedRecordings.AddColumn("ShutdownType", typeof(Byte));
				plannedRecordings.AddColumn("IsCancelled", typeof(bool));

				plannedRecordings.Save();

				Table plannedRecordingsProperties = db.AddTable("PlannedRecordingsProperties");
				plannedRecordingsProperties.AddColumn("PlannedRecordingID", typeof(Guid));
				plannedRecordingsProperties.AddColumn("Key", typeof(string));
				plannedRecordingsProperties.AddColumn("Value", typeof(string));
				// The key on PlannedRecordingID and Key holds one value per property name for each
				// recording.
				plannedRecordingsProperties.AddConstraint("PK_PlannedRecordingsProperties", ConstraintType.PrimaryKey, "PlannedRecordingID", "Key");
				plannedRecordingsProperties.Save();
			}

			// Runs outside the guard, so Bandwidth, with a default of 7, is added whether the
			// table was just created or already existed.
			Table plannedRecording = db.AlterTable("PlannedRecordings");
			plannedRecording.AddColumn("Bandwidth", typeof(int)).Default(7);
			plannedRecording.Save();
		}

		public void Down(DbProvider db) {
			// The property table is dropped before PlannedRecordings.
			db.DropTable("PlannedRecordingsProperties");
			db.DropTable("PlannedRecordings");
		}
	}
}
