using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MelvaTec {
	/// <summary>
	/// Manages crash-dump files in the ErrorDumps folder under the data folder, beside the logs.
	/// </summary>
	public static class DumpManager {
		[DllImport("clrdump.dll", SetLastError=true, CharSet=CharSet.Unicode)]
		private static extern int RegisterFilter(string FileName, int DumpType);

		/// <summary>
		/// Dumps land in the same folder that AvailableDumps lists, so both build the path from the
		/// same two parts.
		/// </summary>
		public static void SetupDumpFilter(string filename) {
			filename = GetDumpFile(filename);
			RegisterFilter(filename, 0);
		}

		public static string GetDumpFile(string filename) {
			return Path.Combine(GetFolder(), filename);
		}

		public static string[] AvailableDumps() {
			return Directory.GetFiles(GetFolder(), "*.dmp");
		}

		/// <summary>
		/// The ErrorDumps folder of the data folder, created if missing.
		/// </summary>
		private static string GetFolder() {
			string folder = Path.Combine(Utility.DataFolder, "ErrorDumps");
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
