using System;

namespace NorveRa
{
    /// <summary>
    /// A service of an ATSC multiplex.
    /// </summary>
    [Serializable]
    public sealed class ATSCService : Service
    {
        public ATSCService(Guid id)
            : base(id)
        {
        }
    }
}
