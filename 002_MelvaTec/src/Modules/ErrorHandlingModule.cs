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
                // When no files have been added, sending throws; otherwise the report is not sent
                // anywhere.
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
            timer.Enabled = true;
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

            object errors = null;

            if (timer != null)
            {
                timer.Enabled = false;

                try
                {
                        // SendErrors always returns null here, so the finally block never waits on
                        // anything.
                        errors = SendErrors(null);
                }
                finally
                {
                    if (errors != null)
                        ((IWorkItemResult)errors).GetResult();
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
                    ForceSendErrors();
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
        }

        /// <summary>
        /// Force an error report to be sent
        /// </summary>
        public void ForceSendErrors()
        {
            object state = periodicChecking;
            if (state != null)
                ((IWorkItemResult)state).GetResult();

            periodicChecking = SendErrors(null);
        }

        private object SendErrors(object state)
        {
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
