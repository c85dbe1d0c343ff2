namespace MelvaTec.Net
{
    /// <summary>
    /// Fetches files over HTTP
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// Fetches a text file
        /// </summary>
        public static string RetrieveTextFile(string url)
        {
            return null;
        }
    }
}
