namespace MelvaTec.WebServices
{
    /// <summary>
    /// A region of a country that the web service has settings for
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tvguide.example/MelvaTec/")]
    public class Region
    {
        public string Country { get; set; }

        public string Name { get; set; }
    }
}
