using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using NorveRa;
using MelvaTec.Controls;
using MelvaTec.Data;
using MelvaTec.Utilities;
using CalneRix;
using CalneRix.CardObjects;
using Recording=MelvaTec.Data.Recording;
using MessageBox=MelvaTec.Forms.MessageBox;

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
            return Manager.IsManagerAvailable ? Manager.GetManager().GetViewer(filename, tuningInfo, pmtPid) : null;
        }

        /// <summary>
        /// The key of the planned recording's extension property that names the Recording it plans.
        /// </summary>
        private const string RecordingIdProperty = "RecordingID";

        #region IPlugin Members

        public bool HasConfiguration
        {
            get { return true; }
        }

        public Control GetConfiguration()
        {
            return new MelvaTecConfiguration(this);
        }

        #endregion

        #region IRecorder Members

        /// <summary>
        /// Overload that answers with a bool for a channel. The Show overload returns a
        /// CanRecordResult instead.
        /// </summary>
        public bool CanRecord(Channel channel)
        {
            return channel.DefaultService != null;
        }

        public CanRecordResult CanRecord(Show show)
        {
            return CanRecord(show.Channel, show.StartTime - recordingModule.DefaultPreBuffer, show.EndTime + recordingModule.DefaultPostBuffer);
        }

        /// <summary>
        /// No while the service is not running; Maybe when the channel is not mapped yet or the
        /// service may have no card free then.
        /// </summary>
        private static CanRecordResult CanRecord(Channel channel, DateTime start, DateTime stop)
        {
            if (!Manager.IsManagerAvailable)
            {
                return CanRecordResult.No;
            }
            if (channel.DefaultService == null)
            {
                return CanRecordResult.Maybe;
            }
            try
            {
                return Manager.GetManager().CanRecord(channel.DefaultService, start, stop) ? CanRecordResult.Yes : CanRecordResult.Maybe;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                return CanRecordResult.No;
            }
        }

        public string Name
        {
            get { return name ?? NameAttribute.GetName(GetType()); }
            // Settable, so an instance's display name can differ from the type's Name attribute.
            set { name = value; }
        }

        public void Initialise()
        {
            recordingModule = RecordingModule.Current;
            recordingModule.RecordingChanged += recordingModule_RecordingChanged;
            recordingModule.RecordingRemoved += recordingModule_RecordingRemoved;
        }

        /// <summary>
        /// Nullable, so callers must handle the case where no status value is returned.
        /// </summary>
        public RecordingStatus? GetStatus(Recording recording)
        {
            PlannedRecording plan;
            if (!TryGetRecording(recording, out plan))
            {
                return null;
            }
            plan.RefreshStatus();
            return plan.Status;
        }

        /// <summary>
        /// Plans again what the service has lost, and brings its plans in line with the recordings.
        /// </summary>
        public void ResyncRecordings()
        {
            if (Manager.IsManagerAvailable)
            {
                List<PlannedRecording> plannedRecordings = PlannedRecording.LoadAll();
                foreach (Recording recording in recordingModule.Recordings)
                {
                    SynchroniseShow(recording, plannedRecordings);
                }
            }
        }

        public bool DisplayMaybeRecordUI()
        {
            return MessageBox.Show("No tuner card may be free when this show is on. Record it anyway?", "Record", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public bool DisplayMaybeRecordNowUI()
        {
            return MessageBox.Show("No tuner card may be free now. Record anyway?", "Record now", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Three-valued: callers must treat null separately from false.
        /// </summary>
        public bool? IsRunning(Recording recording)
        {
            PlannedRecording plan;
            if (!TryGetRecording(recording, out plan))
            {
                return null;
            }
            return Manager.GetManager().IsRunning(plan);
        }

        public void UserStop(Recording recording)
        {
            PlannedRecording plan;
            ActiveRecordingProxy proxy;
            if (TryGetRecording(recording, out plan) && Manager.GetManager().IsRunning(plan, out proxy))
            {
                proxy.Recording.UserStop();
            }
        }

        #endregion

        #region Events

        private void recordingModule_RecordingRemoved(object sender, Recording recording)
        {
            PlannedRecording plan;
            if (TryGetRecording(recording, out plan))
            {
                CancelRecording(Manager.GetManager(), plan);
            }
        }

        /// <summary>
        /// Takes the manager explicitly along with the planned recording to cancel.
        /// </summary>
        private void CancelRecording(Manager manager, PlannedRecording melvatecRecording)
        {
            ActiveRecordingProxy proxy;
            if (manager.IsRunning(melvatecRecording, out proxy))
            {
                proxy.Recording.Cancel();
            }
            else
            {
                manager.RemoveRecording(melvatecRecording);
            }
        }

        private void recordingModule_RecordingChanged(object sender, Recording recording)
        {
            if (Manager.IsManagerAvailable)
            {
                SynchroniseShow(recording, PlannedRecording.LoadAll());
            }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Updates the recording's plan, or plans a recording that has not ended and has none.
        /// </summary>
        private void SynchroniseShow(Recording recording, List<PlannedRecording> plannedRecordings)
        {
            PlannedRecording plan;
            if (TryGetRecording(recording, plannedRecordings, out plan))
            {
                UpdateRecording(recording, plan);
            }
            else if (recording.EndTime + recording.PostBuffer > DateTime.Now)
            {
                CreateRecording(recording);
            }
        }

        /// <summary>
        /// Plans the recording with the service, into a file named after its shows in the default
        /// folder (with the show's id when that file exists already).
        /// </summary>
        private void CreateRecording(Recording recording)
        {
            if (recording.Target == null)
            {
                string target = RecordingModule.Canonicalize(Path.Combine(recordingModule.DefaultFolder, RecordingModule.GetTarget(recording.Shows, false)));
                if (File.Exists(target + GetExtension()))
                {
                    target = RecordingModule.Canonicalize(Path.Combine(recordingModule.DefaultFolder, RecordingModule.GetTarget(recording.Shows, true)));
                }
                recording.Target = target + GetExtension();
            }
            PlannedRecording plan = new PlannedRecording();
            plan.ExtensionProperties[RecordingIdProperty] = recording.Id.ToString();
            SetPlan(recording, plan);
            Manager.GetManager().AddRecording(plan);
        }

        /// <summary>
        /// One overload takes only the planned recording, the other pairs it with the application's
        /// Recording it is matched to.
        /// </summary>
        private void UpdateRecording(PlannedRecording melvatecRecording)
        {
            Manager.GetManager().UpdateRecording(melvatecRecording);
        }

        private void UpdateRecording(Recording recording, PlannedRecording melvatecRecording)
        {
            SetPlan(recording, melvatecRecording);
            UpdateRecording(melvatecRecording);
        }

        /// <summary>
        /// Gives the plan the recording's file (without its extension), service, times with the
        /// buffers, file type and shutdown.
        /// </summary>
        private static void SetPlan(Recording recording, PlannedRecording plan)
        {
            plan.Target = Path.Combine(Path.GetDirectoryName(recording.Target), Path.GetFileNameWithoutExtension(recording.Target));
            plan.TuningInfo = recording.Service.Network.TuningInfo;
            plan.PmtPid = recording.Service.PmtPid;
            plan.StartTime = recording.StartTime - recording.PreBuffer;
            plan.StopTime = recording.EndTime + recording.PostBuffer;
            plan.FileType = recording.FileType;
            plan.Shutdown = recording.Shutdown;
            plan.ExtensionProperties["Channel"] = recording.Service.Name;
        }

        private string GetExtension()
        {
            return RecordingFileTypeUtilities.GetExtension(recordingModule.FileType);
        }

        /// <summary>
        /// Try pattern: check the return value before reading result. The overload below takes a
        /// list of planned recordings to search.
        /// </summary>
        private bool TryGetRecording(Recording recording, out PlannedRecording result)
        {
            result = null;
            return Manager.IsManagerAvailable && TryGetRecording(recording, PlannedRecording.LoadAll(), out result);
        }

        private bool TryGetRecording(Recording recording, List<PlannedRecording> plannedRecordings, out PlannedRecording result)
        {
            string id = recording.Id.ToString();
            result = plannedRecordings.Find(delegate(PlannedRecording plan) { return plan.ExtensionProperties[RecordingIdProperty] == id; });
            return result != null;
        }

        public CanRecordResult CanRecordNow(Channel channel)
        {
            return CanRecord(channel, DateTime.Now, DateTime.Now);
        }

        /// <summary>
        /// Takes a Service, a length and a name directly, not a Show, so a recording can start
        /// without guide data.
        /// </summary>
        public void RecordNow(Service service, TimeSpan length, string name)
        {
            PlannedRecording plan = new PlannedRecording();
            plan.Target = RecordingModule.Canonicalize(Path.Combine(recordingModule.DefaultFolder, name));
            plan.TuningInfo = service.Network.TuningInfo;
            plan.PmtPid = service.PmtPid;
            plan.StartTime = DateTime.Now;
            plan.StopTime = plan.StartTime + length;
            plan.FileType = recordingModule.FileType;
            plan.ExtensionProperties["Channel"] = service.Name;
            Manager.GetManager().AddRecording(plan);
        }

        /// <summary>
        /// Reads each recording's status from the shared database.
        /// </summary>
        public void RefreshRecordings()
        {
            if (Manager.IsManagerAvailable)
            {
                List<PlannedRecording> plannedRecordings = PlannedRecording.LoadAll();
                foreach (Recording recording in recordingModule.Recordings)
                {
                    PlannedRecording plan;
                    if (TryGetRecording(recording, plannedRecordings, out plan))
                    {
                        recording.Status = plan.Status;
                    }
                }
            }
        }

        #endregion
	}
}
