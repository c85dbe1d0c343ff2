using System;
using System.IO;
using MelvaTec;
using NUnit.Framework;

namespace Tests {
	/// <summary>
	/// Runs once before every test: points the logs and the database at a fresh folder unless the
	/// test command already did, and migrates the database.
	/// </summary>
	[SetUpFixture]
	public class Setup {
		[OneTimeSetUp]
		public void CreateDataFolder() {
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Utility.DataFolderVariable))) {
				string folder = Path.Combine(Path.GetTempPath(), "TalteRelTests" + Guid.NewGuid().ToString("N"));
				Environment.SetEnvironmentVariable(Utility.DataFolderVariable, folder);
			}
			DB.UpdateDatabase();
		}
	}
}
