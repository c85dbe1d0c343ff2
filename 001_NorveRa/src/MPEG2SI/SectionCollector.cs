using System;
using System.Collections.Generic;
using System.Threading;
using DirectShowLib;
using NorveRa.TVLibrary;

namespace NorveRa.MPEG2SI
{
    /// <summary>
    /// Keeps the intact sections of some PIDs as they arrive from a sections filter, the latest
    /// version of each sub-table only, until a condition on what has been gathered holds or the time
    /// is up.
    /// </summary>
    public class SectionCollector
    {
        private readonly SectionAssembler assembler;
        private readonly Dictionary<long, SortedDictionary<int, Section>> tables = new Dictionary<long, SortedDictionary<int, Section>>();
        private readonly ManualResetEvent done = new ManualResetEvent(false);
        private Predicate<SectionCollector> complete;

        public SectionCollector(params int[] pids)
        {
            assembler = new SectionAssembler(OnSection, pids);
        }

        /// <summary>
        /// Also takes the PIDs found while collecting, for example the PMT PIDs of a PAT.
        /// </summary>
        public void AddPid(int pid)
        {
            assembler.AddPid(pid);
        }

        /// <summary>
        /// Registers with the sections filter and waits until complete holds (it is asked again after
        /// every new section) or the timeout passes. Returns whether it held.
        /// </summary>
        public bool Collect(IBaseFilter sectionsFilter, Predicate<SectionCollector> complete, int timeout)
        {
            this.complete = complete;
            INormelorPsiParserSource source = (INormelorPsiParserSource)sectionsFilter;
            source.RegisterParser(assembler);
            try
            {
                return done.WaitOne(timeout);
            }
            finally
            {
                assembler.Finished = true;
            }
        }

        private static long Key(int pid, int tableId, int extension)
        {
            return ((long)pid << 32) | ((long)tableId << 16) | (long)extension;
        }

        private void OnSection(Section section)
        {
            lock (this)
            {
                int extension = section.SyntaxIndicator ? section.TableIdExtension : 0;
                long key = Key(section.Pid, section.TableId, extension);
                SortedDictionary<int, Section> table;
                if (!tables.TryGetValue(key, out table))
                {
                    table = new SortedDictionary<int, Section>();
                    tables.Add(key, table);
                }
                int number = section.SyntaxIndicator ? section.SectionNumber : 0;
                foreach (Section other in table.Values)
                {
                    // A new version replaces the whole sub-table.
                    if (other.Version != section.Version)
                    {
                        table.Clear();
                        break;
                    }
                }
                table[number] = section;
                if (complete != null && complete(this)) done.Set();
            }
        }

        /// <summary>
        /// The sections of one sub-table in section order, or null while any of 0..last_section_number
        /// is missing.
        /// </summary>
        public List<Section> GetTable(int pid, int tableId, int extension)
        {
            lock (this)
            {
                SortedDictionary<int, Section> table;
                if (!tables.TryGetValue(Key(pid, tableId, extension), out table) || table.Count == 0) return null;
                List<Section> sections = new List<Section>(table.Values);
                int last = sections[0].SyntaxIndicator ? sections[0].LastSectionNumber : 0;
                if (sections.Count != last + 1) return null;
                return sections;
            }
        }

        /// <summary>
        /// Every section kept for the PID that matches.
        /// </summary>
        public List<Section> GetSections(int pid, Predicate<Section> match)
        {
            lock (this)
            {
                List<Section> result = new List<Section>();
                foreach (KeyValuePair<long, SortedDictionary<int, Section>> table in tables)
                {
                    if ((int)(table.Key >> 32) != pid) continue;
                    foreach (Section section in table.Value.Values)
                    {
                        if (match(section)) result.Add(section);
                    }
                }
                return result;
            }
        }
    }
}
