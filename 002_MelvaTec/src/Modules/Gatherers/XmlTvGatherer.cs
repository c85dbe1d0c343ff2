/*
 * Gathers shows from an XMLTV document at a web address or a local path; the document may be
 * plain, gzip-compressed or zipped. GetFile fetches the source into a side file and unpacks it
 * into a copy for each source in the data folder. On failure it records an error code and an HTTP
 * status. GatherShows and GetAvailableChannels read that copy, and ErrorMessage turns the recorded
 * codes into text for a message box or an exception. The asynchronous channel refresh runs GetFile
 * on a pool thread and posts completion back to the caller's context, where the channels are
 * loaded; lastError and lastErrorHttpStatus are the state all the failure paths share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using NorveRa;
using MelvaTec.Data;
using MelvaTec.Forms;
using MelvaTec.Utilities;
using MessageBox=MelvaTec.Forms.MessageBox;
using Stream=System.IO.Stream;
using ZipFile=ICSharpCode.SharpZipLib.Zip.ZipFile;

namespace MelvaTec.Modules.Gatherers
{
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
        private XmlTvErrorCode lastError;
        /// <summary>
        /// Set by GetFile and by parse failures, then read by GatherShows and GetFile_Completed to
        /// build the message, so they describe the most recent failure.
        /// </summary>
        private HttpStatusCode lastErrorHttpStatus;
        /// <summary>
        /// The end of the last show gathered; the time new data is needed from
        /// </summary>
        private DateTime dataEnd = DateTime.MinValue;

        public XmlTvGatherer()
        {
        }

        public static void DisplayErrorMessageBox(XmlTvErrorCode xmlTvErrorCode, HttpStatusCode httpStatusCode, bool credentialsSpecified)
        {
            string text = ErrorMessage(xmlTvErrorCode, httpStatusCode, credentialsSpecified);
            // Gathering runs in the background; the box belongs to the main window's thread, and the
            // gathering does not wait for it.
            if (Program.MainForm != null && Program.MainForm.InvokeRequired)
                Program.MainForm.BeginInvoke(new MethodInvoker(delegate { MessageBox.Show(text, "XmlTV Gatherer", MessageBoxButtons.OK, MessageBoxIcon.Error); }));
            else
                MessageBox.Show(text, "XmlTV Gatherer", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static string ErrorMessage(XmlTvErrorCode xmlTvErrorCode, HttpStatusCode httpStatusCode, bool credentialsSpecified)
        {
            // A zero status means no HTTP status was received, and no suffix is added; e.g. a 404
            // adds " (HTTP 404 NotFound)".
            string status = httpStatusCode == 0 ? "" : string.Format(" (HTTP {0} {1})", (int)httpStatusCode, httpStatusCode);
            switch (xmlTvErrorCode)
            {
                case XmlTvErrorCode.NotFound:
                    return "The guide data source could not be found" + status + ".";
                case XmlTvErrorCode.AccessDenied:
                    // Whether a login was given decides between rejected credentials and missing
                    // ones.
                    return (credentialsSpecified ? "The user name or password was not accepted by the guide data source" : "The guide data source needs a user name and password") + status + ".";
                case XmlTvErrorCode.InvalidFile:
                    // No status is added here, since the data arrived but could not be read.
                    return "The guide data source is not an XMLTV file.";
                default:
                    // DownloadFailed and any other code, such as None, fall through to the general
                    // text.
                    return "The guide data could not be downloaded" + status + ".";
            }
        }

        public List<Show> GatherShows(List<ShowRegion> regions, bool userInitiated, ProgressInfo progressInfo)
        {
            List<Show> shows = null;
            string path = GetFilePath();
            try
            {
                // userInitiated forces a fresh fetch; otherwise a local copy less than an hour old
                // is reused.
                if (GetFile(path, userInitiated))
                    shows = ParseFile(path, regions);
            }
            catch (Exception e)
            {
                // Any exception while parsing (malformed XML, a bad time) counts as an invalid
                // file; GetFile catches its own exceptions, so fetch errors never reach here.
                Log.WriteError(e, "Reading the XMLTV file of {0}", source);
                lastError = XmlTvErrorCode.InvalidFile;
            }
            // shows stays null both when the fetch failed and when parsing threw, so either case
            // reports lastError; only a user-initiated gather shows a box, and a background one
            // just returns an empty list.
            if (shows == null && userInitiated)
                DisplayErrorMessageBox(lastError, lastErrorHttpStatus, CredentialsSpecified);
            return shows ?? new List<Show>();
        }

        public string Name
        {
            get { return NameAttribute.GetName(GetType()); }
        }

        public bool HasConfiguration
        {
            get { return true; }
        }

        public Control GetConfig()
        {
            return new XmlTvConfiguration(this);
        }

        public string Source
        {
            get { return source; }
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

        /// <summary>
        /// Whether a user name or password is given
        /// </summary>
        private bool CredentialsSpecified
        {
            // Either value counts, so a user name without a password is still sent as credentials.
            get { return !string.IsNullOrEmpty(username) || !string.IsNullOrEmpty(password); }
        }

        public XmlTvErrorCode LastError
        {
            get { return lastError; }
        }

        public HttpStatusCode LastErrorHttpStatus
        {
            get { return lastErrorHttpStatus; }
        }

        protected virtual bool GetFile(string path, bool forceLoad)
        {
            // A copy fetched in the last hour serves when no fresh one is asked for.
            if (!forceLoad && File.Exists(path) && File.GetLastWriteTime(path).AddHours(1) > DateTime.Now)
                return true;
            // The fetch goes into a side file first, so a failed download or copy does not touch
            // an earlier copy at path.
            string download = path + ".download";
            // Reset for each fetch, so a status from an earlier failure cannot appear in this
            // fetch's message.
            lastErrorHttpStatus = 0;
            try
            {
                Uri uri;
                // Only an absolute URI that is not a file URI is downloaded; anything else, such
                // as a plain path, is copied, overwriting a leftover side file.
                if (Uri.TryCreate(source, UriKind.Absolute, out uri) && !uri.IsFile)
                    using (WebClient client = new WebClient())
                    {
                        if (CredentialsSpecified)
                            client.Credentials = new NetworkCredential(username, password);
                        // DownloadFile throws a WebException on an HTTP error, which the first
                        // catch turns into an error code.
                        client.DownloadFile(uri, download);
                    }
                else
                    File.Copy(source, download, true);

                // The unpacking is chosen from the source's name, ignoring case: .zip takes the
                // first file entry, .gz is decompressed, and anything else is copied as it is.
                string lower = source.ToLowerInvariant();
                if (lower.EndsWith(".zip"))
                    UnzipFirstFile(download, path);
                else
                    using (Stream input = File.OpenRead(download))
                    using (Stream output = File.Create(path))
                        CopyStream(lower.EndsWith(".gz") ? new GZipStream(input, CompressionMode.Decompress) : input, output);
                // Reached only on success; after a failure the side file may remain, and the next
                // fetch overwrites it.
                File.Delete(download);
                lastError = XmlTvErrorCode.None;
                return true;
            }
            catch (WebException e)
            {
                // A failure without an HTTP response, such as a timeout or a failed name lookup,
                // leaves the status at zero and the code becomes DownloadFailed.
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null)
                    lastErrorHttpStatus = response.StatusCode;
                // 401 and 403 mean access denied and 404 means not found; every other status is a
                // plain download failure.
                if (lastErrorHttpStatus == HttpStatusCode.Unauthorized || lastErrorHttpStatus == HttpStatusCode.Forbidden)
                    lastError = XmlTvErrorCode.AccessDenied;
                else if (lastErrorHttpStatus == HttpStatusCode.NotFound)
                    lastError = XmlTvErrorCode.NotFound;
                else
                    lastError = XmlTvErrorCode.DownloadFailed;
                Log.WriteLine("Fetching {0} failed: {1}", source, e.Message);
            }
            catch (FileNotFoundException e)
            {
                // A missing local source is reported like a missing web page.
                lastError = XmlTvErrorCode.NotFound;
                Log.WriteLine("Fetching {0} failed: {1}", source, e.Message);
            }
            catch (Exception e)
            {
                // A broken gzip stream (InvalidDataException) or zip (ZipException, which
                // UnzipFirstFile also throws for an archive with no file) means the data is
                // unusable; anything else counts as a failed download.
                lastError = e is InvalidDataException || e is ZipException ? XmlTvErrorCode.InvalidFile : XmlTvErrorCode.DownloadFailed;
                Log.WriteLine("Fetching {0} failed: {1}", source, e.Message);
            }
            return false;
        }

        protected virtual void GetFileAsync(string path, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler, object userState)
        {
            // The AsyncOperation is created on the calling thread and carries the handler and the
            // caller's state, so completion can be posted back to that thread's context.
            AsyncOperation operation = AsyncOperationManager.CreateOperation(new object[] { completedHandler, userState });
            if (progressHandler != null)
                progressHandler(this, new NormelorProgressChangedEventArgs(0, "Downloading " + source));
            Func<string, bool, bool> getFile = GetFile;
            // Runs GetFile on a pool thread with forceLoad true; the delegate travels in the state
            // so that GetFile_Completed can call EndInvoke on the same delegate.
            getFile.BeginInvoke(path, true, GetFile_Completed, new object[] { getFile, operation });
        }

        private void GetFile_Completed(IAsyncResult ar)
        {
            // Runs on the pool thread; EndInvoke returns GetFile's result.
            object[] state = (object[])ar.AsyncState;
            bool fetched = ((Func<string, bool, bool>)state[0]).EndInvoke(ar);
            AsyncOperation operation = (AsyncOperation)state[1];
            object[] handler = (object[])operation.UserSuppliedState;
            // A failed fetch becomes a WebException whose message is the text of the recorded
            // error code, whatever that code is.
            Exception error = fetched ? null : new WebException(ErrorMessage(lastError, lastErrorHttpStatus, CredentialsSpecified));
            // PostOperationCompleted runs the handler on the captured context and ends the
            // operation; handler[1], the caller's state, reaches the handler as UserState.
            operation.PostOperationCompleted(delegate {
                ((AsyncCompletedEventHandler)handler[0])(this, new AsyncCompletedEventArgs(error, false, handler[1])); }, null);
        }

        private static void CopyStream(Stream input, Stream output)
        {
            input.CopyTo(output);
        }

        private void UnzipFirstFile(string source, string target)
        {
            // The parameter source here is the downloaded zip, not the field. Directory entries
            // are skipped; the first file entry is written to target and the rest are ignored.
            using (ZipFile zip = new ZipFile(source))
                foreach (ZipEntry entry in zip)
                    if (entry.IsFile)
                    {
                        using (Stream input = zip.GetInputStream(entry))
                        using (Stream output = File.Create(target))
                            CopyStream(input, output);
                        return;
                    }
            throw new ZipException("The zip file holds no file");
        }

        private List<Show> ParseFile(string path, List<ShowRegion> regions)
        {
            // The channel list is replaced with the document's channels before the programmes are
            // read, so Channels reflects the last document parsed even if a programme then fails.
            XmlDocument document = Load(path);
            channels = LoadChannels(document);
            Dictionary<string, Channel> byId = new Dictionary<string, Channel>();
            // Keyed by each channel's Name; a later channel with the same Name replaces an earlier
            // one in this map.
            foreach (Channel channel in channels)
                byId[channel.Name] = channel;

            List<Show> shows = new List<Show>();
            foreach (XmlElement element in document.SelectNodes("/tv/programme"))
            {
                Channel channel;
                // A programme whose channel attribute matches no listed channel gets a new
                // untitled Channel named after the attribute. That channel goes into the map so
                // later programmes share it, but it is not added to Channels.
                if (!byId.TryGetValue(element.GetAttribute("channel"), out channel))
                    byId[element.GetAttribute("channel")] = channel = new Channel(element.GetAttribute("channel"), null);
                Show show = new Show(ParseTime(element.GetAttribute("start")));
                show.Channel = channel;
                // Without a stop attribute the show lasts no time and ends at its start.
                show.EndTime = element.HasAttribute("stop") ? ParseTime(element.GetAttribute("stop")) : show.StartTime;
                Programme programme = new Programme(Text(element, "title"), null);
                programme.Description = Text(element, "desc");
                show.Programmes.Add(programme);
                shows.Add(show);
                // dataEnd only moves forward, across documents and calls alike.
                if (show.EndTime > dataEnd)
                    dataEnd = show.EndTime;
            }
            return shows;
        }

        private static XmlDocument Load(string path)
        {
            XmlDocument document = new XmlDocument();
            // XMLTV files name a DTD that is not fetched
            document.XmlResolver = null;
            document.Load(path);
            return document;
        }

        /// <summary>
        /// The name is a relative XPath, so the first such child is found; null when there is none,
        /// as for a programme without a desc.
        /// </summary>
        private static string Text(XmlElement element, string name)
        {
            XmlNode node = element.SelectSingleNode(name);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// An XMLTV time: yyyyMMddHHmmss, then an optional offset such as +1000
        /// </summary>
        private static DateTime ParseTime(string text)
        {
            // The first 14 characters must be digits in this layout; a shorter text throws from
            // Substring and other characters throw from ParseExact, and GatherShows treats either
            // as an invalid file.
            DateTime time = DateTime.ParseExact(text.Substring(0, 14), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
            string zone = text.Substring(14).Trim();
            // Fewer than 5 characters after the digits, e.g. no zone or just Z, leave the time as
            // written, with an unspecified kind.
            if (zone.Length < 5)
                return time;
            // After the sign, characters 1 and 2 are hours and 3 and 4 are minutes; e.g. +1000
            // gives 10 hours and +0530 gives 5 hours 30 minutes.
            TimeSpan offset = new TimeSpan(int.Parse(zone.Substring(1, 2)), int.Parse(zone.Substring(3, 2)), 0);
            // The offset is subtracted for any sign but '-' and added for '-', giving UTC, which
            // is then converted to local time: 18:00 +1000 is 08:00 UTC, and 18:00 -0500 is 23:00
            // UTC.
            return DateTime.SpecifyKind(zone[0] == '-' ? time + offset : time - offset, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// The channels of the last file read; not kept with the gatherer's settings
        /// </summary>
        [XmlIgnore]
        public List<Channel> Channels
        {
            get { return channels ?? (channels = new List<Channel>()); }
        }

        public bool GetAvailableChannels(bool forceLoad, out List<Channel> channels)
        {
            // Set first so that the out parameter is null on every false return.
            channels = null;
            // A fresh fetch happens only when forceLoad is set or the copy is more than an hour
            // old.
            if (!GetFile(GetFilePath(), forceLoad))
                return false;
            try
            {
                // The result goes both to the caller and to the gatherer's own list, which
                // Channels and GetRegions read; only an XmlException becomes false, and other
                // exceptions pass to the caller.
                channels = this.channels = LoadChannels(GetFilePath());
                return true;
            }
            catch (XmlException)
            {
                lastError = XmlTvErrorCode.InvalidFile;
                return false;
            }
        }

        public void GetChannelsAsync(List<Network> networks, AsyncCompletedEventHandler completedHandler, NormelorProgressChangedEventHandler progressHandler)
        {
            // The networks are not used. GetChannels_Completed is passed as the completion
            // handler, and the caller's handler goes along as the user state, to be called once
            // the channels are loaded.
            GetFileAsync(GetFilePath(), GetChannels_Completed, progressHandler, completedHandler);
        }

        /// <summary>
        /// The local copy of the source, in the data folder
        /// </summary>
        private string GetFilePath()
        {
            // Each source string gets its own copy, named from its hash as eight hex digits, so
            // several gatherers of this type keep their copies apart.
            return Path.Combine(Utility.DataFolder, string.Format("XmlTv_{0:x8}.xml", (source ?? "").GetHashCode()));
        }

        private void GetChannels_Completed(object sender, AsyncCompletedEventArgs e)
        {
            // Runs on the caller's context, posted by GetFile_Completed; e.UserState is the
            // caller's handler, and a parse failure of the fetched copy becomes the error passed
            // on.
            Exception error = e.Error;
            if (error == null)
                try
                {
                    channels = LoadChannels(GetFilePath());
                }
                catch (XmlException ex)
                {
                    lastError = XmlTvErrorCode.InvalidFile;
                    error = ex;
                }
            ((AsyncCompletedEventHandler)e.UserState)(this, new AsyncCompletedEventArgs(error, e.Cancelled, null));
        }

        private List<Channel> LoadChannels(string path)
        {
            return LoadChannels(Load(path));
        }

        private static List<Channel> LoadChannels(XmlDocument document)
        {
            List<Channel> loaded = new List<Channel>();
            // Each channel's id attribute is the first constructor argument and its display-name
            // the second; a channel without a display-name gets null.
            foreach (XmlElement element in document.SelectNodes("/tv/channel"))
                loaded.Add(new Channel(element.GetAttribute("id"), Text(element, "display-name")));
            return loaded;
        }

        public bool ForceRefresh()
        {
            // Fetches whatever the copy's age; the channels are not reloaded.
            return GetFile(GetFilePath(), true);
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
            // Each channel of the file, from the end of the data gathered so far
            return ShowRegion.ForChannels(Channels, dataEnd);
        }
    }
}
