/*
 * Adds an integer Index column with a default of -1 to the Channels table; Down drops the column
 * again.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security;
using RikMigrations;

namespace MelvaTec.Migrations {
	class AddChannelIndexes : IMigration {
		public void Up(DbProvider db) {
			Table channels = db.AlterTable("Channels");
			channels.AddColumn("Index", typeof(int)).Default(-1);
			channels.Save();
		}

		public void Down(DbProvider db) {
			Table channels = db.AlterTable("Channels");
			channels.DropColumn("Index");
			channels.Save();
		}
	}
}
