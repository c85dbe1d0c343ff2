using System;
using System.Collections.Generic;
using System.Data.Common;
using DirectShowLib;
using MelvaTec;
using NorveRa.MPEG2SI;

namespace NorveRa
{
    /// <summary>
    /// Reads services, networks and the broadcast guide from the sections filter of a running,
    /// tuned graph, and keeps the networks found in the Networks, Services and ServiceStreams tables.
    /// </summary>
    public static class ScanningManager
    {
        /// <summary>
        /// PAT and PMT are repeated several times a second.
        /// </summary>
        private const int PmtTimeout = 5000;

        /// <summary>
        /// SDT and NIT come at least every 2 s.
        /// </summary>
        private const int NetworkTimeout = 10000;

        /// <summary>
        /// The EIT schedule comes within 10 s.
        /// </summary>
        private const int EpgTimeout = 25000;

        private const int NitPid = (int)DVBReservedPID.NIT;
        private const int SdtPid = (int)DVBReservedPID.SDT;
        private const int EitPid = (int)DVBReservedPID.EIT;
        private const int TdtPid = (int)DVBReservedPID.TDT;

        /// <summary>
        /// The service whose PMT is on pmtPid, with its streams: read live from the sections filter,
        /// or, when it is null, from the stored network of the tuning. Returns null when there is
        /// none.
        /// </summary>
        public static Service ScanPmt(IBaseFilter sectionsFilter, TuningInfo tuningInfo, short pmtPid)
        {
            if (sectionsFilter == null)
            {
                Network network = LoadNetwork(tuningInfo);
                return network == null ? null : network.Services.Find(delegate(Service s) { return s.PmtPid == pmtPid; });
            }

            SectionCollector collector = new SectionCollector((int)DVBReservedPID.PAT, pmtPid);
            Predicate<SectionCollector> complete = delegate(SectionCollector c) { return FindPmt(c, pmtPid) != null; };
            if (!collector.Collect(sectionsFilter, complete, PmtTimeout)) return null;

            Service service = new DVBTService(Guid.NewGuid());
            service.PmtPid = pmtPid;
            foreach (Section section in FindPmt(collector, pmtPid)) SiDecoder.ReadPmt(section, service);
            return service;
        }

        /// <summary>
        /// The complete PMT on pmtPid of a program that the complete PAT maps to it, or null.
        /// </summary>
        private static List<Section> FindPmt(SectionCollector collector, short pmtPid)
        {
            int transportStreamId;
            Dictionary<int, short> programs = ReadPat(collector, out transportStreamId);
            if (programs == null) return null;
            foreach (KeyValuePair<int, short> program in programs)
            {
                if (program.Value != pmtPid) continue;
                List<Section> pmt = collector.GetTable(pmtPid, (int)TableType.PMT, program.Key);
                if (pmt != null) return pmt;
            }
            return null;
        }

        /// <summary>
        /// program_number to program_map_PID from the complete PAT, whose transport_stream_id is given
        /// out; null while the PAT is incomplete.
        /// </summary>
        private static Dictionary<int, short> ReadPat(SectionCollector collector, out int transportStreamId)
        {
            transportStreamId = 0;
            List<Section> pat = collector.GetSections((int)DVBReservedPID.PAT, delegate(Section s) { return s.TableId == (byte)TableType.PAT; });
            if (pat.Count == 0) return null;
            transportStreamId = pat[0].TableIdExtension;
            List<Section> table = collector.GetTable((int)DVBReservedPID.PAT, (int)TableType.PAT, transportStreamId);
            if (table == null) return null;
            Dictionary<int, short> programs = new Dictionary<int, short>();
            foreach (Section section in table) SiDecoder.ReadPat(section, programs);
            return programs;
        }

