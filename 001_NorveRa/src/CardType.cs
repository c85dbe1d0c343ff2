namespace NorveRa
{
    /// <summary>
    /// The kind of broadcast a tuner card receives. Stored by number in CaptureCards.CardType, so
    /// members must not be renumbered.
    /// </summary>
    public enum CardType
    {
        DVBT = 0,
        DVBS = 1,
        DVBC = 2,
        ATSC = 3
    }
}
