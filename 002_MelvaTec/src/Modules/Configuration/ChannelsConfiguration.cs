using MelvaTec.Controls;

namespace MelvaTec.Modules.Configuration
{
    /// <summary>
    /// The user's channels and the broadcast services each is mapped to
    /// </summary>
    public class ChannelsConfiguration : ConfigurationUserControl
    {
    }
}
