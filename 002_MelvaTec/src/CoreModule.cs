using System.Windows.Forms;

namespace MelvaTec {
	/// <summary>
	/// The module every other module stands on: the licence check comes first, then the
	/// database is brought up to date for the modules that keep their data there.
	/// </summary>
	[Dependancy(typeof(LicensingModule))]
	public class CoreModule : IModule {
		public CoreModule() {
		}

		/// <summary>
		/// Runs the database migrations.
		/// </summary>
		public void Initialise() {
			DB.UpdateDatabase();
		}

		public void Shutdown() {
		}

		/// <summary>
		/// (Not used)
		/// </summary>
		public Control GetConfig() {
			return null;
		}
	}
}
