namespace MelvaTec.Modules
{
    /// <summary>
    /// Whether a recorder can record: Yes, No, or Maybe (a tuner may not be free)
    /// </summary>
    public enum CanRecordResult
    {
        Yes,
        No,
        Maybe
    }
}
