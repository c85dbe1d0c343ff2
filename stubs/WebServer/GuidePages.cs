// Stand-in for the guide-data web sites: an XMLTV document and the D1 grid page (d1.com.au/XMLTVGrid_noIMDB.html),
// both made from the events of the stand-in tuner file, so that guide channels carry the broadcast services' names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DirectShowLib.StandIn;

namespace WebServer
{
	/// <summary>
	/// The guide of every service of the tuner file (TunerFile.Current, the file DIRECTSHOW_TUNER_FILE names, else
	/// tuners.xml beside the program), with its event times as the tuner stand-in reads them.
	/// </summary>
	internal class GuidePages
	{
		private static List<ServiceEntry> Services()
		{
			List<ServiceEntry> services = new List<ServiceEntry>();
			foreach (Multiplex multiplex in TunerFile.Current.Multiplexes)
				services.AddRange(multiplex.Services);
			return services;
		}

		/// <summary>
		/// The XMLTV document: a channel per service (its id the service id, its display name the service name) and
		/// a programme per event, in UTC.
		/// </summary>
		internal byte[] XmlTv()
		{
			List<ServiceEntry> services = Services();
			MemoryStream stream = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
			{
				writer.WriteStartElement("tv");
				writer.WriteAttributeString("generator-info-name", "WebServer stand-in");
				foreach (ServiceEntry service in services)
				{
					writer.WriteStartElement("channel");
					writer.WriteAttributeString("id", service.Id.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString("display-name", service.Name);
					writer.WriteEndElement();
				}
				foreach (ServiceEntry service in services)
					foreach (EventEntry e in service.Events)
					{
						writer.WriteStartElement("programme");
						writer.WriteAttributeString("start", e.Start.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + " +0000");
						writer.WriteAttributeString("stop", e.End.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + " +0000");
						writer.WriteAttributeString("channel", service.Id.ToString(CultureInfo.InvariantCulture));
						writer.WriteElementString("title", e.Title);
						writer.WriteElementString("desc", e.Text);
						writer.WriteEndElement();
					}
				writer.WriteEndElement();
			}
			return stream.ToArray();
		}

		/// <summary>
		/// The D1 grid of today (local time), one table row of HTML per line, as D1Gatherer reads it: the third line
		/// is the channel header (a column per service, headed "Test " and its name, since only "Test" columns become
		/// channels); then a line per start time, with the time ("hh:mm:ss tt", which never starts with "23"), the
		/// title on air on each channel, the time twice more, and the descriptions, which D1Gatherer reads
		/// header.Length cells after the titles. Every cell but the last of a line starts with '0' or is at least 10
		/// long, or D1Gatherer reads it as the rest of a programme above. The page's last line is no grid line.
		/// </summary>
		internal string D1Grid()
		{
			List<ServiceEntry> services = Services();
			SortedDictionary<DateTime, bool> starts = new SortedDictionary<DateTime, bool>();
			foreach (ServiceEntry service in services)
				foreach (EventEntry e in service.Events)
					if (e.Start.ToLocalTime().Date == DateTime.Today)
						starts[e.Start] = true;
			StringBuilder page = new StringBuilder("<html><head><title>XMLTV grid</title></head><body>\n<table border=\"1\">\n<tr><td>Time</td>");
			foreach (ServiceEntry service in services)
				page.Append("<td>Test ").Append(Escape(service.Name)).Append("</td>");
			page.Append("</tr>\n");
			foreach (DateTime start in starts.Keys)
			{
				string time = Cell(start.ToLocalTime().ToString("hh:mm:ss tt", CultureInfo.InvariantCulture));
				StringBuilder descriptions = new StringBuilder();
				page.Append("<tr>").Append(time);
				foreach (ServiceEntry service in services)
				{
					EventEntry on = service.Events.Find(delegate(EventEntry e) { return e.Start <= start && start < e.End; });
					page.Append(Cell(on == null ? "Off the air" : on.Title));
					descriptions.Append(Cell(on == null ? "Nothing is broadcast." : on.Text));
				}
				page.Append(time).Append("</tr><tr>").Append(time).Append(descriptions).Append("</tr>\n");
			}
			return page.Append("</table></body></html>").ToString();
		}

		private static string Cell(string text)
		{
			text = Escape(text);
			return "<td>" + (text.StartsWith("0") ? text : text.PadRight(10)) + "</td>";
		}

		/// <summary>
		/// Markup characters escaped; a line break becomes "&lt;hr&gt;", which D1Gatherer reads as one.
		/// </summary>
		private static string Escape(string text)
		{
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r", "").Replace("\n", "<hr>");
		}
	}
}
