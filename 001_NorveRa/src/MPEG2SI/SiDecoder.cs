using System;
using System.Collections.Generic;
using System.Text;

namespace NorveRa.MPEG2SI
{
    /// <summary>
    /// Reads the tables a scan needs from intact sections: PAT and PMT (ISO/IEC 13818-1 2.4.4), SDT,
    /// NIT, EIT and TDT (EN 300 468 5.2) and the descriptors they carry.
    /// </summary>
    public static class SiDecoder
    {
        private static readonly DateTime MjdEpoch = new DateTime(1858, 11, 17, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// program_number to program_map_PID; program 0 (the NIT PID) is left out.
        /// </summary>
        public static void ReadPat(Section section, Dictionary<int, short> programs)
        {
            byte[] d = section.Data;
            for (int i = section.BodyOffset; i + 4 <= section.BodyEnd; i += 4)
            {
                int program = (d[i] << 8) | d[i + 1];
                if (program != 0) programs[program] = (short)(((d[i + 2] & 0x1F) << 8) | d[i + 3]);
            }
        }

        /// <summary>
        /// Sets the PCR PID and program number and adds one Stream per elementary stream entry.
        /// </summary>
        public static void ReadPmt(Section section, Service service)
        {
            byte[] d = section.Data;
            service.ProgramNumber = section.TableIdExtension;
            service.PcrPid = (short)(((d[8] & 0x1F) << 8) | d[9]);
            int i = 12 + (((d[10] & 0x0F) << 8) | d[11]);
            while (i + 5 <= section.BodyEnd)
            {
                int infoLength = ((d[i + 3] & 0x0F) << 8) | d[i + 4];
                byte[] descriptors = new byte[Math.Min(infoLength, section.BodyEnd - i - 5)];
                Buffer.BlockCopy(d, i + 5, descriptors, 0, descriptors.Length);
                service.Streams.Add(new Stream((StreamType)d[i], (short)(((d[i + 1] & 0x1F) << 8) | d[i + 2]), descriptors));
                i += 5 + infoLength;
            }
        }

        /// <summary>
        /// Sets name, type and EIT flags of each service of the section found in services (by
        /// service_id).
        /// </summary>
        public static void ReadSdt(Section section, Dictionary<int, Service> services)
        {
            byte[] d = section.Data;
            int i = 11;
            while (i + 5 <= section.BodyEnd)
            {
                int serviceId = (d[i] << 8) | d[i + 1];
                int loopLength = ((d[i + 3] & 0x0F) << 8) | d[i + 4];
                Service service;
                if (services.TryGetValue(serviceId, out service))
                {
                    service.HasSchedule = (d[i + 2] & 0x02) != 0;
                    service.HasNowNext = (d[i + 2] & 0x01) != 0;
                    int descriptor = FindDescriptor(d, i + 5, loopLength, (byte)DescriptorType.Service);
                    if (descriptor >= 0)
                    {
                        int providerLength = d[descriptor + 3];
                        int nameAt = descriptor + 4 + providerLength;
                        service.Type = (ServiceType)d[descriptor + 2];
                        service.Name = DecodeText(d, nameAt + 1, d[nameAt]);
                    }
                }
                i += 5 + loopLength;
            }
        }

        /// <summary>
        /// Reads the network name, and for the transport stream transportStreamId the logical channel
        /// numbers of its services. Returns the network name, or null when the section has none.
        /// </summary>
        public static string ReadNit(Section section, int transportStreamId, Dictionary<int, Service> services)
        {
            byte[] d = section.Data;
            int networkLength = ((d[8] & 0x0F) << 8) | d[9];
            string name = null;
            int descriptor = FindDescriptor(d, 10, networkLength, (byte)DescriptorType.NetworkName);
            if (descriptor >= 0) name = DecodeText(d, descriptor + 2, d[descriptor + 1]);

            int i = 10 + networkLength + 2;
            while (i + 6 <= section.BodyEnd)
            {
                int tsid = (d[i] << 8) | d[i + 1];
                int loopLength = ((d[i + 4] & 0x0F) << 8) | d[i + 5];
                if (tsid == transportStreamId)
                {
                    int lcn = FindDescriptor(d, i + 6, loopLength, (byte)DescriptorType.LogicalChannel);
                    if (lcn >= 0)
                    {
                        for (int j = lcn + 2; j + 4 <= lcn + 2 + d[lcn + 1]; j += 4)
                        {
                            Service service;
                            if (services.TryGetValue((d[j] << 8) | d[j + 1], out service))
                            {
                                service.ChannelNumber = ((d[j + 2] & 0x03) << 8) | d[j + 3];
                            }
                        }
                    }
                }
                i += 6 + loopLength;
            }
            return name;
        }

        /// <summary>
        /// The events of an EIT section with their short event descriptor, for the given service.
        /// </summary>
        public static void ReadEit(Section section, Service service, List<EpgEvent> events)
        {
            byte[] d = section.Data;
            int i = 14;
            while (i + 12 <= section.BodyEnd)
            {
                DateTime start = DecodeTime(d, i + 2);
                TimeSpan length = new TimeSpan(Bcd(d[i + 7]), Bcd(d[i + 8]), Bcd(d[i + 9]));
                int loopLength = ((d[i + 10] & 0x0F) << 8) | d[i + 11];
                string title = null;
                string text = null;
                int descriptor = FindDescriptor(d, i + 12, loopLength, (byte)DescriptorType.ShortEvent);
                if (descriptor >= 0)
                {
                    int nameLength = d[descriptor + 5];
                    title = DecodeText(d, descriptor + 6, nameLength);
                    text = DecodeText(d, descriptor + 7 + nameLength, d[descriptor + 6 + nameLength]);
                }
                events.Add(new EpgEvent(service, start.ToLocalTime(), length, title, text));
                i += 12 + loopLength;
            }
        }

        /// <summary>
        /// The UTC time that a TDT carries.
        /// </summary>
        public static DateTime ReadTdt(Section section)
        {
            return DecodeTime(section.Data, 3);
        }

        /// <summary>
        /// 40 bits: the Modified Julian Date, then hours, minutes and seconds in BCD; UTC.
        /// </summary>
        private static DateTime DecodeTime(byte[] d, int i)
        {
            int mjd = (d[i] << 8) | d[i + 1];
            return MjdEpoch.AddDays(mjd).Add(new TimeSpan(Bcd(d[i + 2]), Bcd(d[i + 3]), Bcd(d[i + 4])));
        }

        private static int Bcd(byte value)
        {
            return (value >> 4) * 10 + (value & 0x0F);
        }

        /// <summary>
        /// The offset of the first descriptor with the tag in a descriptor loop, or -1.
        /// </summary>
        internal static int FindDescriptor(byte[] d, int start, int length, byte tag)
        {
            int end = Math.Min(start + length, d.Length);
            for (int i = start; i + 2 <= end; i += 2 + d[i + 1])
            {
                if (d[i] == tag && i + 2 + d[i + 1] <= end) return i;
            }
            return -1;
        }

        /// <summary>
        /// DVB text (EN 300 468 Annex A): an optional character table selector, then the characters.
        /// The default table and the single-byte selectors are read as Latin-1, 0x15 as UTF-8. Of the
        /// control codes, 0x8A is a line break and the others are dropped.
        /// </summary>
        private static string DecodeText(byte[] d, int start, int length)
        {
            if (length <= 0 || start + length > d.Length) return string.Empty;
            int end = start + length;
            Encoding encoding = Encoding.GetEncoding(28591);
            if (d[start] < 0x20)
            {
                if (d[start] == 0x15) encoding = Encoding.UTF8;
                start += d[start] == 0x10 ? 3 : 1;
            }
            if (start >= end) return string.Empty;
            if (encoding == Encoding.UTF8) return encoding.GetString(d, start, end - start);
            StringBuilder text = new StringBuilder(end - start);
            foreach (char c in encoding.GetString(d, start, end - start))
            {
                if (c == '\u008A') text.Append('\n');
                else if (c < '\u0080' || c > '\u009F') text.Append(c);
            }
            return text.ToString();
        }
    }
}