        /// <summary>
        /// Scans the multiplex the graph is tuned to: its network name (NIT), its services (PAT, SDT,
        /// logical channel numbers from the NIT) and their streams (PMT). Stores the result in place
        /// of what was stored for the tuning, keeping the ids of networks and services found again.
        /// Returns null when no PAT arrives, as on a frequency without signal.
        /// </summary>
        public static Network ScanNetwork(IBaseFilter sectionsFilter, TuningInfo tuningInfo)
        {
            SectionCollector collector = new SectionCollector((int)DVBReservedPID.PAT, NitPid, SdtPid);
            collector.Collect(sectionsFilter, IsNetworkComplete, NetworkTimeout);

            int transportStreamId;
            Dictionary<int, short> programs = ReadPat(collector, out transportStreamId);
            if (programs == null) return null;

            Network stored = LoadNetwork(tuningInfo);
            Network network = new Network(stored != null ? stored.Id : Guid.NewGuid(), string.Empty, tuningInfo);
            Dictionary<int, Service> services = new Dictionary<int, Service>();
            foreach (KeyValuePair<int, short> program in programs)
            {
                Service known = stored == null ? null : stored.Services.Find(delegate(Service s) { return s.ProgramNumber == program.Key; });
                Service service = new DVBTService(known != null ? known.Id : Guid.NewGuid());
                service.Network = network;
                service.PmtPid = program.Value;
                service.ProgramNumber = program.Key;
                List<Section> pmt = collector.GetTable(program.Value, (int)TableType.PMT, program.Key);
                if (pmt != null)
                {
                    foreach (Section section in pmt) SiDecoder.ReadPmt(section, service);
                }
                services.Add(program.Key, service);
                network.Services.Add(service);
            }

            List<Section> sdt = collector.GetTable(SdtPid, (int)TableType.SDTActual, transportStreamId);
            if (sdt != null)
            {
                foreach (Section section in sdt) SiDecoder.ReadSdt(section, services);
            }
            List<Section> nit = FindNit(collector);
            if (nit != null)
            {
                foreach (Section section in nit)
                {
                    string name = SiDecoder.ReadNit(section, transportStreamId, services);
                    if (name != null) network.Name = name;
                }
            }

            Save(network);
            return network;
        }

        /// <summary>
        /// Complete with the PAT, every PMT it lists, the SDT actual and the NIT actual.
        /// </summary>
        private static bool IsNetworkComplete(SectionCollector collector)
        {
            int transportStreamId;
            Dictionary<int, short> programs = ReadPat(collector, out transportStreamId);
            if (programs == null) return false;
            bool complete = true;
            foreach (KeyValuePair<int, short> program in programs)
            {
                collector.AddPid(program.Value);
                if (collector.GetTable(program.Value, (int)TableType.PMT, program.Key) == null) complete = false;
            }
            return complete && collector.GetTable(SdtPid, (int)TableType.SDTActual, transportStreamId) != null && FindNit(collector) != null;
        }

        private static List<Section> FindNit(SectionCollector collector)
        {
            List<Section> nit = collector.GetSections(NitPid, delegate(Section s) { return s.TableId == (byte)TableType.NITActual; });
            return nit.Count == 0 ? null : collector.GetTable(NitPid, (int)TableType.NITActual, nit[0].TableIdExtension);
        }

        /// <summary>
        /// The events of the multiplex's EIT (present/following and schedule) for the services of its
        /// stored network, which is scanned first when none is stored. Events that ended before the
        /// broadcast time of the TDT are left out.
        /// </summary>
        public static List<EpgEvent> ScanEpg(IBaseFilter sectionsFilter, TuningInfo tuningInfo)
        {
            List<EpgEvent> events = new List<EpgEvent>();
            Network network = LoadNetwork(tuningInfo) ?? ScanNetwork(sectionsFilter, tuningInfo);
            if (network == null) return events;

            SectionCollector collector = new SectionCollector(EitPid, TdtPid);
            Predicate<SectionCollector> complete = delegate(SectionCollector c)
            {
                foreach (Service service in network.Services)
                {
                    if (!IsEitComplete(c, service)) return false;
                }
                return true;
            };
            if (!collector.Collect(sectionsFilter, complete, EpgTimeout)) Log.WriteLine("EIT incomplete after {0} ms", EpgTimeout);

            DateTime now = DateTime.MinValue;
            foreach (Section tdt in collector.GetSections(TdtPid, delegate(Section s) { return s.TableId == 0x70; }))
            {
                now = SiDecoder.ReadTdt(tdt).ToLocalTime();
            }
            Dictionary<string, bool> seen = new Dictionary<string, bool>();
            foreach (Service service in network.Services)
            {
                List<EpgEvent> found = new List<EpgEvent>();
                foreach (Section section in collector.GetSections(EitPid, delegate(Section s) { return IsEit(s, service); }))
                {
                    SiDecoder.ReadEit(section, service, found);
                }
                foreach (EpgEvent item in found)
                {
                    string key = service.ProgramNumber + "/" + item.Start.Ticks;
                    if (item.Start + item.Length <= now || seen.ContainsKey(key)) continue;
                    seen.Add(key, true);
                    events.Add(item);
                }
            }
            events.Sort(delegate(EpgEvent a, EpgEvent b) { return a.Start.CompareTo(b.Start); });
            return events;
        }

