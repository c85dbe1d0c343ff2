namespace RegionSettingsUtil
{
    /// <summary>
    /// A source of guide data that a region offers
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tvguide.example/MelvaTec/")]
    public class GathererSettings
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The full name of the gatherer's type
        /// </summary>
        public string GathererType { get; set; }

        /// <summary>
        /// Where the gatherer reads from, for gatherers that read a URL
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Whether the source asks for a user name and password
        /// </summary>
        public bool NeedsCredentials { get; set; }
    }
}
