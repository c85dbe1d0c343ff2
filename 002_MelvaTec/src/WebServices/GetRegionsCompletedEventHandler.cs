namespace MelvaTec.WebServices
{
    /// <summary>
    /// Handler type for the completion of an asynchronous GetRegions call.
    /// </summary>
    public delegate void GetRegionsCompletedEventHandler(object sender, GetRegionsCompletedEventArgs e);
}
