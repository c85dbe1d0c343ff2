using System;
using DirectShowLib;
using NorveRa.MPEG2SI;

namespace NorveRa
{
    /// <summary>
    /// One elementary stream of a service, from its PMT entry. ExtraData holds the entry's
    /// descriptors (stored in ServiceStreams.ExtraData).
    /// </summary>
    [Serializable]
    public class Stream
    {
        private StreamType type;
        private short pid;
        private byte[] extraData;

        public Stream(StreamType type, short pid, byte[] extraData)
        {
            this.type = type;
            this.pid = pid;
            this.extraData = extraData ?? new byte[0];
        }

        public static AMMediaType GetVideoMediaType()
        {
            AMMediaType mediaType = new AMMediaType();
            mediaType.majorType = MediaType.Video;
            mediaType.subType = MediaSubType.Mpeg2Video;
            return mediaType;
        }

        public static AMMediaType GetAudioMediaType()
        {
            AMMediaType mediaType = new AMMediaType();
            mediaType.majorType = MediaType.Audio;
            mediaType.subType = MediaSubType.Mpeg2Audio;
            return mediaType;
        }

        public static AMMediaType GetAC3MediaType()
        {
            AMMediaType mediaType = new AMMediaType();
            mediaType.majorType = MediaType.Audio;
            mediaType.subType = MediaSubType.DolbyAC3;
            return mediaType;
        }

        public StreamType Type
        {
            get { return type; }
        }

        public short PID
        {
            get { return pid; }
        }

        public byte[] ExtraData
        {
            get { return extraData; }
        }

        /// <summary>
        /// A private stream (0x06) whose descriptors include the AC-3 descriptor (tag 0x6A, EN 300 468
        /// Annex D).
        /// </summary>
        public bool IsAC3
        {
            get { return type == StreamType.Private && SiDecoder.FindDescriptor(extraData, 0, extraData.Length, 0x6A) >= 0; }
        }
    }
}
