/*
 * Adds a short Priority column with a default of 64 to CaptureCards; Down drops it.
 */
namespace MelvaTec.Migrations {
	class CardManagerMigration2 : RikMigrations.IMigration {
		public void Up(RikMigrations.DbProvider db) {
			RikMigrations.Table table = db.AlterTable("CaptureCards");
			table.AddColumn("Priority", typeof(short)).Default(64);
			table.Save();
		}

		public void Down(RikMigrations.DbProvider db) {
			RikMigrations.Table table = db.AlterTable("CaptureCards");
			table.DropColumn("Priority");
			table.Save();
		}
	}
}
