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
            using (System.Net.WebClient client = new System.Net.WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                return client.DownloadString(url);
            }
        }
    }
}
