using System.Collections.Generic;
using MelvaTec.Controls;
using MelvaTec.Data;
using NorveRa;

namespace MelvaTec.Modules.Configuration
{
    /// <summary>
    /// The user's channels and the broadcast services each is mapped to
    /// </summary>
    public class ChannelsConfiguration : ConfigurationUserControl
    {
        /// <param name="channels">The channels to map; Save keeps the mapping in them</param>
        /// <param name="networks">The networks whose services the channels may be mapped to</param>
        public ChannelsConfiguration(List<Channel> channels, List<Network> networks)
        {
        }
    }
}
