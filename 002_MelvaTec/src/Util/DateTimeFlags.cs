using System;

namespace MelvaTec.Util
{
    /// <summary>
    /// What a text holds of a date and time
    /// </summary>
    [Flags]
    public enum DateTimeFlags
    {
        None = 0,
        TimeOnly = 1
    }
}
