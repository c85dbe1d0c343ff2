using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MelvaTec {
	/// <summary>
	/// Manages crash-dump files in the ErrorDumps folder under the common application data folder.
	/// </summary>
	public static class DumpManager {
		[DllImport("clrdump.dll", SetLastError=true, CharSet=CharSet.Unicode)]
		private static extern int RegisterFilter(string FileName, int DumpType);

		/// <summary>
		/// Dumps land in the same folder that AvailableDumps lists, so both build the path from the
		/// same two parts.
		/// </summary>
		public static void SetupDumpFilter(string filename) {
			filename = Utility.GetPath(Environment.SpecialFolder.CommonApplicationData, "ErrorDumps", filename);
			RegisterFilter(filename, 0);
		}

		public static string GetDumpFile(string filename) {
			return Utility.GetPath(Environment.SpecialFolder.CommonApplicationData, "ErrorDumps", filename);
		}

		public static string[] AvailableDumps() {
			string folder = Utility.GetFolder(Environment.SpecialFolder.CommonApplicationData, "ErrorDumps");
			return Directory.GetFiles(folder, "*.dmp");
		}
	}
}
