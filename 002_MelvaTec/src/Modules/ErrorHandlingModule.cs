using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections;
using System.Xml.Serialization;
using Amib.Threading;

using MelvaTec.WebServices;
using DevComponents.DotNetBar;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Allows error reports to be submitted
    /// </summary>
    public class ErrorHandlingModule : IModule
    {
        /// <summary>
        /// Represents an error report
        /// </summary>
        public class ErrorReport : IDisposable
        {
            private string tempfolder;
            private List<string> files;

            /// <summary>
            /// Create a new error report
            /// </summary>
            public ErrorReport()
            {
                tempfolder = Path.Combine(Path.GetTempPath(), "ErrorReport" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(tempfolder);
                files = new List<string>();
            }

            /// <summary>
            /// Copy a file into the temporary folder; it is read with FileShare.ReadWrite, since the
            /// logs stay open for append
            /// </summary>
            public void AddFile(string file)
            {
                string copy = Path.Combine(tempfolder, Path.GetFileName(file));
                using (FileStream source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (FileStream target = File.Create(copy))
                    source.CopyTo(target);
                files.Add(copy);
            }

            /// <summary>
            /// Zip the files of the report
            /// </summary>
            public byte[] Zip()
            {
                MemoryStream zip = new MemoryStream();
                new FastZip().CreateZip(zip, tempfolder, false, null, null);
                return zip.ToArray();
            }

            /// <summary>
            /// Get the folder temporary files will be added to
            /// </summary>
            public string TempFolder
            {
                get
                {
                    // Both branches return the field, so the result is null until a folder has
                    // been assigned.
                    if (tempfolder == null)
                        return null;
                    return tempfolder;
                }
            }
            /// <summary>
            /// Get a list of the files added to the report
            /// </summary>
            public IList<String> Files
            {
                get 
                {
                    if (files == null)
                        return null;
                    return files;
                }
            }

            /// <summary>
            /// Send the error report
            /// </summary>
            public void Send()
            {
                // The report is not sent from here: SendErrors hands its errors to
                // BeginAddErrorLog and its Zip to FinishSendErrorLogs.
                if (Files == null)
                    throw new ApplicationException("Please use both \"BeginAddErrorLog\" and \"FinishSendErrorLogs\" methods to send an error log.");
            }

            /// <summary>
            /// Dispose this error report
            /// </summary>
            public void Dispose()
            {
                // A recursive delete, so everything under the temporary folder is removed, whether
                // or not it was added through this report.
                if (TempFolder != null)
                    Directory.Delete(TempFolder, true);
            }
        }
        
        private Timer timer;
        private Object periodicChecking;
        /// <summary>
        /// Construct a new error hander module
        /// </summary>
        public ErrorHandlingModule()
        { }
        /// <summary>
        /// Current instance of the module
        /// </summary>
        public static ErrorHandlingModule Current
        {
            get { return (ErrorHandlingModule)Program.Modules[typeof(ErrorHandlingModule)]; }
        }
        /// <summary>
        /// Initialise the module
        /// </summary>
        public void Initialise()
        {
            timer = new Timer();
            // Four hours is 14,400,000 ms, well within the int range the Interval property takes.
            timer.Interval = (int)TimeSpan.FromHours(4).TotalMilliseconds;
            timer.Tick += PeriodicCheckErrors;
            timer.Enabled = true;

            Program.MainForm.AddMenuItem("Report errors", mnuReportErrors_Click);
            Program.MainForm.AddMenuItem("Send feedback", mnuSendFeedback_Click);
            Program.MainForm.AddMenuItem("Forums", mnuVisitForums_Click);
            Program.MainForm.AddMenuItem("Help", mnuVisitHelp_Click);
            ShowErrorCount();
        }
        /// <summary>
        /// Shutdown the module, sending any unsent errors.
        /// </summary>
        public void Shutdown()
        {
            // The field is copied to a local first so that it cannot turn null between the check
            // and the cast.
            object state = periodicChecking;
            if (state != null)
                ((IWorkItemResult)state).GetResult();

            object sending = null;

            if (timer != null)
            {
                timer.Enabled = false;

                try
                {
                        // SendErrors returns null unless the user agreed to send reports; the
                        // finally block then waits for the send.
                        sending = SendErrors(null);
                }
                finally
                {
                    if (sending != null)
                        ((IWorkItemResult)sending).GetResult();
                }
            }
        }

        /// <summary>
        /// (Not used)
        /// </summary>
        /// <returns></returns>
        public System.Windows.Forms.Control GetConfig()
        {
            return null;
        }

        protected void mnuReportErrors_Click(Object sender, EventArgs args)
        {
            using (ReportErrorsDialog dia = new ReportErrorsDialog())
            {
                if (dia.ShowDialog(Program.MainForm) == DialogResult.OK)
                {
                    // Saving true in the registry makes later reports go out without asking the
                    // user again.
                    SubmitErrors = true;
                    ForceSendErrors(new string[] { dia.Email, dia.Comments });
                }
            }
        }
        protected void mnuSendFeedback_Click(Object sender, EventArgs args)
        {
            Process.Start("http://pvr.example/feedback");
        }
        protected void mnuVisitForums_Click(Object sender, EventArgs args)
        {
            Process.Start("http://www.oztivo.net");
        }
        protected void mnuVisitHelp_Click(Object sender, EventArgs args)
        {
            Process.Start(@"http://pvr.example/help");
        }

        /// <summary>
        /// Get or set whether error reports are submitted or not
        /// </summary>
        /// <remarks>If set to null, the user is asked each time</remarks>
        public bool? SubmitErrors
        {
            // A value missing from the registry gives null, which means the user is asked each
            // time.
            get { return (bool?)Program.ProgramRegistry.GetValue("ProgramSettings", "SubmitErrors", null); }
            set { Program.ProgramRegistry.GetSubKey("ProgramSettings").SetValue("SubmitErrors", value); }
        }

        private void PeriodicCheckErrors(Object sender, EventArgs args)
        {
            CheckErrors(false);
        }

        /// <summary>
        /// Check for errors
        /// </summary>
        /// <param name="forceUI">True if the error reporting form should be forcible shown</param>
        public void CheckErrors(bool forceUI)
        {
            if (ShowErrorCount() == 0 && !forceUI)
                return;
            if (forceUI || SubmitErrors == null)
                mnuReportErrors_Click(this, EventArgs.Empty);
            else if (SubmitErrors == true)
                ForceSendErrors(null);
        }

        /// <summary>
        /// Show the number of stored errors in the status bar
        /// </summary>
        private int ShowErrorCount()
        {
            int count = Log.GetErrorCount();
            Program.MainForm.SetErrorCount(count == 0 ? "" : count + " errors",
                count + " errors have occurred. Use Report errors in the File menu to send them.");
            return count;
        }

        /// <summary>
        /// Force an error report to be sent
        /// </summary>
        /// <param name="words">The user's email and comments, or null</param>
        public void ForceSendErrors(string[] words)
        {
            object state = periodicChecking;
            if (state != null)
                ((IWorkItemResult)state).GetResult();

            periodicChecking = SendErrors(words);
        }

        /// <summary>
        /// Queue the sending of the stored errors, the logs and the dumps; null when the user
        /// has not agreed to send them
        /// </summary>
        private object SendErrors(object state)
        {
            if (SubmitErrors != true)
                return null;
            return ModuleManager.Current.Pool.QueueWorkItem(SendReport, state);
        }

        private object SendReport(object state)
        {
            string[] words = (string[])state ?? new string[2];
            int count = Log.GetErrorCount();
            if (count == 0)
                return null;
            try
            {
                List<ErrorItem> errors = new List<ErrorItem>();
                foreach (Log.ErrorItem item in Log.ErrorItem.GetItems(count))
                {
                    ErrorItem error = new ErrorItem();
                    error.Time = item.Time;
                    error.User = item.User;
                    error.ExceptionType = item.ExceptionType;
                    error.ExceptionMessage = item.ExceptionMessage;
                    error.StackTrace = item.StackTrace;
                    error.InnerExceptions = item.InnerExceptions;
                    error.Message = item.Message;
                    error.Build = item.Build;
                    error.ClrVersion = item.ClrVersion;
                    error.OperatingSystem = item.OperatingSystem;
                    errors.Add(error);
                }
                List<string> logs = new List<string>();
                AddLog(logs, Log.BasePath + "_");
                AddLog(logs, Path.Combine(Utility.DataFolder, "CalneRix_"));
                logs.AddRange(DumpManager.AvailableDumps());
                using (ErrorReport report = new ErrorReport())
                {
                    foreach (string file in logs)
                        report.AddFile(file);
                    ErrorReporter proxy = GetServiceProxy();
                    string reportId = proxy.BeginAddErrorLog(errors.ToArray(), GetUserID(), words[0], words[1]);
                    if (!proxy.FinishSendErrorLogs(reportId, report.Zip()))
                        throw new ApplicationException("The web service did not take the error report");
                }
                Log.ErrorItem.DeleteItems(count);
            }
            catch (Exception e)
            {
                Log.WriteLine("The error report could not be sent: {0}", e.Message);
                if (!ModuleManager.Current.IsShutdown)
                    Program.MainForm.BeginInvoke(new MethodInvoker(delegate {
                        MessageBoxEx.Show("The error report could not be sent: " + e.Message, "Report errors");
                    }));
            }
            if (!ModuleManager.Current.IsShutdown)
                Program.MainForm.BeginInvoke(new MethodInvoker(delegate { ShowErrorCount(); }));
            return null;
        }

        private static void AddLog(List<string> logs, string baseName)
        {
            // Collects the file itself and any rotated copies whose names start with the same base
            // name in the same folder.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(baseName), Path.GetFileName(baseName) + "*"))
                logs.Add(file);
        }

        private static string GetUserID()
        {
            try
            {
                // If the registry read throws, an empty ID is returned instead.
                return Program.ProgramRegistry.GetValue("Gatherers", "OzTivo", "").ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static ErrorReporter GetServiceProxy()
        {
            return new ErrorReporter();
        }
    }
}
