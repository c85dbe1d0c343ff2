using System;
using System.Windows.Forms;
using MelvaTec.Data;

namespace MelvaTec.Modules
{
    /// <summary>
    /// What is known of the channels: the user's channels and the deleted ones
    /// </summary>
    [Dependancy(typeof(UserSettings))]
    public class ChannelInfoModule : IModule
    {
        /// <summary>
        /// Create the channel info module
        /// </summary>
        public ChannelInfoModule()
        { }

        /// <summary>
        /// Get the current instance of the module
        /// </summary>
        public static ChannelInfoModule Current
        {
            get { return (ChannelInfoModule)Program.Modules[typeof(ChannelInfoModule)]; }
        }

        /// <summary>
        /// Initialise the module
        /// </summary>
        public void Initialise()
        { }

        /// <summary>
        /// Shutdown the module
        /// </summary>
        public void Shutdown()
        { }

        /// <summary>
        /// (Not used)
        /// </summary>
        public Control GetConfig()
        {
            return null;
        }

        /// <summary>
        /// True for a channel the Channels table marks deleted
        /// </summary>
        public bool IsChannelBlacklisted(Channel channel)
        {
            if (channel == null)
                return false;
            return Convert.ToBoolean(new DB().ExecuteScalar("SELECT COUNT(*) FROM Channels WHERE Name = ? AND Deleted", channel.Name));
        }

        /// <summary>
        /// The user's channel of that name, or null
        /// </summary>
        public Channel FindChannel(Channel channel)
        {
            return UserSettings.Current.FindChannel(channel.Name);
        }
    }
}
