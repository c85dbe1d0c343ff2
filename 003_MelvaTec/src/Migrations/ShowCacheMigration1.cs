using System;
using RikMigrations;

namespace MelvaTec.Migrations {
	/// <summary>
	/// The guide's show cache of the front end: the shows per channel and time, and the
	/// programmes of each show in order.
	/// </summary>
	class ShowCacheMigration1 : IMigration {
		public void Up(DbProvider db) {
			Table shows = db.AddTable("CachedShows");
			shows.AddColumn("ShowID", typeof(Guid)).PrimaryKey();
			shows.AddColumn("ChannelName", typeof(string), 128).NotNull();
			shows.AddColumn("StartTime", typeof(DateTime)).NotNull();
			shows.AddColumn("EndTime", typeof(DateTime)).NotNull();
			shows.Save();

			Table programmes = db.AddTable("CachedProgrammes");
			programmes.AddColumn("ShowID", typeof(Guid)).References("CachedShows", "ShowID");
			programmes.AddColumn("Position", typeof(int));
			programmes.AddColumn("Title", typeof(string));
			programmes.AddColumn("Description", typeof(string));
			programmes.AddConstraint("PK_CachedProgrammes", ConstraintType.PrimaryKey, "ShowID", "Position");
			programmes.Save();
		}

		/// <summary>
		/// The programmes go first because they reference the shows.
		/// </summary>
		public void Down(DbProvider db) {
			db.DropTable("CachedProgrammes");
			db.DropTable("CachedShows");
		}
	}
}