        /// <summary>
        /// An EIT actual section (present/following 0x4E or schedule 0x50-0x5F) of the service.
        /// </summary>
        private static bool IsEit(Section section, Service service)
        {
            return section.TableIdExtension == service.ProgramNumber
                && (section.TableId == (byte)TableType.EITNowNextActual || (section.TableId >= 0x50 && section.TableId <= 0x5F));
        }

        /// <summary>
        /// Whether every EIT sub-table the SDT announces for the service is complete. A schedule is
        /// complete when each table up to last_table_id has, for each of its segments, the sections up
        /// to the segment's segment_last_section_number (EN 300 468 5.2.4).
        /// </summary>
        private static bool IsEitComplete(SectionCollector collector, Service service)
        {
            if (service.HasNowNext && collector.GetTable(EitPid, (int)TableType.EITNowNextActual, service.ProgramNumber) == null) return false;
            if (!service.HasSchedule) return true;
            List<Section> schedule = collector.GetSections(EitPid, delegate(Section s)
            {
                return s.TableIdExtension == service.ProgramNumber && s.TableId >= 0x50 && s.TableId <= 0x5F;
            });
            if (schedule.Count == 0) return false;
            int lastTableId = schedule[0].Data[13];
            for (int tableId = 0x50; tableId <= lastTableId; tableId++)
            {
                Dictionary<int, Section> sections = new Dictionary<int, Section>();
                foreach (Section section in schedule)
                {
                    if (section.TableId == tableId) sections[section.SectionNumber] = section;
                }
                if (sections.Count == 0) return false;
                int lastSection = 0;
                foreach (Section section in sections.Values) lastSection = section.LastSectionNumber;
                for (int segment = 0; segment <= lastSection / 8; segment++)
                {
                    Section first = null;
                    for (int n = segment * 8; n < segment * 8 + 8 && first == null; n++) sections.TryGetValue(n, out first);
                    if (first == null) return false;
                    for (int n = segment * 8; n <= first.Data[12]; n++)
                    {
                        if (!sections.ContainsKey(n)) return false;
                    }
                }
            }
            return true;
        }

