/*
 * Adds a byte Status column to PlannedRecordings; Down drops it again.
 */
using RikMigrations;

namespace MelvaTec.Migrations {
	public class RecordingMigrations2 : IMigration {
		public void Up(DbProvider db) {
			Table plannedRecording = db.AlterTable("PlannedRecordings");
			plannedRecording.AddColumn("Status", typeof(byte));
			plannedRecording.Save();
		}

		public void Down(DbProvider db) {
			Table plannedRecording = db.AlterTable("PlannedRecordings");
			plannedRecording.DropColumn("Status");
			plannedRecording.Save();
		}
	}
}
