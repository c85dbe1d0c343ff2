/*
 * Creates the Networks, Services and ServiceStreams tables, each keyed by a Guid ID.
 */
using System;
using System.Data.Common;

namespace MelvaTec.Migrations {
	class BroadcastMigration1 : RikMigrations.IMigration {
		public void Up(RikMigrations.DbProvider db) {
			try {
				RikMigrations.Table networks = db.AddTable("Networks");
				networks.AddColumn("ID", typeof(Guid)).PrimaryKey();
				networks.AddColumn("Name", typeof(string));
				networks.AddColumn("Frequency", typeof(int));
				networks.AddColumn("Bandwidth", typeof(int));
				networks.Save();

				// Must come after Networks, because NetworkID references Networks.ID and cannot be
				// null.
				RikMigrations.Table services = db.AddTable("Services");
				services.AddColumn("ID", typeof(Guid)).PrimaryKey();
				services.AddColumn("NetworkID", typeof(Guid)).NotNull().References("Networks", "ID");
				services.AddColumn("Name", typeof(string));
				services.AddColumn("Type", typeof(string));
				services.AddColumn("PmtPid", typeof(int));
				services.AddColumn("PcrPid", typeof(int));
				services.AddColumn("ProgramNumber", typeof(int));
				services.AddColumn("ChannelNumber", typeof(int));
				services.Save();

				// Each stream belongs to one service through ServiceID and keeps optional binary
				// ExtraData.
				RikMigrations.Table streams = db.AddTable("ServiceStreams");
				streams.AddColumn("ID", typeof(Guid)).PrimaryKey();
				streams.AddColumn("ServiceID", typeof(Guid)).NotNull().References("Services", "ID");
				streams.AddColumn("Type", typeof(string));
				streams.AddColumn("PID", typeof(int));
				streams.AddColumn("ExtraData", typeof(byte[]));
				streams.Save();
			} catch (Exception) {
				throw;
			}
		}

		public void Down(RikMigrations.DbProvider db) {
			// Drops in reverse order of creation, so no table is dropped while another still
			// references it.
			db.DropTable("ServiceStreams");
			db.DropTable("Services");
			db.DropTable("Networks");
		}
	}
}
