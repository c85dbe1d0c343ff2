namespace MelvaTec.Modules
{
    /// <summary>
    /// Names the user interface gives to gatherers
    /// </summary>
    public static class UIModule
    {
        /// <summary>
        /// The full name of the gatherer type whose source the user browses for
        /// </summary>
        public static readonly string CustomName = typeof(Gatherers.XmlTvGatherer).FullName;
    }
}
