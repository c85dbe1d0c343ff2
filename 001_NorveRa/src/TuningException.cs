using System;
using System.Runtime.Serialization;

namespace NorveRa
{
    /// <summary>
    /// Thrown when a card cannot be tuned to a multiplex, or its graph cannot run.
    /// </summary>
    [Serializable]
    public class TuningException : Exception
    {
        public TuningException()
            : base("Unable to tune the card")
        {
        }

        protected TuningException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
