using MelvaTec.WebServices;

namespace RegionSettingsUtil
{
    /// <summary>
    /// What the web service knows of a region: the frequencies an express scan tunes, where its
    /// guide data comes from and its channels.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tvguide.example/MelvaTec/")]
    public class RegionSettings
    {
        public string Country { get; set; }

        public string Region { get; set; }

        /// <summary>
        /// The express scan's frequencies in kHz
        /// </summary>
        public int[] Frequencies { get; set; }

        /// <summary>
        /// The bandwidth in MHz of each of the Frequencies
        /// </summary>
        public int[] Bandwidths { get; set; }

        public GathererSettings[] GathererSettings { get; set; }

        public ChannelSettings[] ChannelSettings { get; set; }
    }
}
