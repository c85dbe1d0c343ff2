using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MelvaTec;
using NUnit.Framework;

namespace Tests {
	/// <summary>
	/// The web stand-in (mono WebServer.exe) run for a test on a free port, with the tests' data folder; Dispose stops it.
	/// </summary>
	public class WebServerProcess : IDisposable {
		private readonly Process process;

		/// <summary>
		/// http://localhost:port/
		/// </summary>
		public string BaseUrl { get; private set; }

		/// <summary>
		/// Where the server stores the error reports it receives.
		/// </summary>
		public string ReportsFolder { get; private set; }

		public WebServerProcess() {
			int port = FreePort();
			ProcessStartInfo info = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "WebServer.exe") + "\" " + port);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables[Utility.DataFolderVariable] = Utility.DataFolder;
			process = Process.Start(info);
			// "Tuner file: …", "Web stand-in: <url>", "Error reports: <folder>"; the server listens once it prints them.
			ManualResetEvent started = new ManualResetEvent(false);
			process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) {
				if (e.Data != null && e.Data.StartsWith("Web stand-in: "))
					BaseUrl = e.Data.Substring(14);
				else if (e.Data != null && e.Data.StartsWith("Error reports: "))
					ReportsFolder = e.Data.Substring(15);
				if (e.Data == null || ReportsFolder != null)
					started.Set();
			};
			process.BeginOutputReadLine();
			if (!started.WaitOne(30000) || ReportsFolder == null)
				throw new InvalidOperationException("The web stand-in did not start");
		}

		/// <summary>
		/// A port on the loopback address that nothing listens on.
		/// </summary>
		internal static int FreePort() {
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return port;
		}

		public void Dispose() {
			if (!process.HasExited)
				process.Kill();
			process.WaitForExit();
			process.Dispose();
		}
	}
}
