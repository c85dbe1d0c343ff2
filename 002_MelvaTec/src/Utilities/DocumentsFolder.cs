using System;
using System.IO;

namespace MelvaTec.Utilities {
	/// <summary>
	/// The program's folder among the user's documents.
	/// </summary>
	public class DocumentsFolder {
		/// <summary>
		/// The path of a file in the folder, which is created when missing.
		/// </summary>
		public string FilePath(string fileName) {
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "MelvaTec");
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, fileName);
		}
	}
}
