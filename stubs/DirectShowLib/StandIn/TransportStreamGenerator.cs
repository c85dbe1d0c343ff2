// Stand-in for a DVB-T broadcast: builds the multiplex's MPEG-2 transport stream (ISO/IEC 13818-1, DVB SI of ETSI EN 300 468).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DirectShowLib.StandIn
{
	/// <summary>
	/// Produces one 188-byte packet per call, one call per millisecond of stream time: the PSI/SI tables of a
	/// carousel (PAT and PMTs every 100 ms, SDT every 500 ms, NIT, EIT present/following and TDT every second, EIT
	/// schedule every 5 s) take the next slots; the rest carry video/audio PES packets of filler with PCR on the PCR PID.
	/// </summary>
	internal class TransportStreamGenerator
	{
		/// <summary>
		/// 1000 packets of 188 bytes is about 1.5 Mbit/s, well below any DVB-T multiplex's rate,
		/// and stream time advances one millisecond per packet whatever the wall clock does.
		/// </summary>
		internal const int PacketsPerSecond = 1000;
		private const int PacketSize = 188;
		private static readonly DateTime MjdEpoch = new DateTime(1858, 11, 17, 0, 0, 0, DateTimeKind.Utc);

		private readonly Multiplex multiplex;
		private readonly TunerFile file;
		private readonly byte[] continuity = new byte[0x2000];
		private readonly Queue<byte[]> pending = new Queue<byte[]>();
		private readonly List<Carousel> carousel = new List<Carousel>();
		private readonly List<ElementaryStream> slots = new List<ElementaryStream>();
		private long clock;
		private int nextSlot;

		private delegate List<byte[]> SectionBuilder();

		private class Carousel
		{
			internal int Pid;
			internal int Interval;
			internal long Due;
			internal SectionBuilder Build;
		}

		private class ElementaryStream
		{
			internal int Pid;
			internal byte StreamId;
			internal bool Pcr;
			internal int Count;
		}

		internal TransportStreamGenerator(Multiplex multiplex, TunerFile file)
		{
			this.multiplex = multiplex;
			this.file = file;
			// Every table but the EIT schedule is first due at packet 0, so a fresh generator's
			// first packets are all PSI/SI queued in pending, ahead of any PES packet.
			Add(0x00, 100, 0, BuildPat);
			foreach (ServiceEntry service in multiplex.Services)
			{
				ServiceEntry s = service;
				Add(s.PmtPid, 100, 0, delegate { return One(BuildPmt(s)); });
			}
			Add(0x11, 500, 0, delegate { return One(BuildSdt()); });
			Add(0x10, 1000, 0, delegate { return One(BuildNit()); });
			Add(0x12, 1000, 0, BuildEitPresentFollowing);
			Add(0x14, 1000, 0, delegate { return One(BuildTdt()); });
			Add(0x12, 5000, 200, BuildEitSchedule);
			// Video takes six slots for each audio slot
			foreach (ServiceEntry service in multiplex.Services)
			{
				int pcrPid = PcrPid(service);
				if (service.VideoPid > 0)
				{
					// Stream() gives back the object already listed for a PID, so the six video
					// slots share one packet count and one continuity counter.
					for (int i = 0; i < 6; i++) slots.Add(Stream(service.VideoPid, 0xE0, pcrPid));
				}
				if (service.AudioPid > 0) slots.Add(Stream(service.AudioPid, 0xC0, pcrPid));
				if (service.Ac3Pid > 0) slots.Add(Stream(service.Ac3Pid, 0xBD, pcrPid));
			}
		}

		internal byte[] NextPacket()
		{
			long now = clock++;
			foreach (Carousel table in carousel)
			{
				if (now < table.Due) continue;
				table.Due = now + table.Interval;
				foreach (byte[] section in table.Build()) Packetise(table.Pid, section);
			}
			if (pending.Count > 0) return pending.Dequeue();
			if (slots.Count == 0) return NullPacket();
			ElementaryStream stream = slots[nextSlot++ % slots.Count];
			return PesPacket(stream, now);
		}

		#region Packets
		private void Add(int pid, int interval, int firstDue, SectionBuilder build)
		{
			carousel.Add(new Carousel { Pid = pid, Interval = interval, Due = firstDue, Build = build });
		}

		private ElementaryStream Stream(int pid, byte streamId, int pcrPid)
		{
			foreach (ElementaryStream known in slots)
			{
				if (known.Pid == pid) return known;
			}
			return new ElementaryStream { Pid = pid, StreamId = streamId, Pcr = pid == pcrPid };
		}

		private static List<byte[]> One(byte[] section)
		{
			return new List<byte[]> { section };
		}

		private byte[] Header(int pid, bool unitStart, int adaptationControl)
		{
			byte[] packet = new byte[PacketSize];
			packet[0] = 0x47;
			packet[1] = (byte)((unitStart ? 0x40 : 0) | ((pid >> 8) & 0x1F));
			packet[2] = (byte)pid;
			byte counter = continuity[pid];
			if ((adaptationControl & 1) != 0) continuity[pid] = (byte)((counter + 1) & 0x0F);
			packet[3] = (byte)((adaptationControl << 4) | counter);
			return packet;
		}

		/// <summary>One section per packet start: pointer field 0, the section, 0xFF stuffing after its end.</summary>
		private void Packetise(int pid, byte[] section)
		{
			int done = 0;
			bool first = true;
			while (done < section.Length)
			{
				byte[] packet = Header(pid, first, 1);
				int at = 4;
				if (first) packet[at++] = 0;
				int count = Math.Min(PacketSize - at, section.Length - done);
				Buffer.BlockCopy(section, done, packet, at, count);
				done += count;
				for (int i = at + count; i < PacketSize; i++) packet[i] = 0xFF;
				pending.Enqueue(packet);
				first = false;
			}
		}

		private byte[] NullPacket()
		{
			byte[] packet = Header(0x1FFF, false, 1);
			for (int i = 4; i < PacketSize; i++) packet[i] = 0xFF;
			return packet;
		}

		/// <summary>
		/// A packet of filler PES data. Audio packets each hold a whole PES packet; a video PES packet (unbounded
		/// length) starts every tenth packet. Every eighth packet of the PCR PID carries the PCR.
		/// </summary>
		private byte[] PesPacket(ElementaryStream stream, long now)
		{
			bool pcr = stream.Pcr && stream.Count % 8 == 0;
			bool video = stream.StreamId == 0xE0;
			bool start = !video || stream.Count % 10 == 0;
			stream.Count++;
			byte[] packet = Header(stream.Pid, start, pcr ? 3 : 1);
			int at = 4;
			// PCR and PTS come from the packet count (90 ticks per packet), not from the wall
			// clock the TDT and EIT use; the PCR extension is always 0.
			long ticks = now * 90;
			if (pcr)
			{
				packet[at++] = 7;
				packet[at++] = 0x10;
				packet[at++] = (byte)(ticks >> 25);
				packet[at++] = (byte)(ticks >> 17);
				packet[at++] = (byte)(ticks >> 9);
				packet[at++] = (byte)(ticks >> 1);
				packet[at++] = (byte)(((ticks & 1) << 7) | 0x7E);
				packet[at++] = 0;
			}
			if (start)
			{
				int length = video ? 0 : PacketSize - at - 6;
				// PTS runs 27000 ticks, that is 300 ms, ahead of the PCR of the same packet.
				long pts = ticks + 90 * 300;
				packet[at++] = 0;
				packet[at++] = 0;
				packet[at++] = 1;
				packet[at++] = stream.StreamId;
				packet[at++] = (byte)(length >> 8);
				packet[at++] = (byte)length;
				packet[at++] = 0x80;
				packet[at++] = 0x80;
				packet[at++] = 5;
				packet[at++] = (byte)(0x21 | ((pts >> 29) & 0x0E));
				packet[at++] = (byte)(pts >> 22);
				packet[at++] = (byte)(((pts >> 14) & 0xFE) | 1);
				packet[at++] = (byte)(pts >> 7);
				packet[at++] = (byte)(((pts << 1) & 0xFE) | 1);
			}
			// The payload is 0xFF filler, not coded audio or video.
			for (int i = at; i < PacketSize; i++) packet[i] = 0xFF;
			return packet;
		}
		#endregion

		#region Tables
		private static int PcrPid(ServiceEntry service)
		{
			if (service.VideoPid > 0) return service.VideoPid;
			return service.AudioPid > 0 ? service.AudioPid : service.Ac3Pid > 0 ? service.Ac3Pid : 0x1FFF;
		}

		private List<byte[]> BuildPat()
		{
			MemoryStream body = new MemoryStream();
			Write16(body, 0);
			Write16(body, 0xE000 | 0x10);
			foreach (ServiceEntry service in multiplex.Services)
			{
				Write16(body, service.Id);
				Write16(body, 0xE000 | service.PmtPid);
			}
			return One(Section(0x00, 0xB0, multiplex.TransportStreamId, 0, 0, 0, body));
		}

		private byte[] BuildPmt(ServiceEntry service)
		{
			MemoryStream body = new MemoryStream();
			Write16(body, 0xE000 | PcrPid(service));
			Write16(body, 0xF000);
			if (service.VideoPid > 0) WriteStream(body, 0x02, service.VideoPid, null);
			if (service.AudioPid > 0) WriteStream(body, 0x03, service.AudioPid, new byte[] { 0x0A, 4, (byte)'e', (byte)'n', (byte)'g', 0 });
			if (service.Ac3Pid > 0) WriteStream(body, 0x06, service.Ac3Pid, new byte[] { 0x6A, 1, 0x00 });
			return Section(0x02, 0xB0, service.Id, 0, 0, 0, body);
		}

		private static void WriteStream(MemoryStream body, int streamType, int pid, byte[] descriptors)
		{
			body.WriteByte((byte)streamType);
			Write16(body, 0xE000 | pid);
			int length = descriptors == null ? 0 : descriptors.Length;
			Write16(body, 0xF000 | length);
			if (length > 0) body.Write(descriptors, 0, length);
		}

		private byte[] BuildSdt()
		{
			MemoryStream body = new MemoryStream();
			Write16(body, multiplex.OriginalNetworkId);
			body.WriteByte(0xFF);
			foreach (ServiceEntry service in multiplex.Services)
			{
				byte[] provider = Text(multiplex.NetworkName, 255);
				byte[] name = Text(service.Name, 255);
				MemoryStream descriptor = new MemoryStream();
				descriptor.WriteByte(0x48);
				descriptor.WriteByte((byte)(3 + provider.Length + name.Length));
				descriptor.WriteByte((byte)service.Type);
				descriptor.WriteByte((byte)provider.Length);
				descriptor.Write(provider, 0, provider.Length);
				descriptor.WriteByte((byte)name.Length);
				descriptor.Write(name, 0, name.Length);
				bool events = service.Events.Count > 0;
				Write16(body, service.Id);
				body.WriteByte((byte)(0xFC | (events ? 3 : 0)));
				Write16(body, (4 << 13) | (int)descriptor.Length);
				descriptor.WriteTo(body);
			}
			return Section(0x42, 0xF0, multiplex.TransportStreamId, 0, 0, 0, body);
		}

		/// <summary>NIT actual: the network's name and every multiplex of the same network in the tuner file.</summary>
		private byte[] BuildNit()
		{
			MemoryStream body = new MemoryStream();
			byte[] name = Text(multiplex.NetworkName, 255);
			Write16(body, 0xF000 | (2 + name.Length));
			body.WriteByte(0x40);
			body.WriteByte((byte)name.Length);
			body.Write(name, 0, name.Length);
			MemoryStream loop = new MemoryStream();
			foreach (Multiplex other in file.Multiplexes)
			{
				if (other.NetworkId != multiplex.NetworkId) continue;
				MemoryStream descriptors = new MemoryStream();
				descriptors.WriteByte(0x5A);
				descriptors.WriteByte(11);
				// Centre frequency in 10 Hz units: 474000 kHz is written as 47400000.
				Write32(descriptors, (uint)other.Frequency * 100);
				// Bandwidth code: 8 MHz gives 0, 7 MHz 1, 6 MHz 2, 5 MHz 3; any other bandwidth is
				// sent as 0.
				int bandwidth = other.Bandwidth >= 5 && other.Bandwidth <= 8 ? 8 - other.Bandwidth : 0;
				descriptors.WriteByte((byte)((bandwidth << 5) | 0x1F));
				descriptors.WriteByte(0x81);
				descriptors.WriteByte(0x02);
				Write32(descriptors, 0xFFFFFFFF);
				descriptors.WriteByte(0x83);
				descriptors.WriteByte((byte)(4 * other.Services.Count));
				foreach (ServiceEntry service in other.Services)
				{
					Write16(descriptors, service.Id);
					Write16(descriptors, 0xFC00 | (service.ChannelNumber & 0x3FF));
				}
				Write16(loop, other.TransportStreamId);
				Write16(loop, other.OriginalNetworkId);
				Write16(loop, 0xF000 | (int)descriptors.Length);
				descriptors.WriteTo(loop);
			}
			Write16(body, 0xF000 | (int)loop.Length);
			loop.WriteTo(body);
			return Section(0x40, 0xF0, multiplex.NetworkId, 0, 0, 0, body);
		}

		private static byte[] BuildTdt()
		{
			byte[] section = new byte[8];
			section[0] = 0x70;
			section[1] = 0x70;
			section[2] = 5;
			WriteTime(section, 3, DateTime.UtcNow);
			return section;
		}

		/// <summary>EIT p/f actual per service: section 0 the event running now, section 1 the next one.</summary>
		private List<byte[]> BuildEitPresentFollowing()
		{
			List<byte[]> sections = new List<byte[]>();
			DateTime now = DateTime.UtcNow;
			foreach (ServiceEntry service in multiplex.Services)
			{
				if (service.Events.Count == 0) continue;
				EventEntry present = service.Events.Find(delegate(EventEntry e) { return e.Start <= now && now < e.End; });
				EventEntry following = service.Events.Find(delegate(EventEntry e) { return e.Start > now; });
				// The version is the sum of the present and following event ids, mod 32.
				int version = ((present == null ? 0 : present.Id) + (following == null ? 0 : following.Id)) & 0x1F;
				for (int number = 0; number < 2; number++)
				{
					MemoryStream body = EitHeader(1, 0x4E);
					EventEntry entry = number == 0 ? present : following;
					if (entry != null) WriteEvent(body, entry, number == 0 ? 4 : 1);
					sections.Add(Section(0x4E, 0xF0, service.Id, version, number, 1, body));
				}
			}
			return sections;
		}

		/// <summary>
		/// EIT schedule actual per service: table 0x50 + n covers days 4n to 4n+3 from midnight UTC, in 3-hour segments
		/// of up to 8 sections (section number = segment * 8 + n). Empty segments are sent as one empty section.
		/// </summary>
		private List<byte[]> BuildEitSchedule()
		{
			List<byte[]> sections = new List<byte[]>();
			DateTime midnight = DateTime.UtcNow.Date;
			// The version is today's MJD mod 32, so it moves on at each UTC midnight.
			int version = (int)((midnight - MjdEpoch).TotalDays) & 0x1F;
			foreach (ServiceEntry service in multiplex.Services)
			{
				List<EventEntry>[] segments = new List<EventEntry>[256];
				int lastSegment = -1;
				foreach (EventEntry entry in service.Events)
				{
					if (entry.Start < midnight) continue;
					// Three-hour segments from today's UTC midnight: an event 27 hours on lands in
					// segment 9, table 0x50, sections 72 to 79; earlier events are skipped.
					int segment = (int)((entry.Start - midnight).TotalHours / 3);
					if (segment >= segments.Length) continue;
					if (segments[segment] == null) segments[segment] = new List<EventEntry>();
					segments[segment].Add(entry);
					lastSegment = Math.Max(lastSegment, segment);
				}
				if (lastSegment < 0) continue;
				int lastTableId = 0x50 + lastSegment / 32;
				for (int table = 0; table <= lastSegment / 32; table++)
				{
					List<List<byte[]>> bodies = new List<List<byte[]>>();
					int tableLastSegment = Math.Min(31, lastSegment - table * 32);
					for (int segment = 0; segment <= tableLastSegment; segment++)
					{
						bodies.Add(SegmentBodies(segments[table * 32 + segment]));
					}
					int lastSection = tableLastSegment * 8 + bodies[tableLastSegment].Count - 1;
					for (int segment = 0; segment <= tableLastSegment; segment++)
					{
						List<byte[]> parts = bodies[segment];
						for (int i = 0; i < parts.Count; i++)
						{
							MemoryStream body = EitHeader(segment * 8 + parts.Count - 1, lastTableId);
							body.Write(parts[i], 0, parts[i].Length);
							sections.Add(Section(0x50 + table, 0xF0, service.Id, version, segment * 8 + i, lastSection, body));
						}
					}
				}
			}
			return sections;
		}

		/// <summary>The events of one segment split into at most 8 section bodies of up to about 4000 bytes.</summary>
		private static List<byte[]> SegmentBodies(List<EventEntry> events)
		{
			List<byte[]> parts = new List<byte[]>();
			MemoryStream part = new MemoryStream();
			if (events != null)
			{
				foreach (EventEntry entry in events)
				{
					MemoryStream one = new MemoryStream();
					WriteEvent(one, entry, 0);
					if (part.Length + one.Length > 4000 && parts.Count < 7)
					{
						parts.Add(part.ToArray());
						part = new MemoryStream();
					}
					one.WriteTo(part);
				}
			}
			parts.Add(part.ToArray());
			return parts;
		}

		private MemoryStream EitHeader(int segmentLastSection, int lastTableId)
		{
			MemoryStream body = new MemoryStream();
			Write16(body, multiplex.TransportStreamId);
			Write16(body, multiplex.OriginalNetworkId);
			body.WriteByte((byte)segmentLastSection);
			body.WriteByte((byte)lastTableId);
			return body;
		}

		private static void WriteEvent(MemoryStream body, EventEntry entry, int runningStatus)
		{
			byte[] title = Text(entry.Title, 120);
			byte[] text = Text(entry.Text, 248 - title.Length);
			Write16(body, entry.Id);
			byte[] time = new byte[8];
			WriteTime(time, 0, entry.Start);
			int minutes = (int)entry.Length.TotalMinutes;
			time[5] = Bcd(minutes / 60 % 100);
			time[6] = Bcd(minutes % 60);
			time[7] = 0;
			body.Write(time, 0, 8);
			int descriptorLength = 7 + title.Length + text.Length;
			Write16(body, (runningStatus << 13) | descriptorLength);
			body.WriteByte(0x4D);
			body.WriteByte((byte)(descriptorLength - 2));
			body.WriteByte((byte)'e');
			body.WriteByte((byte)'n');
			body.WriteByte((byte)'g');
			body.WriteByte((byte)title.Length);
			body.Write(title, 0, title.Length);
			body.WriteByte((byte)text.Length);
			body.Write(text, 0, text.Length);
		}
		#endregion

		#region Encoding
		/// <summary>A long-form section: header, body, CRC-32.</summary>
		private static byte[] Section(int tableId, int flags, int extension, int version, int number, int lastNumber, MemoryStream body)
		{
			int length = 5 + (int)body.Length + 4;
			byte[] section = new byte[3 + length];
			section[0] = (byte)tableId;
			section[1] = (byte)(flags | ((length >> 8) & 0x0F));
			section[2] = (byte)length;
			section[3] = (byte)(extension >> 8);
			section[4] = (byte)extension;
			section[5] = (byte)(0xC1 | ((version & 0x1F) << 1));
			section[6] = (byte)number;
			section[7] = (byte)lastNumber;
			body.Position = 0;
			body.Read(section, 8, (int)body.Length);
			uint crc = Crc32(section, section.Length - 4);
			section[section.Length - 4] = (byte)(crc >> 24);
			section[section.Length - 3] = (byte)(crc >> 16);
			section[section.Length - 2] = (byte)(crc >> 8);
			section[section.Length - 1] = (byte)crc;
			return section;
		}

		/// <summary>CRC-32 of MPEG-2 (polynomial 0x04C11DB7, initial 0xFFFFFFFF, not reflected, no final XOR).</summary>
		internal static uint Crc32(byte[] data, int length)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = 0; i < length; i++)
			{
				crc ^= (uint)data[i] << 24;
				for (int bit = 0; bit < 8; bit++) crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
			}
			return crc;
		}

		/// <summary>MJD (16 bits) then hours, minutes, seconds in BCD.</summary>
		private static void WriteTime(byte[] buffer, int at, DateTime utc)
		{
			int mjd = (int)(utc.Date - MjdEpoch).TotalDays;
			buffer[at] = (byte)(mjd >> 8);
			buffer[at + 1] = (byte)mjd;
			buffer[at + 2] = Bcd(utc.Hour);
			buffer[at + 3] = Bcd(utc.Minute);
			buffer[at + 4] = Bcd(utc.Second);
		}

		private static byte Bcd(int value)
		{
			return (byte)(((value / 10) << 4) | (value % 10));
		}

		/// <summary>DVB text: plain ASCII in the default table, otherwise UTF-8 marked by 0x15; cut to fit.</summary>
		private static byte[] Text(string value, int max)
		{
			value = value ?? "";
			bool ascii = true;
			foreach (char c in value)
			{
				if (c < 0x20 || c > 0x7E) ascii = false;
			}
			// Text outside printable ASCII is sent as UTF-8 behind the 0x15 selector byte, and the
			// cut to max counts bytes including that selector.
			byte[] bytes = ascii ? Encoding.ASCII.GetBytes(value) : Encoding.UTF8.GetBytes("\u0015" + value);
			if (bytes.Length <= max) return bytes;
			byte[] cut = new byte[Math.Max(0, max)];
			Array.Copy(bytes, cut, cut.Length);
			return cut;
		}

		private static void Write16(MemoryStream stream, int value)
		{
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		private static void Write32(MemoryStream stream, uint value)
		{
			Write16(stream, (int)(value >> 16));
			Write16(stream, (int)(value & 0xFFFF));
		}
		#endregion
	}
}
