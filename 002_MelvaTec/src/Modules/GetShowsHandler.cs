using System;
using System.Collections.Generic;
using MelvaTec.Data;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Reads the shows of a channel that overlap a span of time
    /// </summary>
    public delegate List<Show> GetShowsHandler(Channel channel, DateTime start, DateTime end);
}
