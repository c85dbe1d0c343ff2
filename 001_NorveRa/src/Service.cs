using System;
using System.Collections.Generic;
using NorveRa.MPEG2SI;

namespace NorveRa
{
    /// <summary>
    /// One service (program) of a multiplex: its identity from the SDT and NIT and its streams from
    /// its PMT. Stored in the Services table, its streams in ServiceStreams.
    /// </summary>
    [Serializable]
    public abstract class Service
    {
        private Guid id;
        private Network network;
        private string name;
        private ServiceType type = ServiceType.TV;
        private short pmtPid;
        private short pcrPid;
        private int programNumber;
        private int channelNumber;
        private bool hasSchedule;
        private bool hasNowNext;
        private List<Stream> streams = new List<Stream>();

        protected Service(Guid id)
        {
            this.id = id;
        }

        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// The multiplex that carries the service; null for a service read from a PMT alone.
        /// </summary>
        public Network Network
        {
            get { return network; }
            internal set { network = value; }
        }

        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }

        /// <summary>
        /// The name shown to the user; the service name, or its program number when the SDT gave none.
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(name) ? "Service " + programNumber : name; }
        }

        public ServiceType Type
        {
            get { return type; }
            internal set { type = value; }
        }

        /// <summary>
        /// Television and radio services are visible; data and teletext-only services are not.
        /// </summary>
        public ServiceAttributes Attributes
        {
            get
            {
                switch (type)
                {
                    case ServiceType.TV:
                    case ServiceType.HDTV:
                    case ServiceType.Radio:
                        return ServiceAttributes.IsVisible;
                }
                return ServiceAttributes.None;
            }
        }

        public short PmtPid
        {
            get { return pmtPid; }
            internal set { pmtPid = value; }
        }

        public short PcrPid
        {
            get { return pcrPid; }
            internal set { pcrPid = value; }
        }

        /// <summary>
        /// The program_number of the PAT and PMT, which is the service_id of the SDT and EIT.
        /// </summary>
        public int ProgramNumber
        {
            get { return programNumber; }
            internal set { programNumber = value; }
        }

        /// <summary>
        /// The logical channel number from the NIT, 0 when none is given.
        /// </summary>
        public int ChannelNumber
        {
            get { return channelNumber; }
            internal set { channelNumber = value; }
        }

        /// <summary>
        /// The SDT's EIT_schedule_flag: the EIT carries a schedule for this service.
        /// </summary>
        public bool HasSchedule
        {
            get { return hasSchedule; }
            internal set { hasSchedule = value; }
        }

        /// <summary>
        /// The SDT's EIT_present_following_flag: the EIT carries now and next for this service.
        /// </summary>
        public bool HasNowNext
        {
            get { return hasNowNext; }
            internal set { hasNowNext = value; }
        }

        public List<Stream> Streams
        {
            get { return streams; }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
