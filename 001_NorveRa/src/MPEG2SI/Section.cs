using System;

namespace NorveRa.MPEG2SI
{
    /// <summary>
    /// One complete PSI/SI section (ISO/IEC 13818-1 2.4.4.10, EN 300 468 5.1.1), as it arrived on its
    /// PID. The long-form header fields mean something only when SyntaxIndicator is set.
    /// </summary>
    public class Section
    {
        private readonly int pid;
        private readonly byte[] data;

        public Section(int pid, byte[] data)
        {
            this.pid = pid;
            this.data = data;
        }

        public int Pid
        {
            get { return pid; }
        }

        /// <summary>
        /// The whole section, from table_id to the CRC_32 field.
        /// </summary>
        public byte[] Data
        {
            get { return data; }
        }

        public byte TableId
        {
            get { return data[0]; }
        }

        public bool SyntaxIndicator
        {
            get { return (data[1] & 0x80) != 0; }
        }

        /// <summary>
        /// transport_stream_id (PAT), program_number (PMT), service_id (EIT), network_id (NIT) or
        /// transport_stream_id (SDT).
        /// </summary>
        public int TableIdExtension
        {
            get { return (data[3] << 8) | data[4]; }
        }

        public int Version
        {
            get { return (data[5] >> 1) & 0x1F; }
        }

        public int SectionNumber
        {
            get { return data[6]; }
        }

        public int LastSectionNumber
        {
            get { return data[7]; }
        }

        /// <summary>
        /// Where the table's own data starts: after the 8-byte long header, or after the 3-byte
        /// short header of a section without syntax indicator.
        /// </summary>
        public int BodyOffset
        {
            get { return SyntaxIndicator ? 8 : 3; }
        }

        /// <summary>
        /// Where the table's own data ends: before the CRC_32 of a long section.
        /// </summary>
        public int BodyEnd
        {
            get { return SyntaxIndicator ? data.Length - 4 : data.Length; }
        }

        /// <summary>
        /// A section with the syntax indicator set must carry a correct CRC_32; a short section
        /// (such as the TDT) has none to check.
        /// </summary>
        public static bool IsIntact(byte[] data)
        {
            if (data.Length < 3) return false;
            if ((data[1] & 0x80) == 0) return true;
            return data.Length >= 12 && Crc32.Compute(data, 0, data.Length) == 0;
        }
    }
}
