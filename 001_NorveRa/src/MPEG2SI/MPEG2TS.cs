/*
 * Named constants for the MPEG-2 transport stream and DVB service information codes this library
 * handles. They cover reserved packet IDs, table IDs, descriptor tags, and stream, service, audio
 * and running-status codes.
 */
namespace NorveRa.MPEG2SI
{
    public enum AudioType : int
    {
        Undefined = 0x00,
        CleanEffects = 0x01,
        HearingImpaired = 0x02,
        VisualImpairedCommentary = 0x03
    }
    /// <summary>
    /// These are packet IDs, not table IDs, so the 0 for PAT here is a different thing from
    /// TableType.PAT.
    /// </summary>
    public enum DVBReservedPID : short
    {
        PAT = 0x00,
        CAT = 0x01,
        TSDT = 0x02,
        NIT = 0x10,
        SDT = 0x11,
        EIT = 0x12,
        TDT = 0x14
    }
    /// <summary>
    /// Byte-backed, so a tag byte casts straight to a member; a tag with no member still casts,
    /// giving an unnamed value.
    /// </summary>
    public enum DescriptorType : byte
    {
        VideoStream = 0x02,
        AudioStream = 0x03,
        Language = 0x0A,
        NetworkName = 0x40,
        ShortEvent = 0x4D,
        ExtendedEvent = 0x4E,
        Service = 0x48,
        ComponentDescriptor = 0x50,
        TerrestrialDeliverySystem = 0x5A,
        LogicalChannel = 0x83
    }
    public enum RunningStatus : int
    {
        Undefined = 0,
        NotRunning = 1,
        StartsSoon = 2,
        Pausing = 3,
        Running = 4
    }
    public enum ServiceType : int
    {
        TV = 0x01,
        Radio = 0x02,
        Teletext = 0x03,
        HDTV = 0x11
    }
    public enum StreamType : int
    {
        /// <summary>
        /// -1 lies outside every listed code and marks that no stream type is set.
        /// </summary>
        None = -1,
        MPEG1Video = 0x01,
        MPEG2Video = 0x02,
        MPEG1Audio = 0x03,
        MPEG2Audio = 0x04,
        MHEG = 0x07,
        Private = 0x06
    }
    public enum TableType : byte
    {
        PAT = 0x00,
        CAT = 0x01,
        PMT = 0x02,
        TSD = 0x03,
        NITActual = 0x40,
        NITOther = 0x41,
        SDTActual = 0x42,
        SDTOther = 0x46,
        EITNowNextActual = 0x4E
    }
}
