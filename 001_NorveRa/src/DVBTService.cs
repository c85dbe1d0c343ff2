using System;

namespace NorveRa
{
    /// <summary>
    /// A service of a DVB-T multiplex.
    /// </summary>
    [Serializable]
    public sealed class DVBTService : Service
    {
        public DVBTService(Guid id)
            : base(id)
        {
        }
    }
}
