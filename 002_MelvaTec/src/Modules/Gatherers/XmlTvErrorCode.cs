namespace MelvaTec.Modules.Gatherers
{
    /// <summary>
    /// Why an XMLTV gatherer failed
    /// </summary>
    public enum XmlTvErrorCode
    {
        None = 0
    }
}
