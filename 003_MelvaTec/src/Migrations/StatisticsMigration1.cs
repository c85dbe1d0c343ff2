/*
 * DB.UpdateDatabase runs Up in the same transaction that records Statistics version 1, so a failed
 * table creation is retried at the next start.
 */
using RikMigrations;

namespace MelvaTec.Migrations {
	/// <summary>
	/// The totals of StatisticsManager (module "Statistics", version 1).
	/// </summary>
	public class StatisticsMigration1 : IMigration {
		public void Up(DbProvider db) {
			Table statistics = db.AddTable("Statistics");
			// The primary key allows only one row per counter name.
			statistics.AddColumn("Counter", typeof(string)).PrimaryKey();
			statistics.AddColumn("Value", typeof(long));
			statistics.Save();
		}

		public void Down(DbProvider db) {
			db.DropTable("Statistics");
		}
	}
}
