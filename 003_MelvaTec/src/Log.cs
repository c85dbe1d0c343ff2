/*
 * Writes diagnostic text to a ring of rotating log files, and can echo it to the console and a
 * text box. It also stores exceptions and user actions as rows in the Errors and Logs database
 * tables. The static constructor sets the base path before any write. Each Write or WriteLine call
 * locks the class, and OpenLog then picks or rotates the file to append to. When a write throws,
 * ProcessFailedLog may ask for a new folder through LogFailedDialog, and the write is retried only
 * once the path has changed.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using DevComponents.DotNetBar;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;

namespace MelvaTec {
	public class Log {
		/// <summary>
		/// Size in bytes (51,200) above which OpenLog moves on to the next file in the ring.
		/// </summary>
		private const int maxLogSize = 50 * 1024;
		/// <summary>
		/// Files are named base_0.log to base_3.log and reused in turn.
		/// </summary>
		private const int logFileCount = 4;
		
		/// <summary>
		/// Runs before any member is used, so basePath is set before OpenLog builds file names from
		/// it.
		/// </summary>
		static Log() {
			Utility.CheckFolderSecurity(Utility.DataFolder);

			if (Assembly.GetEntryAssembly() == null)
				SetBasePath("NUnit");
			else
				SetBasePath(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase));
		}
		
		/// <summary>
		/// Only the prefix is set here; OpenLog appends '_n.log', and a LogFile that is set still
		/// takes precedence.
		/// </summary>
		public static void SetBasePath(string baseFileName) {
			basePath = Path.Combine(Utility.DataFolder, baseFileName);
		}

		/// <summary>
		/// Records a user action in Logs, stamped with local time; UserLog reads these rows back.
		/// </summary>
		public static void SaveLog(string user, string log) {
			new DB().ExecuteNonQuery("INSERT INTO Logs (DateAdded, User, Log) SELECT ?, ?, ?", DateTime.Now, user, log);
		}

		/// <summary>
		/// One row of the Errors table, either built from a live exception and saved, or read back
		/// through GetItems.
		/// </summary>
		public class ErrorItem {
			/// <summary>
			/// Filled from ROWID only when the item is read from the database; items built from an
			/// exception keep 0.
			/// </summary>
			private int id;
			private DateTime time;
			private string user;
			private string exceptionType;
			private string exceptionMessage;
			private string stackTrace;
			private string innerExceptions;
			private string message;
			private string build;
			private string clrVersion;
			private string operatingSystem;

			/// <summary>
			/// Returns all error rows, oldest first; a row whose reading throws, such as one with a
			/// null Time, is left out instead of failing the whole list.
			/// </summary>
			public static List<ErrorItem> GetItems() {
				List<ErrorItem> result = new List<ErrorItem>();

				DB db = new DB();
				using (LockedDbConnection connection = db.CreateConnection())
				using (System.Data.Common.DbDataReader reader = db.ExecuteReader(connection, "SELECT [Time], [User], ExceptionType, ExceptionMessage, StackTrace, Message, InnerExceptions, Build, ClrVersion, ROWID, OperatingSystem FROM Errors ORDER BY [Time] ASC")) {
					while (reader.Read()) {
						try {
							result.Add(new ErrorItem(reader));
						} catch {
						}
					}
				}

				return result;
			}

			/// <summary>
			/// Same as GetItems() but limited to the count oldest rows, the same oldest-first
			/// selection that DeleteItems uses.
			/// </summary>
			public static List<ErrorItem> GetItems(int count) {
				List<ErrorItem> result = new List<ErrorItem>();

				DB db = new DB();
				using (LockedDbConnection connection = db.CreateConnection())
				using (System.Data.Common.DbDataReader reader = db.ExecuteReader(connection, String.Format("SELECT [Time], [User], ExceptionType, ExceptionMessage, StackTrace, Message, InnerExceptions, Build, ClrVersion, ROWID, OperatingSystem FROM Errors ORDER BY [Time] ASC LIMIT {0}", count))) {
					while (reader.Read()) {
						try {
							result.Add(new ErrorItem(reader));
						} catch {
						}
					}
				}

				return result;
			}
			/// <summary>
			/// Removes the count oldest rows by Time, picked by ROWID through an ordered, limited
			/// subquery.
			/// </summary>
			public static void DeleteItems(int count) {
				DB db = new DB();
				db.ExecuteNonQuery(String.Format("DELETE FROM Errors WHERE ROWID IN (SELECT ROWID FROM Errors ORDER BY [Time] ASC LIMIT {0})", count));
			}
			public static void Delete(int id) {
				new DB().ExecuteNonQuery("DELETE FROM Errors WHERE ROWID = ?", id);
			}
			public static void Delete(Log.ErrorItem item) {
				new DB().ExecuteNonQuery("DELETE FROM Errors WHERE ROWID = ?", item.id);
			}
			
			public ErrorItem() {
			}

			/// <summary>
			/// Captures the exception details and the running environment at the moment of the
			/// call; User is left null.
			/// </summary>
			public ErrorItem(Exception e, string message) {
				time = DateTime.Now;
				exceptionType = e.GetType().ToString();
				exceptionMessage = e.Message;
				stackTrace = e.StackTrace;
				this.message = message;

				// Walks the whole inner-exception chain and appends each exception's text with no
				// separator.
				StringBuilder innerEx = new StringBuilder();
				for (Exception ex = e.InnerException; ex != null; ex = ex.InnerException)
					innerEx.Append(ex.ToString());

				this.innerExceptions = innerEx.ToString();

				build = Application.ProductVersion;
				clrVersion = Environment.Version.ToString();
				operatingSystem = Environment.OSVersion.VersionString;
			}

			/// <summary>
			/// Reads by position, so ordinals 0 to 10 must stay in step with the column order of
			/// the SELECT in GetItems; Time (0) and ROWID (9) are read without a null check.
			/// </summary>
			private ErrorItem(System.Data.IDataReader reader) {
				time = reader.GetDateTime(0);
				if (!reader.IsDBNull(1))
					user = reader.GetString(1);
				if (!reader.IsDBNull(2))
					exceptionType = reader.GetString(2);
				if (!reader.IsDBNull(3))
					exceptionMessage = reader.GetString(3);
				if (!reader.IsDBNull(4))
					stackTrace = reader.GetString(4);
				if (!reader.IsDBNull(5))
					message = reader.GetString(5);
				if (!reader.IsDBNull(6))
					innerExceptions = reader.GetString(6);
				if (!reader.IsDBNull(7))
					build = reader.GetString(7);
				if (!reader.IsDBNull(8))
					clrVersion = reader.GetString(8);
				id = reader.GetInt32(9);
				if (!reader.IsDBNull(10))
					operatingSystem = reader.GetString(10);
				
			}

			public int ID {
				get { return id; }
			}

			public DateTime Time {
				get { return time; }
				set { time = value; }
			}
	
			public string User {
				get { return user; }
				set { user = value; }
			}

			public string ExceptionType {
				get { return exceptionType; }
				set { exceptionType = value; }
			}
	
			public string ExceptionMessage {
				get { return exceptionMessage; }
				set { exceptionMessage = value; }
			}

			public string StackTrace {
				get { return stackTrace; }
				set { stackTrace = value; }
			}

			public string InnerExceptions {
				get { return innerExceptions; }
				set { innerExceptions = value; }
			}

			public string Message {
				get { return message; }
				set { message = value; }
			}

			public string Build {
				get { return build; }
				set { build = value; }
			}

			public string ClrVersion {
				get { return clrVersion; }
				set { clrVersion = value; }
			}

			public string OperatingSystem {
				get { return operatingSystem; }
				set { operatingSystem = value; }
			}

			/// <summary>
			/// Inserts a new row on each call; the id field is not updated, so a saved item still
			/// reports ID 0.
			/// </summary>
			public void Save() {
				DB db = new DB();
				db.ExecuteNonQuery("INSERT INTO Errors ([Time], [User], ExceptionType, ExceptionMessage, StackTrace, Message, InnerExceptions, Build, ClrVersion, OperatingSystem) " +
					"SELECT ?, ?, ?, ?, ?, ?, ?, ?, ?, ?",
					time, user, exceptionType, exceptionMessage, stackTrace, message, innerExceptions, build, clrVersion, operatingSystem);
			}
		}

		/// <summary>
		/// One row of Logs, as written by SaveLog.
		/// </summary>
		public class UserLog {
			/// <summary>
			/// Shared by both queries, and the constructor's ordinals 0 to 2 follow this order.
			/// </summary>
			private const string Fields = "DateAdded, User, Log";

			private DateTime dateAdded;
			private string user;
			private string log;

			/// <summary>
			/// Newest first; a row that throws while being read is skipped.
			/// </summary>
			public static List<UserLog> GetAll() {
				List<UserLog> result = new List<UserLog>();

				DB db = new DB();
				using (LockedDbConnection connection = db.CreateConnection())
				using (System.Data.Common.DbDataReader reader = db.ExecuteReader(connection, "SELECT " + Fields + " FROM Logs ORDER BY DateAdded DESC")) {
					while (reader.Read()) {
						try {
							result.Add(new UserLog(reader));
						} catch {
						}
					}
				}

				return result;
			}

			/// <summary>
			/// Rows whose User is NULL are also left out, because NULL &lt;&gt; ? is not true in
			/// SQL.
			/// </summary>
			public static List<UserLog> GetAllExcludeUser(string excludeUser) {
				List<UserLog> result = new List<UserLog>();

				DB db = new DB();
				using (LockedDbConnection connection = db.CreateConnection())
				using (System.Data.Common.DbDataReader reader = db.ExecuteReader(connection, "SELECT " + Fields + " FROM Logs WHERE [User] <> ? ORDER BY DateAdded DESC", excludeUser)) {
					while (reader.Read()) {
						try {
							result.Add(new UserLog(reader));
						} catch {
						}
					}
				}

				return result;
			}

			/// <summary>
			/// GetValue().ToString() turns any stored type into text; a null column leaves its
			/// field at the default.
			/// </summary>
			private UserLog(System.Data.Common.DbDataReader reader) {
				if (!reader.IsDBNull(0))
					dateAdded = reader.GetDateTime(0);
				if (!reader.IsDBNull(1))
					user = reader.GetValue(1).ToString();
				if (!reader.IsDBNull(2))
					log = reader.GetValue(2).ToString();
			}

			public DateTime DateAdded {
				get { return dateAdded; }
				set { dateAdded = value; }
			}

			public string User {
				get { return user; }
				set { user = value; }
			}

			public string Log {
				get { return log; }
				set { log = value; }
			}
		}

		/// <summary>
		/// When set, every write appends to this one file and size rotation is skipped.
		/// </summary>
		private static string logFile;
		public static string LogFile {
			get { return logFile; }
			set { logFile = value; }
		}

		private static bool echoConsole;
		public static bool EchoConsole {
			get { return echoConsole; }
			set { echoConsole = value; }
		}

		private static string basePath;
		public static string BasePath {
			get { return basePath; }
			set { basePath = value; }
		}

		/// <summary>
		/// When set, each entry is also appended to this control's Text.
		/// </summary>
		private static TextBoxBase textBox;
		public static TextBoxBase TextBox {
			get { return textBox; }
			set { textBox = value; }
		}

		/// <summary>
		/// The lock on the Log type serialises writers in the process and is re-entrant, so the
		/// retry after ProcessFailedLog can run inside it on the same thread. Output goes to the
		/// console, then the text box, then the file, and an exception from any of them leads to
		/// the failure handling.
		/// </summary>
		public static void WriteLine(object param) {
			lock (typeof(Log)) {
				try {
					if (EchoConsole)
						Console.WriteLine(param);
					if (textBox != null)
						textBox.Text += param.ToString() + "\r\n";
					using (StreamWriter writer = OpenLog()) {
						// Each file entry starts with the local day/month and time, then the
						// executing assembly's version.
						writer.Write("{0:dd/MM HH:mm:ss} - {1}: ", DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);
						writer.WriteLine(param);
						writer.Flush();
					}
				} catch {
					// Retries only when the dialog has moved the log to another folder; otherwise
					// the entry is dropped.
					if (ProcessFailedLog())
						WriteLine(param);
				}
			}
		}

		public static void WriteLine(string format, params object[] args) {
			lock (typeof(Log)) {
				try {
					if (EchoConsole)
						Console.WriteLine(format, args);
					if (textBox != null)
						textBox.Text += string.Format(format + "\r\n", args);
					using (StreamWriter writer = OpenLog()) {
						writer.Write("{0:dd/MM HH:mm:ss} - {1}: ", DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);
						writer.WriteLine(format, args);
						writer.Flush();
					}
				} catch {
					if (ProcessFailedLog())
						WriteLine(format, args);
				}
			}
		}

		/// <summary>
		/// Adds no newline, yet every call still writes the time and version prefix to the file, so
		/// text built over several calls gets a prefix on each piece.
		/// </summary>
		public static void Write(string format, params object[] args) {
			lock (typeof(Log)) {
				try {
					if (EchoConsole)
						Console.Write(format, args);
					if (textBox != null)
						textBox.Text += string.Format(format, args);
					using (StreamWriter writer = OpenLog()) {
						writer.Write("{0:dd/MM HH:mm:ss} - {1}: ", DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);
						writer.Write(format, args);
						writer.Flush();
					}
				} catch {
					if (ProcessFailedLog())
						Write(format, args);
				}
			}
		}

		/// <summary>
		/// Saves the exception to Errors first; if that save throws, its exception is written to
		/// the file before the original one.
		/// </summary>
		public static void WriteError(Exception e) {
			try {
				AddError(e, null);
			} catch (Exception ex) {
				WriteLine(ex);
			}

			WriteLine(e);
		}

		public static void WriteError(Exception e, string format, params object[] args) {
			string message = string.Format(format, args);
			try {
				AddError(e, message);
			} catch (Exception ex) {
				WriteLine(ex);
			}

			// The cast selects WriteLine(object); a plain string would bind to the format
			// overload, and any braces in the exception text would be parsed as format items. The
			// message is joined to the exception text with no separator.
			WriteLine((object)(message + e.ToString()));
		}

		/// <summary>
		/// After the error is logged, each registered remoting channel name is listed; a failure
		/// while listing is ignored.
		/// </summary>
		public static void WriteRemotingException(RemotingException e, string format, params object[] args) {
			WriteError(e, format, args);

			try {
				foreach (IChannel channel in ChannelServices.RegisteredChannels) {
					WriteLine("Remoting Channel: {0}", channel.ChannelName);
				}
			} catch {
			}
		}

		public static void AddError(Exception e, string message) {
			new ErrorItem(e, message).Save();
		}

		public static int GetErrorCount() {
			return Convert.ToInt32(new DB().ExecuteScalar("SELECT Count(ROWID) FROM Errors"));
		}

		/// <summary>
		/// Throws InvalidOperationException when ExecuteScalar returns null.
		/// </summary>
		public static DateTime GetOldestErrorTime() {
			object val = new DB().ExecuteScalar("SELECT [Time] FROM Errors ORDER BY [Time] ASC LIMIT 1");
			if (val == null)
				throw new InvalidOperationException();

			return Convert.ToDateTime(val);
		}

		/// <summary>
		/// Returns the most recently written of baseName_0.log to baseName_3.log in the data
		/// folder, or null when none exist. For example, if _1 and _2 exist and _2 is newer,
		/// fileNum becomes 2. With no files, every time stays MinValue, fileNum stays 0, and the
		/// missing _0.log gives null. Unlike OpenLog, it ignores size and any folder chosen in
		/// LogFailedDialog.
		/// </summary>
		public static string GetLatestLog(string baseName) {
			string dataFolder = Utility.DataFolder;
			
			int fileNum = 0;
			DateTime latest = DateTime.MinValue;
			for (int i = 0; i < logFileCount; i++) {
				string path = Path.Combine(dataFolder, string.Format("{0}_{1}.log", baseName, i));
				DateTime d;
				if (File.Exists(path))
					d = File.GetLastWriteTimeUtc(path);
				else
					d = DateTime.MinValue;

				if (d > latest) {
					fileNum = i;
					latest = d;
				}
			}

			string logPath = Path.Combine(dataFolder, string.Format("{0}_{1}.log", baseName, fileNum));
			if (File.Exists(logPath))
				return logPath;
			else
				return null;
		}

		/// <summary>
		/// Picks the newest of the four files, or _0 when none exist; ties keep the lower index
		/// because the test is strictly greater.
		/// </summary>
		private static StreamWriter OpenLog() {
			if (logFile != null)
				return new StreamWriter(logFile, true);

			int fileNum = 0;
			DateTime latest = DateTime.MinValue;

			for (int i = 0; i < logFileCount; i++) {
				string path = string.Format("{0}_{1}.log", basePath, i);
				DateTime d = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
				if (d > latest) {
					fileNum = i;
					latest = d;
				}
			}

			string logPath = string.Format("{0}_{1}.log", basePath, fileNum);
			if (File.Exists(logPath)) {
				// Over the limit, the next file in the ring is deleted and started afresh. With _3
				// newest at 52,000 bytes, (3+1)%4 gives 0, so _0.log is removed and written next.
				if (new FileInfo(logPath).Length > maxLogSize) {
					fileNum = (fileNum + 1) % logFileCount;
					logPath = string.Format("{0}_{1}.log", basePath, fileNum);
					if (File.Exists(logPath))
						File.Delete(logPath);
				}
			}

			// Opens in append mode, creating the file if it is missing; the caller disposes the
			// writer.
			return new StreamWriter(logPath, true);
		}

		/// <summary>
		/// Set when the user chose to stop logging in LogFailedDialog.
		/// </summary>
		private static bool loggingStopped;

		/// <summary>
		/// Only a process that shows windows asks the user, through LogFailedDialog, for another
		/// folder; the service and its card helpers drop the entry.
		/// Returns true only when the log has moved, so the caller's retry cannot loop on the same
		/// failure.
		/// </summary>
		private static bool ProcessFailedLog() {
			if (loggingStopped || Application.OpenForms.Count == 0)
				return false;

			// The dialog opens on the folder of whichever path is in use.
			string current = logFile ?? basePath;
			using (LogFailedDialog dialog = new LogFailedDialog()) {
				dialog.Folder = Path.GetDirectoryName(current);
				// Any answer but OK, as from Disable Logging, sets loggingStopped, so later
				// failures return false at once without showing the dialog.
				if (dialog.ShowDialog() != DialogResult.OK) {
					loggingStopped = true;
					return false;
				}
				if (dialog.Folder == Path.GetDirectoryName(current))
					return false;

				// Keeps the file or base name and swaps only the folder: basePath Data\App becomes
				// Logs\App, so OpenLog then writes Logs\App_0.log.
				if (logFile != null)
					logFile = Path.Combine(dialog.Folder, Path.GetFileName(logFile));
				else
					basePath = Path.Combine(dialog.Folder, Path.GetFileName(basePath));
				return true;
			}
		}
	}
}