        #region Storage
        /// <summary>
        /// The stored network of the tuning with its services and their streams, or null.
        /// </summary>
        private static Network LoadNetwork(TuningInfo tuningInfo)
        {
            DB db = new DB();
            using (LockedDbConnection conn = db.CreateConnection())
            {
                Network network = null;
                using (DbDataReader reader = db.ExecuteReader(conn, "SELECT ID, Name FROM Networks WHERE Frequency = ? AND Bandwidth = ?",
                    tuningInfo.Frequency, tuningInfo.Bandwidth))
                {
                    if (reader.Read()) network = new Network(reader.GetGuid(0), reader.GetValue(1).ToString(), tuningInfo);
                }
                if (network == null) return null;

                Dictionary<Guid, Service> services = new Dictionary<Guid, Service>();
                using (DbDataReader reader = db.ExecuteReader(conn,
                    "SELECT ID, Name, Type, PmtPid, PcrPid, ProgramNumber, ChannelNumber, HasSchedule, HasNowNext FROM Services WHERE NetworkID = ? ORDER BY ProgramNumber",
                    network.Id))
                {
                    while (reader.Read())
                    {
                        Service service = new DVBTService(reader.GetGuid(0));
                        service.Network = network;
                        service.Name = reader.GetValue(1).ToString();
                        service.Type = (ServiceType)Enum.Parse(typeof(ServiceType), reader.GetValue(2).ToString());
                        service.PmtPid = Convert.ToInt16(reader.GetValue(3));
                        service.PcrPid = Convert.ToInt16(reader.GetValue(4));
                        service.ProgramNumber = Convert.ToInt32(reader.GetValue(5));
                        service.ChannelNumber = Convert.ToInt32(reader.GetValue(6));
                        service.HasSchedule = Convert.ToBoolean(reader.GetValue(7));
                        service.HasNowNext = Convert.ToBoolean(reader.GetValue(8));
                        services.Add(service.Id, service);
                        network.Services.Add(service);
                    }
                }

                using (DbDataReader reader = db.ExecuteReader(conn,
                    "SELECT ServiceID, Type, PID, ExtraData FROM ServiceStreams WHERE ServiceID IN (SELECT ID FROM Services WHERE NetworkID = ?) ORDER BY ROWID",
                    network.Id))
                {
                    while (reader.Read())
                    {
                        Service service;
                        if (!services.TryGetValue(reader.GetGuid(0), out service)) continue;
                        StreamType type = (StreamType)Enum.Parse(typeof(StreamType), reader.GetValue(1).ToString());
                        byte[] extraData = reader.IsDBNull(3) ? null : (byte[])reader.GetValue(3);
                        service.Streams.Add(new Stream(type, Convert.ToInt16(reader.GetValue(2)), extraData));
                    }
                }
                return network;
            }
        }

        /// <summary>
        /// Replaces the stored network of the tuning, its services and their streams.
        /// </summary>
        private static void Save(Network network)
        {
            DB db = new DB();
            TuningInfo tuningInfo = network.TuningInfo;
            db.ExecuteNonQuery("DELETE FROM ServiceStreams WHERE ServiceID IN (SELECT ID FROM Services WHERE NetworkID IN (SELECT ID FROM Networks WHERE Frequency = ? AND Bandwidth = ?))",
                tuningInfo.Frequency, tuningInfo.Bandwidth);
            db.ExecuteNonQuery("DELETE FROM Services WHERE NetworkID IN (SELECT ID FROM Networks WHERE Frequency = ? AND Bandwidth = ?)",
                tuningInfo.Frequency, tuningInfo.Bandwidth);
            db.ExecuteNonQuery("DELETE FROM Networks WHERE Frequency = ? AND Bandwidth = ?", tuningInfo.Frequency, tuningInfo.Bandwidth);

            db.ExecuteNonQuery("INSERT INTO Networks (ID, Name, Frequency, Bandwidth) SELECT ?, ?, ?, ?",
                network.Id, network.Name, tuningInfo.Frequency, tuningInfo.Bandwidth);
            foreach (Service service in network.Services)
            {
                db.ExecuteNonQuery("INSERT INTO Services (ID, NetworkID, Name, Type, PmtPid, PcrPid, ProgramNumber, ChannelNumber, HasSchedule, HasNowNext) SELECT ?, ?, ?, ?, ?, ?, ?, ?, ?, ?",
                    service.Id, network.Id, service.Name, service.Type.ToString(), (int)service.PmtPid, (int)service.PcrPid,
                    service.ProgramNumber, service.ChannelNumber, service.HasSchedule, service.HasNowNext);
                foreach (Stream stream in service.Streams)
                {
                    db.ExecuteNonQuery("INSERT INTO ServiceStreams (ID, ServiceID, Type, PID, ExtraData) SELECT ?, ?, ?, ?, ?",
                        Guid.NewGuid(), service.Id, stream.Type.ToString(), (int)stream.PID, stream.ExtraData);
                }
            }
        }
        #endregion
    }
}
