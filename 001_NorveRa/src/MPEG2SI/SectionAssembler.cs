using System;
using System.Collections.Generic;
using NorveRa.TVLibrary;

namespace NorveRa.MPEG2SI
{
    /// <summary>
    /// Rebuilds PSI/SI sections from 188-byte transport packets (ISO/IEC 13818-1 2.4.3, 2.4.4.2) for a
    /// set of PIDs: follows the pointer_field, sections that span packets and several sections in one
    /// packet. A packet out of continuity drops the section being built; a repeated packet is
    /// ignored. Only sections that pass Section.IsIntact are handed on.
    /// </summary>
    public class SectionAssembler : INormelorPsiParser
    {
        private const int PacketSize = 188;
        private const int MaxSectionSize = 4096;

        private class PidState
        {
            public byte[] Buffer = new byte[MaxSectionSize + PacketSize];
            public int Count;
            public bool Started;
            public int LastContinuity = -1;
        }

        private readonly Action<Section> received;
        private readonly Dictionary<int, PidState> pids = new Dictionary<int, PidState>();
        private volatile bool finished;

        public SectionAssembler(Action<Section> received, params int[] pids)
        {
            this.received = received;
            foreach (int pid in pids) AddPid(pid);
        }

        /// <summary>
        /// Once set, packets are ignored: a parser source has no way to unregister a parser.
        /// </summary>
        public bool Finished
        {
            get { return finished; }
            set { finished = value; }
        }

        public void AddPid(int pid)
        {
            lock (pids)
            {
                if (!pids.ContainsKey(pid)) pids.Add(pid, new PidState());
            }
        }

        public void ReceivePacket(byte[] data, int length)
        {
            for (int offset = 0; offset + PacketSize <= length && !finished; offset += PacketSize)
            {
                ProcessPacket(data, offset);
            }
        }

        private void ProcessPacket(byte[] data, int offset)
        {
            if (data[offset] != 0x47 || (data[offset + 1] & 0x80) != 0) return;
            int pid = ((data[offset + 1] & 0x1F) << 8) | data[offset + 2];
            PidState state;
            lock (pids)
            {
                if (!pids.TryGetValue(pid, out state)) return;
            }

            int adaptation = (data[offset + 3] >> 4) & 0x03;
            int continuity = data[offset + 3] & 0x0F;
            if ((adaptation & 0x01) == 0) return;

            if (state.LastContinuity >= 0)
            {
                if (continuity == state.LastContinuity) return;
                if (continuity != ((state.LastContinuity + 1) & 0x0F)) Reset(state);
            }
            state.LastContinuity = continuity;

            int position = offset + 4;
            int end = offset + PacketSize;
            if (adaptation == 0x03) position += 1 + data[position];
            if (position >= end) return;

            if ((data[offset + 1] & 0x40) != 0)
            {
                int pointer = data[position++];
                if (position + pointer > end) { Reset(state); return; }
                if (state.Started)
                {
                    Append(state, data, position, pointer);
                    Drain(pid, state);
                }
                Reset(state);
                state.Started = true;
                position += pointer;
                Append(state, data, position, end - position);
                Drain(pid, state);
            }
            else if (state.Started)
            {
                Append(state, data, position, end - position);
                Drain(pid, state);
            }
        }

        private static void Reset(PidState state)
        {
            state.Count = 0;
            state.Started = false;
        }

        private static void Append(PidState state, byte[] data, int position, int count)
        {
            if (state.Count + count > state.Buffer.Length)
            {
                Reset(state);
                return;
            }
            Buffer.BlockCopy(data, position, state.Buffer, state.Count, count);
            state.Count += count;
        }

        /// <summary>
        /// Hands on every complete section at the front of the buffer. 0xFF where a table_id would
        /// be starts the stuffing that fills the rest of the packet.
        /// </summary>
        private void Drain(int pid, PidState state)
        {
            while (state.Started && state.Count >= 3)
            {
                if (state.Buffer[0] == 0xFF)
                {
                    Reset(state);
                    return;
                }
                int length = 3 + (((state.Buffer[1] & 0x0F) << 8) | state.Buffer[2]);
                if (length > MaxSectionSize)
                {
                    Reset(state);
                    return;
                }
                if (state.Count < length) return;

                byte[] section = new byte[length];
                Buffer.BlockCopy(state.Buffer, 0, section, 0, length);
                state.Count -= length;
                Buffer.BlockCopy(state.Buffer, length, state.Buffer, 0, state.Count);
                if (Section.IsIntact(section) && !finished) received(new Section(pid, section));
            }
        }
    }
}
