using System.Windows.Forms;
using MelvaTec.Data;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Something that records shows: the recording module's recorders
    /// </summary>
    public interface IRecorder
    {
        /// <summary>
        /// The recorder's name
        /// </summary>
        string Name { get; set; }
    }
}
