namespace MelvaTec.Modules
{
    /// <summary>
    /// Something that records shows: the recording module's recorders
    /// </summary>
    public interface IRecorder
    {
    }
}
