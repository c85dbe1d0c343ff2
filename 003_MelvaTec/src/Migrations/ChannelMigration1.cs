/*
 * Creates Channels, keyed by a Name of up to 128 characters, and the ChannelServices table that
 * links channels to services.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security;
using RikMigrations;

namespace MelvaTec.Migrations {
	class ChannelMigration1 : IMigration {
		public void Up(DbProvider db) {
			Table channels = db.AddTable("Channels");
			channels.AddColumn("Name", typeof(string), 128).PrimaryKey();
			channels.AddColumn("Title", typeof(string), 128);
			channels.AddColumn("Visible", typeof(bool)).Default(true);
			channels.AddColumn("Image", typeof(byte[]));
			// Deleted defaults to false, so rows can be marked as deleted without being removed.
			channels.AddColumn("DefaultService", typeof(Guid)).References("Services", "ServiceID");
			channels.AddColumn("Deleted", typeof(bool)).Default(false);
			channels.Save();

			Table services = db.AddTable("ChannelServices");
			services.AddColumn("ChannelName", typeof(string), 128).References("Channels", "Name");
			services.AddColumn("ServiceID", typeof(Guid)).References("Services", "ServiceID");
			// The composite key on ChannelName and ServiceID lets a service be linked to a given
			// channel only once.
			services.AddConstraint("PK_ChannelServices", ConstraintType.PrimaryKey, "ChannelName", "ServiceID");
			services.Save();
		}

		public void Down(DbProvider db) {
			// The link table is dropped first, because it references Channels.
			db.DropTable("ChannelServices");
			db.DropTable("Channels");
		}
	}
}
