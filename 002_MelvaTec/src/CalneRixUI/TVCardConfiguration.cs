using MelvaTec.Controls;

namespace CalneRixUI
{
    /// <summary>
    /// The service's tuner cards: which are used, and in what order
    /// </summary>
    public class TVCardConfiguration : ConfigurationUserControl
    {
    }
}
