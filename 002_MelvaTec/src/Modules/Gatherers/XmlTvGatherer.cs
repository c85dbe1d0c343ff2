using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using NorveRa;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Utilities;
using MessageBox=MelvaTec.Forms.MessageBox;
using Stream=System.IO.Stream;

namespace MelvaTec.Modules.Gatherers
{
    /// <summary>
    /// No field is marked NonSerialized, so source, username, password, the channel list and the
    /// last error values all persist with the object.
    /// </summary>
    [Serializable]
    [Name("XmlTV Gatherer")]
    [AllowMultiple]
    [Description("Gathers data from xmltv files.")]
    public class XmlTvGatherer : IDataGatherer
    {
        private string source;
        private string username;
        private string password;
        private List<Channel> channels;
        /// <summary>
        /// Read-only outside the class through LastError.
        /// </summary>
        private XmlTvErrorCode lastError;
        /// <summary>
        /// Defaults to 0, which no named HttpStatusCode member uses, until an error with an HTTP
        /// status is stored.
        /// </summary>
        private HttpStatusCode lastErrorHttpStatus;

        public XmlTvGatherer()
        {
        }

        /// <summary>
        /// Static, so an error can be shown without a gatherer instance. credentialsSpecified lets
        /// the message depend on whether a username or password was given.
        /// </summary>
        public static void DisplayErrorMessageBox(XmlTvErrorCode xmlTvErrorCode, HttpStatusCode httpStatusCode, bool credentialsSpecified)
        {
        }

        public List<Show> GatherShows(List<ShowRegion> regions, bool userInitiated, ProgressInfo progressInfo)
        {
            return null;
        }

        public string Name
        {
            get { return null; }
        }

        public bool HasConfiguration
        {
            get { return true; }
        }

        public Control GetConfig()
        {
            return null;
        }

        public string Source
        {
            get { return source; }
            // Stored as given, with no trimming or validation.
            set { source = value; }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public XmlTvErrorCode LastError
        {
            get { return lastError; }
        }

        public HttpStatusCode LastErrorHttpStatus
        {
            get { return lastErrorHttpStatus; }
        }

        /// <summary>
        /// Protected and virtual, so a subclass can replace how the file is fetched. forceLoad is
        /// passed through to the fetch.
        /// </summary>
        protected virtual bool GetFile(string path, bool forceLoad)
        {
            return true;
        }

        /// <summary>
        /// Asynchronous counterpart of GetFile. userState is handed to this call along with the
        /// completion and progress handlers.
        /// </summary>
        protected virtual void GetFileAsync(string path, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler, object userState)
        {
        }

        private void client_DownloadFileCompleted(IAsyncResult ar)
        {
        }

        /// <summary>
        /// Static, so it depends only on the two streams it is given.
        /// </summary>
        private static void CopyStream(Stream input, Stream output)
        {
        }

        private void UnzipFirstFile(string source, string target)
        {
        }

        private List<Show> ParseFile(string path, List<ShowRegion> regions)
        {
            return null;
        }

        public List<Channel> Channels
        {
            get { return null; }
        }

        /// <summary>
        /// The bool return and the out list follow the Try pattern, so callers should check the
        /// result before using the list.
        /// </summary>
        public bool GetAvailableChannels(bool forceLoad, out List<Channel> channels)
        {
            channels = null;
            return true;
        }

        public void GetChannelsAsync(List<Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler)
        {
        }

        private string GetFilePath()
        {
            return null;
        }

        private void GetChannels_Completed(object sender, AsyncCompletedEventArgs e)
        {
        }

        private List<Channel> LoadChannels(string path)
        {
            return null;
        }

        public bool ForceRefresh()
        {
            return true;
        }

        /// <summary>
        /// The gatherer's icon
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return null; }
        }

        /// <summary>
        /// The regions the gatherer can supply
        /// </summary>
        public List<ShowRegion> GetRegions()
        {
            return null;
        }
    }
}
