using System.Windows.Forms;
using MelvaTec.Controls;

namespace MelvaTec.Modules.Configuration
{
    /// <summary>
    /// The viewing module's options page: the channels
    /// </summary>
    public class ViewingConfiguration : ConfigurationUserControl
    {
        /// <summary>
        /// The channels
        /// </summary>
        public ListBox lstChannels;
    }
}
