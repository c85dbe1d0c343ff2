/*
 * Creates the CaptureCards table, keyed by device path, with a name, a card type and two flags.
 */
namespace MelvaTec.Migrations {
	class CardManagerMigration1 : RikMigrations.IMigration {
		public void Up(RikMigrations.DbProvider db) {
			RikMigrations.Table table = db.AddTable("CaptureCards");
			// A length of int.MaxValue lets the path and name hold text of any length, while
			// CardType is capped at 16.
			table.AddColumn("DevicePath", typeof(string), int.MaxValue).PrimaryKey();
			table.AddColumn("Name", typeof(string), int.MaxValue);
			table.AddColumn("CardType", typeof(string), 16);
			table.AddColumn("Enabled", typeof(bool));
			table.AddColumn("RequiresRestart", typeof(bool));
			table.Save();
		}

		public void Down(RikMigrations.DbProvider db) {
			db.DropTable("CaptureCards");
		}
	}
}
