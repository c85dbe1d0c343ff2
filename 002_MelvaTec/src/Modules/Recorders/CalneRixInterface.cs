using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using NorveRa;
using MelvaTec.Controls;
using MelvaTec.Data;
using MelvaTec.Utilities;
using CalneRix;
using CalneRix.CardObjects;
using Recording=MelvaTec.Data.Recording;

namespace MelvaTec.Modules.Recorders
{
    /// <summary>
    /// The using alias makes Recording mean MelvaTec.Data.Recording in this file. Other recorder
    /// types, such as PlannedRecording, must be named explicitly.
    /// </summary>
    [Description("Uses the MelvaTec recording service to record shows.")]
    [Name("MelvaTec Recorder")]
    public class CalneRixInterface : IRecorder
    {
        /// <summary>
        /// The recording module whose RecordingRemoved and RecordingChanged events the handlers
        /// below respond to.
        /// </summary>
        private RecordingModule recordingModule;
        private string name;
        private bool updating;

        public CalneRixInterface()
        {
        }

        /// <summary>
        /// Static, so a viewer can be built from a filename, tuning info and PMT PID without a
        /// recorder instance.
        /// </summary>
        public static ViewerProxy GetViewer(string filename, TuningInfo tuningInfo, short pmtPid)
        {
            return null;
        }

        #region IPlugin Members

        public bool HasConfiguration
        {
            get { return true; }
        }

        public Control GetConfiguration()
        {
            return null;
        }

        #endregion

        #region IRecorder Members

        /// <summary>
        /// Overload that answers with a bool for a channel. The Show overload returns a
        /// CanRecordResult instead.
        /// </summary>
        public bool CanRecord(Channel channel)
        {
            return true;
        }

        public CanRecordResult CanRecord(Show show)
        {
            return default(CanRecordResult);
        }

        public string Name
        {
            get { return name; }
            // Settable, so an instance's display name can differ from the type's Name attribute.
            set { name = value; }
        }

        public void Initialise()
        {
        }

        /// <summary>
        /// Nullable, so callers must handle the case where no status value is returned.
        /// </summary>
        public RecordingStatus? GetStatus(Recording recording)
        {
            return null;
        }

        public void ResyncRecordings()
        {
        }

        public bool DisplayMaybeRecordUI()
        {
            return true;
        }

        public bool DisplayMaybeRecordNowUI()
        {
            return true;
        }

        /// <summary>
        /// Three-valued: callers must treat null separately from false.
        /// </summary>
        public bool? IsRunning(Recording recording)
        {
            return null;
        }

        public void UserStop(Recording recording)
        {
        }

        #endregion

        #region Events

        private void recordingModule_RecordingRemoved(object sender, Recording recording)
        {
        }

        /// <summary>
        /// Takes the manager explicitly along with the planned recording to cancel.
        /// </summary>
        private void CancelRecording(Manager manager, PlannedRecording melvatecRecording)
        {
        }

        private void recordingModule_RecordingChanged(object sender, Recording recording)
        {
        }
        
        #endregion

        #region Methods

        private void SynchroniseShow(Recording recording, List<PlannedRecording> plannedRecordings)
        {
        }

        private void CreateRecording(Recording recording)
        {
        }

        /// <summary>
        /// One overload takes only the planned recording, the other pairs it with the application's
        /// Recording it is matched to.
        /// </summary>
        private void UpdateRecording(PlannedRecording melvatecRecording)
        {
        }

        private void UpdateRecording(Recording recording, PlannedRecording melvatecRecording)
        {
        }

        private string GetExtension()
        {
            return null;
        }

        /// <summary>
        /// Try pattern: check the return value before reading result. The overload below takes a
        /// list of planned recordings to search.
        /// </summary>
        private bool TryGetRecording(Recording recording, out PlannedRecording result)
        {
            result = null;
            return false;
        }

        private bool TryGetRecording(Recording recording, List<PlannedRecording> plannedRecordings, out PlannedRecording result)
        {
            result = null;
            return false;
        }

        public CanRecordResult CanRecordNow(Channel channel)
        {
            return default(CanRecordResult);
        }

        /// <summary>
        /// Takes a Service, a length and a name directly, not a Show, so a recording can start
        /// without guide data.
        /// </summary>
        public void RecordNow(Service service, TimeSpan length, string name)
        {
        }

        public void RefreshRecordings()
        {
        }

        #endregion
	}
}
