using MelvaTec.Data;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Handles an event about a recording
    /// </summary>
    public delegate void RecordingHandler(object sender, Recording recording);
}
