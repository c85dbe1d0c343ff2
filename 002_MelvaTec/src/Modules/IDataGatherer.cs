using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Utilities;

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

        /// <summary>
        /// Whether the gatherer has an options page
        /// </summary>
        bool HasConfiguration { get; }

        /// <summary>
        /// The gatherer's options page, or null
        /// </summary>
        System.Windows.Forms.Control GetConfig();

        /// <summary>
        /// Finds the gatherer's channels in the background, then calls completedHandler
        /// </summary>
        void GetChannelsAsync(List<NorveRa.Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler);
    }
}
