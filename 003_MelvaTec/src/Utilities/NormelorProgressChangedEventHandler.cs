namespace MelvaTec.Utilities
{
    /// <summary>
    /// Handles the progress of a long task
    /// </summary>
    public delegate void NormelorProgressChangedEventHandler(object sender, NormelorProgressChangedEventArgs args);
}
