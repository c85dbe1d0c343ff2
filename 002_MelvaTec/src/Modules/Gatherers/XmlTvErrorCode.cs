namespace MelvaTec.Modules.Gatherers
{
    /// <summary>
    /// Why an XMLTV gatherer failed
    /// </summary>
    public enum XmlTvErrorCode
    {
        None = 0,
        /// <summary>
        /// The source file or page does not exist
        /// </summary>
        NotFound,
        /// <summary>
        /// The source wants a user name and password, or did not take the ones given
        /// </summary>
        AccessDenied,
        /// <summary>
        /// The source could not be fetched
        /// </summary>
        DownloadFailed,
        /// <summary>
        /// The file fetched is not an XMLTV file
        /// </summary>
        InvalidFile
    }
}
