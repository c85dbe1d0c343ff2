namespace MelvaTec.WebServices
{
    /// <summary>
    /// Handler type for the completion of an asynchronous GetRegion call.
    /// </summary>
    public delegate void GetRegionCompletedEventHandler(object sender, GetRegionCompletedEventArgs e);
}
