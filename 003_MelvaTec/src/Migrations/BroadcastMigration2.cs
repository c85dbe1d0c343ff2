/*
 * Adds two boolean columns, HasSchedule and HasNowNext, to the Services table created by
 * BroadcastMigration1.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security;
using System.Data.Common;

namespace MelvaTec.Migrations {
	class BroadcastMigration2 : RikMigrations.IMigration {
		public void Up(RikMigrations.DbProvider db) {
			RikMigrations.Table services = db.AlterTable("Services");
			services.AddColumn("HasSchedule", typeof(bool));
			services.AddColumn("HasNowNext", typeof(bool));
			services.Save();
		}

		public void Down(RikMigrations.DbProvider db) {
			throw new NotImplementedException();
		}
	}
}
