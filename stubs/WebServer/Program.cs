// Stand-in for the outside web servers that are not to be had here: the maker's web service (SOAP, SoapService) and the
// guide-data sites (GuidePages), all answered by one HttpListener on localhost.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using DirectShowLib.StandIn;

namespace WebServer
{
	/// <summary>
	/// mono WebServer.exe [port]: serves http://localhost:port/ (8731 when no port is given) until Ctrl+C or SIGTERM.
	/// </summary>
	internal static class Program
	{
		private static SoapService soap;
		private static GuidePages guide;

		private static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
			string baseUrl = "http://localhost:" + port + "/";
			string data = Environment.GetEnvironmentVariable("TALTEREL_DATA");
			string reports = string.IsNullOrEmpty(data) ? Path.Combine(Path.GetTempPath(), "WebServerReports") : Path.Combine(data, "WebServer", "reports");
			Directory.CreateDirectory(reports);
			string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
			soap = new SoapService(Path.Combine(folder, "regions.xml"), reports, baseUrl);
			guide = new GuidePages();
			// Read the tuner file now, so that its event times count from the start, as the tuner stand-in's do.
			Console.WriteLine("Tuner file: " + TunerFile.Current.Path);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			Thread accept = new Thread(delegate()
			{
				while (true)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); }
					catch (Exception) { return; }
					ThreadPool.QueueUserWorkItem(Answer, context);
				}
			});
			accept.IsBackground = true;
			accept.Start();
			Console.WriteLine("Web stand-in: " + baseUrl);
			Console.WriteLine("Error reports: " + reports);

			Mono.Unix.UnixSignal.WaitAny(new Mono.Unix.UnixSignal[] {
				new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGINT),
				new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGTERM) });
			listener.Close();
			return 0;
		}

		private static void Answer(object state)
		{
			HttpListenerContext context = (HttpListenerContext)state;
			HttpListenerResponse response = context.Response;
			string path = context.Request.Url.AbsolutePath;
			byte[] body;
			try
			{
				response.ContentType = "text/xml; charset=utf-8";
				if (path == "/MelvaTec/Service.asmx" && context.Request.HttpMethod == "POST")
				{
					int status;
					body = soap.Answer(context.Request.InputStream, out status);
					response.StatusCode = status;
				}
				else if (path == "/xmltv.xml")
					body = guide.XmlTv();
				else if (path == "/XMLTVGrid_noIMDB.html")
				{
					response.ContentType = "text/html; charset=utf-8";
					body = Encoding.UTF8.GetBytes(guide.D1Grid());
				}
				else
				{
					response.StatusCode = 404;
					response.ContentType = "text/plain; charset=utf-8";
					body = Encoding.UTF8.GetBytes("Not found: " + path);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(path + ": " + e);
				response.StatusCode = 500;
				response.ContentType = "text/plain; charset=utf-8";
				body = Encoding.UTF8.GetBytes(e.Message);
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}
}
