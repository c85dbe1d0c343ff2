using System.Collections.Generic;
using System.Drawing;
using MelvaTec.Data;
using MelvaTec.Forms;

namespace MelvaTec.Modules
{
    /// <summary>
    /// A source of guide data
    /// </summary>
    public interface IDataGatherer
    {
        /// <summary>
        /// The name shown for the gatherer
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The gatherer's icon, or null
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// The channels the gatherer knows
        /// </summary>
        List<Channel> Channels { get; }

        /// <summary>
        /// The regions the gatherer can supply
        /// </summary>
        List<ShowRegion> GetRegions();

        /// <summary>
        /// Gathers the shows of the regions (all it can when null)
        /// </summary>
        List<Show> GatherShows(List<ShowRegion> regions, bool userInitiated, ProgressInfo progressInfo);
    }
}
