// Stand-in for the tuner hardware and the air: the tuner file (XML) lists the stand-in cards and what each frequency receives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DirectShowLib.StandIn
{
	/// <summary>
	/// The tuner file named by DIRECTSHOW_TUNER_FILE, else tuners.xml beside DirectShowLib.dll. Event start times are
	/// relative to when the file is read ("-0:20" = twenty minutes ago); it is read again when its name or time changes.
	/// </summary>
	internal class TunerFile
	{
		private static readonly object loadLock = new object();
		private static TunerFile current;

		internal readonly string Path;
		internal readonly DateTime WriteTime;
		internal readonly DateTime ReadTime;
		internal readonly List<TunerCard> Cards = new List<TunerCard>();
		internal readonly List<Multiplex> Multiplexes = new List<Multiplex>();

		internal static TunerFile Current
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("DIRECTSHOW_TUNER_FILE");
				if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(TunerFile).Assembly.Location), "tuners.xml");
				DateTime writeTime = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
				lock (loadLock)
				{
					// The file is read again whenever the path or its write time changes; a
					// missing file gives a file with no cards or multiplexes.
					if (current == null || current.Path != path || current.WriteTime != writeTime) current = new TunerFile(path, writeTime);
					return current;
				}
			}
		}

		private TunerFile(string path, DateTime writeTime)
		{
			Path = path;
			WriteTime = writeTime;
			DateTime now = DateTime.UtcNow;
			// Truncated to the minute, so a start of "-0:20" read at 10:37:45 UTC becomes
			// 10:17:00.
			ReadTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, DateTimeKind.Utc);
			if (writeTime == DateTime.MinValue) return;
			XmlDocument document = new XmlDocument();
			document.Load(path);
			foreach (XmlElement card in document.DocumentElement.SelectNodes("card"))
			{
				Cards.Add(new TunerCard(card.GetAttribute("name"), card.GetAttribute("devicePath")));
			}
			foreach (XmlElement multiplex in document.DocumentElement.SelectNodes("multiplex"))
			{
				Multiplexes.Add(new Multiplex(multiplex, ReadTime));
			}
		}

		internal TunerCard FindCard(string devicePath)
		{
			return Cards.Find(delegate(TunerCard c) { return string.Equals(c.DevicePath, devicePath, StringComparison.OrdinalIgnoreCase); });
		}

		/// <summary>The multiplex on this frequency (kHz); a bandwidth other than the multiplex's (when given) does not lock.</summary>
		internal Multiplex FindMultiplex(int frequency, int bandwidth)
		{
			return Multiplexes.Find(delegate(Multiplex m) { return m.Frequency == frequency && (bandwidth <= 0 || bandwidth == m.Bandwidth); });
		}

		internal static int Number(XmlElement element, string name, int fallback)
		{
			string value = element.GetAttribute(name);
			// A non-numeric attribute makes int.Parse throw, which fails the whole read.
			return value.Length == 0 ? fallback : int.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	internal class TunerCard
	{
		internal readonly string Name;
		internal readonly string DevicePath;

		internal TunerCard(string name, string devicePath)
		{
			Name = name;
			DevicePath = devicePath;
		}
	}

	internal class Multiplex
	{
		internal readonly int Frequency;
		internal readonly int Bandwidth;
		internal readonly int NetworkId;
		internal readonly int OriginalNetworkId;
		internal readonly int TransportStreamId;
		internal readonly string NetworkName;
		internal readonly int Strength;
		internal readonly int Quality;
		internal readonly int DataStopsAfter;
		internal readonly List<ServiceEntry> Services = new List<ServiceEntry>();

		internal Multiplex(XmlElement element, DateTime readTime)
		{
			Frequency = TunerFile.Number(element, "frequency", 0);
			Bandwidth = TunerFile.Number(element, "bandwidth", 8);
			NetworkId = TunerFile.Number(element, "networkId", 0);
			OriginalNetworkId = TunerFile.Number(element, "originalNetworkId", NetworkId);
			TransportStreamId = TunerFile.Number(element, "transportStreamId", 0);
			NetworkName = element.GetAttribute("networkName");
			Strength = TunerFile.Number(element, "strength", 80);
			Quality = TunerFile.Number(element, "quality", 90);
			DataStopsAfter = TunerFile.Number(element, "dataStopsAfter", 0);
			foreach (XmlElement service in element.SelectNodes("service")) Services.Add(new ServiceEntry(service, readTime));
		}
	}

	internal class ServiceEntry
	{
		internal readonly int Id;
		internal readonly string Name;
		internal readonly int Type;
		internal readonly int PmtPid;
		internal readonly int VideoPid;
		internal readonly int AudioPid;
		internal readonly int Ac3Pid;
		internal readonly int ChannelNumber;
		internal readonly List<EventEntry> Events = new List<EventEntry>();

		internal ServiceEntry(XmlElement element, DateTime readTime)
		{
			Id = TunerFile.Number(element, "id", 0);
			Name = element.GetAttribute("name");
			Type = TunerFile.Number(element, "type", 1);
			PmtPid = TunerFile.Number(element, "pmtPid", Id);
			VideoPid = TunerFile.Number(element, "videoPid", 0);
			AudioPid = TunerFile.Number(element, "audioPid", 0);
			Ac3Pid = TunerFile.Number(element, "ac3Pid", 0);
			ChannelNumber = TunerFile.Number(element, "channelNumber", 0);
			foreach (XmlElement e in element.SelectNodes("event"))
			{
				Events.Add(new EventEntry(ParseStart(e.GetAttribute("start"), readTime), TimeSpan.FromMinutes(TunerFile.Number(e, "length", 0)), e.GetAttribute("title"), e.GetAttribute("text")));
			}
			Events.Sort(delegate(EventEntry a, EventEntry b) { return a.Start.CompareTo(b.Start); });
			// Ids run 1, 2, 3 and so on in start order and are assigned afresh on every read.
			for (int i = 0; i < Events.Count; i++) Events[i].Id = i + 1;
		}

		/// <summary>"[+|-]h:mm" relative to the read time, or an absolute UTC time.</summary>
		private static DateTime ParseStart(string text, DateTime readTime)
		{
			text = text.Trim();
			string[] parts = text.TrimStart('+', '-').Split(':');
			int hours, minutes;
			if (parts.Length == 2 && int.TryParse(parts[0], out hours) && int.TryParse(parts[1], out minutes))
			{
				TimeSpan offset = new TimeSpan(hours, minutes, 0);
				return text.StartsWith("-") ? readTime - offset : readTime + offset;
			}
			// Text that is not h:mm is parsed as a UTC time, and text that does not parse throws.
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}
	}

	internal class EventEntry
	{
		internal int Id;
		internal readonly DateTime Start;
		internal readonly TimeSpan Length;
		internal readonly string Title;
		internal readonly string Text;

		internal EventEntry(DateTime start, TimeSpan length, string title, string text)
		{
			Start = start;
			Length = length;
			Title = title;
			Text = text;
		}

		internal DateTime End
		{
			get { return Start + Length; }
		}
	}
}
