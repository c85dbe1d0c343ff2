// Stand-in for the maker's web service (SOAP 1.1, document/literal, namespace http://tvguide.example/MelvaTec/) that
// MelvaTec.WebServices.ErrorReporter is the client of: the regions from regions.xml and the error-report upload.
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace WebServer
{
	/// <summary>
	/// Answers GetRegions, GetRegion, BeginAddErrorLog and FinishSendErrorLogs; error reports are stored as files
	/// (&lt;id&gt;.xml: the errors and the user's words, &lt;id&gt;.zip: the attachment) in the reports folder.
	/// </summary>
	internal class SoapService
	{
		internal const string Namespace = "http://tvguide.example/MelvaTec/";
		private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

		private readonly XmlDocument regions = new XmlDocument();
		private readonly XmlNamespaceManager names;
		private readonly string reports;

		/// <param name="regionsFile">The regions; "http://localhost:8731/" in it is read as this server's baseUrl.</param>
		internal SoapService(string regionsFile, string reports, string baseUrl)
		{
			regions.LoadXml(File.ReadAllText(regionsFile).Replace("http://localhost:8731/", baseUrl));
			names = new XmlNamespaceManager(regions.NameTable);
			names.AddNamespace("m", Namespace);
			this.reports = reports;
		}

		/// <summary>
		/// The response envelope to the request envelope in the stream; status is 500 with a SOAP fault for a method
		/// this service does not have.
		/// </summary>
		internal byte[] Answer(Stream request, out int status)
		{
			XmlDocument document = new XmlDocument();
			document.Load(request);
			XmlNamespaceManager soap = new XmlNamespaceManager(document.NameTable);
			soap.AddNamespace("soap", SoapNamespace);
			XmlElement call = (XmlElement)document.SelectSingleNode("/soap:Envelope/soap:Body/*", soap);
			string method = call.NamespaceURI == Namespace ? call.LocalName : call.Name;
			status = 200;
			switch (method)
			{
				case "GetRegions":
					return Envelope(method, delegate(XmlWriter writer)
					{
						writer.WriteStartElement("GetRegionsResult");
						foreach (XmlElement region in regions.DocumentElement.SelectNodes("m:RegionSettings", names))
						{
							writer.WriteStartElement("Region");
							writer.WriteElementString("Country", region["Country", Namespace].InnerText);
							writer.WriteElementString("Name", region["Region", Namespace].InnerText);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					});
				case "GetRegion":
					XmlElement found = null;
					foreach (XmlElement region in regions.DocumentElement.SelectNodes("m:RegionSettings", names))
						if (region["Country", Namespace].InnerText == Parameter(call, "country") && region["Region", Namespace].InnerText == Parameter(call, "region"))
							found = region;
					return Envelope(method, delegate(XmlWriter writer)
					{
						if (found == null)
							return;
						writer.WriteStartElement("GetRegionResult");
						foreach (XmlNode child in found.ChildNodes)
							child.WriteTo(writer);
						writer.WriteEndElement();
					});
				case "BeginAddErrorLog":
					string id = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-") + Guid.NewGuid().ToString("N").Substring(0, 8);
					File.WriteAllText(Path.Combine(reports, id + ".xml"), call.OuterXml);
					Console.WriteLine("Error report " + id + " begun");
					return Envelope(method, delegate(XmlWriter writer) { writer.WriteElementString("BeginAddErrorLogResult", id); });
				case "FinishSendErrorLogs":
					string report = Path.Combine(reports, Path.GetFileName(Parameter(call, "reportId")));
					bool known = File.Exists(report + ".xml");
					if (known)
						File.WriteAllBytes(report + ".zip", Convert.FromBase64String(Parameter(call, "attachment")));
					Console.WriteLine("Error report " + Path.GetFileName(report) + (known ? " finished" : " is not known"));
					return Envelope(method, delegate(XmlWriter writer) { writer.WriteElementString("FinishSendErrorLogsResult", known ? "true" : "false"); });
				default:
					status = 500;
					return Write(delegate(XmlWriter writer)
					{
						writer.WriteStartElement("soap", "Fault", SoapNamespace);
						writer.WriteElementString("faultcode", "soap:Client");
						writer.WriteElementString("faultstring", "The service has no method " + method);
						writer.WriteEndElement();
					});
			}
		}

		private static string Parameter(XmlElement call, string name)
		{
			XmlElement parameter = call[name, Namespace];
			return parameter == null ? "" : parameter.InnerText;
		}

		/// <summary>
		/// &lt;methodResponse&gt; in the service's namespace, its content written by result.
		/// </summary>
		private static byte[] Envelope(string method, Action<XmlWriter> result)
		{
			return Write(delegate(XmlWriter writer)
			{
				writer.WriteStartElement(method + "Response", Namespace);
				result(writer);
				writer.WriteEndElement();
			});
		}

		private static byte[] Write(Action<XmlWriter> body)
		{
			MemoryStream stream = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
			{
				writer.WriteStartElement("soap", "Envelope", SoapNamespace);
				writer.WriteStartElement("soap", "Body", SoapNamespace);
				body(writer);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			return stream.ToArray();
		}
	}
}
