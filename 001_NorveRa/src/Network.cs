using System;
using System.Collections.Generic;

namespace NorveRa
{
    /// <summary>
    /// One multiplex as found by a scan: the network name from the NIT, where it is received and its
    /// services. Stored in the Networks table.
    /// </summary>
    [Serializable]
    public class Network
    {
        private Guid id;
        private string name;
        private TuningInfo tuningInfo;
        private List<Service> services = new List<Service>();

        public Network(Guid id, string name, TuningInfo tuningInfo)
        {
            this.id = id;
            this.name = name;
            this.tuningInfo = tuningInfo;
        }

        public Guid Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }

        public TuningInfo TuningInfo
        {
            get { return tuningInfo; }
        }

        public List<Service> Services
        {
            get { return services; }
        }

        public override string ToString()
        {
            return name + " - " + tuningInfo;
        }
    }
}
