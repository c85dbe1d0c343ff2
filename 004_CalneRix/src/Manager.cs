/*
 * Runs the recording scheduler as one server object reached over remoting. Creating it takes a
 * named app mutex, upgrades and purges the database, loads the planned recordings and arms a
 * waitable timer for the earliest plan that can still start. Each timer tick starts every due plan
 * through the card manager and then re-arms the timer; AddRecording, UpdateRecording and
 * RemoveRecording also call RefreshTimer so the target stays current. The planned list and the
 * running-proxy list are shared by the tick, remote callers and the start/stop events, and those
 * events set the power manager's suspend block. Static helpers start, stop and probe the Windows
 * service and wait for the server to appear.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Diagnostics;
using MelvaTec;
using NorveRa;
using CalneRix.CardObjects;
using System.Threading;
using System.ServiceProcess;
using System.Runtime.Remoting.Channels.Ipc;

namespace CalneRix
{
    public class Manager : MelvaTec.EndlessMarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Also passed as the remoting name when the server is marshalled and when clients look it
        /// up.
        /// </summary>
        private const string MutexName = "CalneRix";
        private const string ServiceName = "CalneRix";

        private MelvaTec.AppMutex mutex;
        internal PowerManager powerManager;
        /// <summary>
        /// Volatile, so a value written by StopAllRecordings on one thread is seen by reads on
        /// other threads, such as the timer tick.
        /// </summary>
        private volatile bool stopping;
        /// <summary>
        /// Holds every plan loaded at startup or added later, not just pending ones; cancelled,
        /// successful and expired plans stay here until they are removed.
        /// </summary>
        private readonly List<PlannedRecording> recordings;
        /// <summary>
        /// Proxies are added in StartRecording. In this class they leave the list only after a
        /// failed start or through the Clear in StopAllRecordings.
        /// </summary>
        private readonly List<ActiveRecordingProxy> runningRecordings = new List<ActiveRecordingProxy>();
        private WaitableTimer timer = new WaitableTimer();
        private IChannel channel;
        private CardManager cardManager;
        
        /// <summary>
        /// Order matters: the schema is upgraded before the purge, and ended plans are purged
        /// before LoadAll so they are not loaded. The Tick handler is attached before RefreshTimer
        /// arms the timer. Any exception goes up to CreateServer, which then releases the mutex.
        /// </summary>
        private Manager(MelvaTec.AppMutex mutex)
        {
            this.mutex = mutex;
            DB.UpdateDatabase();
            CleanupDatabase();
            this.cardManager = new CardManager(this);
            this.powerManager = new PowerManager();
            recordings = PlannedRecording.LoadAll();
            timer.Tick += this.timer_Tick;
            RefreshTimer();
        }

        /// <summary>
        /// Returns null without building anything when GetMutex gives null. The object is
        /// marshalled only after the constructor has succeeded.
        /// </summary>
        internal static Manager CreateServer()
        {
            Log.WriteLine("Creating remoting server");
            // Create the server
            MelvaTec.AppMutex mutex = MelvaTec.AppMutex.GetMutex(MutexName);
            if (mutex == null)
            {
                return null;
            }

            Manager mgr;
            try
            {
                mgr = new Manager(mutex);
            }
            catch (Exception)
            {
                // A failed start leaves the mutex free for the next one.
                mutex.Dispose();
                throw;
            }
            // Keeps the channel so Dispose can stop listening on it.
            mgr.Channel = MelvaTec.AppMutex.MarshalServerObject(mgr, Manager.MutexName, "Manager");
            return mgr;
        }

        public static Manager GetManager()
        {
            return MelvaTec.AppMutex.GetClientObject<Manager>(Manager.MutexName, "Manager");
        }

        public static bool IsManagerAvailable
        {
            get
            {
                return MelvaTec.AppMutex.IsRunning(Manager.MutexName);
            }
        }

        /// <summary>
        /// Any status other than Stopped counts as running, including pending and paused states. An
        /// InvalidOperationException, such as for a service that cannot be found, reads as not
        /// running.
        /// </summary>
        public static bool IsServiceRunning
        {
            get
            {
                try
                {
                    using (ServiceController controller = new ServiceController(ServiceName))
                    {
                        return (controller.Status != ServiceControllerStatus.Stopped);
                    }
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reading ServiceHandle opens the service. If that throws an InvalidOperationException the
        /// result is false; other exceptions propagate.
        /// </summary>
        public static bool IsServiceAccessible
        {
            get
            {
                try
                {
                    using (ServiceController controller = new ServiceController(ServiceName))
                    {
                        controller.ServiceHandle.Close();
                    }

                    return true;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Any failure of Start, including the service already running, falls back to "net start"
        /// with the runas verb, which asks for elevation. Neither path waits for the service, so
        /// callers can follow with WaitForManager.
        /// </summary>
        public static void StartService()
        {
            try
            {
                using (ServiceController controller = new ServiceController(ServiceName))
                {
                    controller.Start();
                }
            }
            catch (Exception)
            {
                // We probably have to elevate our rights
                // Start the service hard style
                ProcessStartInfo info = new ProcessStartInfo("net", "start " + ServiceName);
                info.Verb = "runas";
                Process.Start(info);
            }
        }

        /// <summary>
        /// Polls every 2 seconds, so it can overrun the deadline by up to one sleep. With timeout
        /// 5000 the checks fall near 0, 2, 4 and 6 seconds. A timeout of zero or less checks once
        /// without sleeping.
        /// </summary>
        public static bool WaitForManager(int timeout)
        {
            DateTime stop = System.DateTime.Now.AddMilliseconds(timeout);
            while (!Manager.IsManagerAvailable && DateTime.Now < stop)
            {
                Thread.Sleep(2000);
            }
            return Manager.IsManagerAvailable;
        }

        public static void StopService()
        {
            try
            {
                using (ServiceController controller = new ServiceController(ServiceName))
                {
                    controller.Stop();
                }
            }
            catch (Exception)
            {
                // We probably have to elevate our rights
                // Stop the service hard style
                ProcessStartInfo info = new ProcessStartInfo("net", "stop " + ServiceName);
                info.Verb = "runas";
                Process.Start(info);
            }
        }

        /// <summary>
        /// Plans are deleted before properties, so the orphan query also removes the properties of
        /// plans deleted in the first statement. Errors are logged and rethrown, so each caller
        /// chooses how to handle them.
        /// </summary>
        private static void CleanupDatabase()
        {
            try
            {
                DB db = new DB();
                db.ExecuteNonQuery("DELETE FROM PlannedRecordings WHERE Stop < ?", DateTime.Now);
                db.ExecuteNonQuery("DELETE FROM PlannedRecordingsProperties WHERE PlannedRecordingID NOT IN (SELECT PlannedRecordingID FROM PlannedRecordings)");              
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;   
            }

        }


        public bool IsStopping
        {
            get { return stopping; }
        }
        /// <summary>
        /// Returns the live list, not a copy. CanRecord locks on it, but the other members here do
        /// not.
        /// </summary>
        public List<PlannedRecording> Recordings
        {
            get { return recordings; }
        }

        public List<ActiveRecordingProxy> RunningRecordings
        {
            get { return runningRecordings; }
        }

        public bool HasRunningRecordings
        {
            get { return runningRecordings.Count > 0; }
        }

        public IChannel Channel 
        {
            get { return channel; }
            set { channel = value; }
        }

        public CardManager CardManager 
        {
            get { return cardManager; }
            set { cardManager = value; }
        }

        /// <summary>
        /// Re-arms only when the timer is idle or the new plan starts before the current target.
        /// Example: with the target at 20:00, a plan starting at 19:00 re-arms the timer, but one
        /// starting at 21:00 leaves it alone because 20:00 still comes first.
        /// </summary>
        public void AddRecording(PlannedRecording recording)
        {
            if (stopping)
                throw new InvalidOperationException("Manager is being stopped");

            Log.WriteLine("Adding recording - {0}", recording.Target);
                                
            recordings.Add(recording);
            recording.Save();
            if (!timer.IsWaiting || recording.StartTime < timer.TargetTime)
            {
                RefreshTimer();
            }
        }

        /// <summary>
        /// A viewer whose Start fails is disposed, so the caller gets either a started viewer or
        /// null.
        /// </summary>
        public ViewerProxy GetViewer(string filename, TuningInfo tuningInfo, short pmtPid)
        {
            ViewerProxy viewer = this.CardManager.GetViewer(filename, tuningInfo, pmtPid);
            if (viewer != null)
            {
                if (!viewer.Start())
                {
                    viewer.Dispose();
                    viewer = null;
                }            
            }
            return viewer;
        }

        public EpgScannerProxy GetEpgScanner(TVCard card, TuningInfo tuningInfo)
        {
            return this.CardManager.GetEpgScanner(card, tuningInfo);
        }

        public EpgScannerProxy GetEpgScanner(TuningInfo tuningInfo)
        {
            return this.CardManager.GetEpgScanner(tuningInfo);
        }

        
        /// <summary>
        /// Among plans that are not running, not successful, not cancelled, have start attempts
        /// left and end in the future, this picks the earliest effective start time. RefreshStatus
        /// runs on every plan first, running ones included. When no plan qualifies, the timer keeps
        /// its previous setting.
        /// </summary>
        public void RefreshTimer()
        {
            PlannedRecording nextRecording = null;
            foreach (PlannedRecording recording in new List<PlannedRecording>(recordings))
            {
                recording.RefreshStatus();
                if (!IsRunning(recording))
                {
                    if (
                        recording.Status != RecordingStatus.Success && 
                        recording.StartAttempts < ActiveRecording.MaxStartAttempts &&
                        !recording.IsCancelled &&
                        recording.StopTime > DateTime.Now
                        )
                    {
                        if (nextRecording == null || GetRecordingStartTime(recording) < GetRecordingStartTime(nextRecording))
                        {
                            nextRecording = recording;
                        }
                    }
                }
            }
            // After Dispose, timer is null and nothing is armed.
            if (nextRecording != null && this.timer != null)
            {
                timer.WaitFor(GetRecordingStartTime(nextRecording));
            }
        }

        /// <summary>
        /// After a start has failed for lack of a card, the retry is 30 seconds after that attempt.
        /// Example: start at 20:00, failed attempt at 20:00:05, next try at 20:00:35. A plan whose
        /// start is still in the future keeps its own start time.
        /// </summary>
        private DateTime GetRecordingStartTime(PlannedRecording recording)
        {
            if (recording.StartTime <= DateTime.Now &&
                recording.LastStartAttempt != null)
            {
                return recording.LastStartAttempt.Value.AddSeconds(30);
            }
            return recording.StartTime;
        }

        /// <summary>
        /// Uses the same eligibility rule as RefreshTimer, plus the effective start time having
        /// been reached. It walks a snapshot of the plans and re-arms the timer afterwards for the
        /// next plan that is not yet due.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            List<PlannedRecording> copy = new List<PlannedRecording>(recordings);

            foreach (PlannedRecording recording in copy)
            {
                if (!IsRunning(recording) && 
                    !recording.IsCancelled && 
                    recording.Status != RecordingStatus.Success &&
                    GetRecordingStartTime(recording) <= DateTime.Now &&
                    recording.StopTime > DateTime.Now &&
                    recording.StartAttempts < ActiveRecording.MaxStartAttempts
                    )
                {
                    StartRecording(recording);
                }
            }
            RefreshTimer();
        }

        /// <summary>
        /// Matches by Id, not by reference, so a separate instance of the same plan is found.
        /// </summary>
        private ActiveRecordingProxy FindRecording(PlannedRecording testRecording)
        {
            return runningRecordings.Find(delegate(ActiveRecordingProxy r) { return r.PlannedRecording.Id == testRecording.Id; });
        }
        public bool IsRunning(PlannedRecording testRecording)
        {
            return FindRecording(testRecording) != null;
        }

        public bool IsRunning(PlannedRecording testRecording, out ActiveRecordingProxy actualActiveRecording)
        {
            actualActiveRecording = FindRecording(testRecording);
            return actualActiveRecording != null;
        }

        /// <summary>
        /// StartAttempts is only read here. A null from the card manager stamps LastStartAttempt so
        /// the plan retries 30 seconds later, and a proxy being returned clears that stamp.
        /// </summary>
        private void StartRecording(PlannedRecording recording)
        {
            Log.WriteLine("Starting recording: {0}", recording.Target);
            if (!stopping)
            {
                ActiveRecordingProxy activeRecording;

                if (recording.StartAttempts < ActiveRecording.MaxStartAttempts)
                {
                    activeRecording = this.cardManager.GetRecording(this, recording);

                    if (activeRecording != null)
                    {
                        recording.LastStartAttempt = null;
                        // The proxy is in the running list while Start runs and is taken out again
                        // if Start returns false.
                        runningRecordings.Add(activeRecording);
                        
                        if (!activeRecording.Start())
                        {
                            runningRecordings.Remove(activeRecording);
                            activeRecording.Dispose();
                            Log.WriteLine("Unable to start recording - {0}", recording.Target);
                        }
                        else
                        {
                            try
                            {
                                // A handler error must not stop the database purge below, so it is
                                // logged here.
                                this.OnRecordingStarted(activeRecording);
                            }
                            catch (Exception ex)
                            {
                                Log.WriteLine("Error in OnRecordingStarted event - {0}", ex);
                            }
                            // CleanupDatabase logs and rethrows a database error; the recording has
                            // started, so the tick goes on to the other plans and re-arms the timer.
                            try
                            {
                                CleanupDatabase();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        recording.LastStartAttempt = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Writes only plans still marked dirty, which are changes not yet persisted when shutting
        /// down.
        /// </summary>
        private void Save()
        {
            foreach (PlannedRecording recording in recordings)
            {
                if (recording.IsDirty)
                {
                    recording.Save();
                    Log.WriteLine("Recording was dirty when shutting down.");
                }
            }
        }

        public event GenericHandler<ActiveRecordingProxy> RecordingStarted;
        /// <summary>
        /// Each handler is invoked separately and its exceptions are swallowed, so a failing or
        /// disconnected subscriber does not keep the others from running. Suspend is then blocked
        /// while any proxy is in the running list.
        /// </summary>
        protected void OnRecordingStarted(ActiveRecordingProxy activeRecording)
        {
            if (RecordingStarted != null)
            {
                Delegate[] delegates = RecordingStarted.GetInvocationList();

                foreach (Delegate d in delegates)
                {
                    try
                    {
                        d.DynamicInvoke(this, activeRecording);
                    }
                    catch
                    {
                    }
                }
            }
            if (this.powerManager != null)
            {
                this.powerManager.PreventSuspend = this.HasRunningRecordings;
            }
        }

        public event GenericHandler<ActiveRecordingProxy> RecordingStopped;
        /// <summary>
        /// Raised from outside this class. The suspend flag is recomputed from the running list's
        /// count at the moment of the call.
        /// </summary>
        internal void OnRecordingStopped(ActiveRecordingProxy activeRecording)
        {
            if (RecordingStopped != null)
            {
                Delegate[] delegates = RecordingStopped.GetInvocationList();

                foreach (Delegate d in delegates)
                {
                    try
                    {
                        d.DynamicInvoke(this, activeRecording);
                    }
                    catch
                    {
                    }
                }
            }

            if (this.powerManager != null)
            {
                this.powerManager.PreventSuspend = this.HasRunningRecordings;
            }
        }

        ~Manager()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
        }
        private void Dispose(bool disposing)
        {
            // Runs from the finalizer too, with disposing false. Dirty plans are saved and ended
            // ones purged before the resources are released; a database error is logged and the
            // resources are released all the same.
            try
            {
                this.Save();
                CleanupDatabase();
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
            }
						
            Log.WriteLine("Disposing Manager including mutex");
            if (mutex != null)
            {
                mutex.Dispose();
                mutex = null;
            }
            if (this.powerManager != null)
            {
                this.powerManager.Dispose();
                this.powerManager = null;
            }
            // Only an IpcChannel is told to stop listening; other channel types are left as they
            // are.
            IpcChannel ipcChannel = this.channel as IpcChannel;
            if (ipcChannel != null)
            {
                ipcChannel.StopListening(null);
            }
            if (this.timer != null)
            {
                this.timer.Dispose();
                // Nulling each resource makes a second Dispose skip it, though Save and the purge
                // run again.
                this.timer = null;
            }
            if (this.cardManager != null)
            {
                this.cardManager.Dispose();
                this.cardManager = null;
            }
            // Finalization is suppressed only on an explicit Dispose.
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        public bool CanRecord(Service service, DateTime start, DateTime stop)
        {
            if (service == null || service.Network == null)
            {
                return false;
            }
            return CanRecord(service.Network.TuningInfo, start, stop);
        }

        /// <summary>
        /// Overlap is inclusive at both ends and ignores cancelled plans and plans with no attempts
        /// left. Overlapping plans on the requested tuning don't add to the count. The other
        /// tunings are counted as distinct keys, using TuningInfo equality, and recording is
        /// possible while that count is below the number of enabled cards. Example: with 2 cards
        /// and overlaps on A, A and B, a request for C sees 2 keys, so the answer is false; a
        /// request for A sees 1 key, so it is true.
        /// </summary>
        public bool CanRecord(TuningInfo tuningInfo, DateTime start, DateTime stop)
        {
            lock (this.Recordings)
            {
                bool canRecord;
                bool found = false;
                Dictionary<TuningInfo, int> others = new Dictionary<TuningInfo, int>();

                foreach (PlannedRecording r in this.recordings.FindAll(delegate(PlannedRecording plan) { return plan.StartTime <= stop && plan.StopTime >= start && !plan.IsCancelled && plan.StartAttempts < ActiveRecording.MaxStartAttempts; }))
                {
                    TuningInfo ti = r.TuningInfo;
                    if (tuningInfo.Equals(ti) == true)
                    {
                        found = true;
                        continue;
                    }
                    int value;
                    if (others.TryGetValue(ti, out value) == true)
                    {
                        others[ti] = value + 1;
                    }
                    else
                    {
                        others.Add(ti, 1);
                    }
                }
                if (found == true)
                {
                    canRecord = (others.Keys.Count < this.cardManager.EnabledCardCount);
                }
                else
                {
                    canRecord = (others.Keys.Count < this.cardManager.EnabledCardCount);
                }
                return canRecord;
            }
        }

        /// <summary>
        /// Does nothing when no plan has the same Id or HasChanged reports no change. Otherwise it
        /// swaps in the new instance, saves it, re-arms the timer, and passes the new stop time to
        /// a running proxy. A RemotingException from that proxy is swallowed, so the saved update
        /// still stands.
        /// </summary>
        public void UpdateRecording(PlannedRecording recording)
        {
            PlannedRecording found = this.Recordings.Find(delegate(PlannedRecording plan) { return plan.Id == recording.Id; });

            if (found != null && found.HasChanged(recording))
            {
                Log.WriteLine("Updating recording: {0}", recording.Target);

                this.Recordings.Remove(recording);
                this.Recordings.Add(recording);
                recording.Save();
                RefreshTimer();
                if (IsRunning(found))
                {
                    try
                    {
                        ActiveRecordingProxy actualRecording = FindRecording(recording);
                        actualRecording.Recording.UpdateStopTime(recording.StopTime);
                    }
                    catch (System.Runtime.Remoting.RemotingException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same swap and re-arm, but does not save, log or push anything to a running
        /// proxy.
        /// </summary>
        public void UpdateRecordingEvenIfRunning(PlannedRecording recording)
        {
            PlannedRecording found = this.Recordings.Find(delegate(PlannedRecording plan) { return plan.Id == recording.Id; });

            if (found != null && found.HasChanged(recording))
            {
                this.Recordings.Remove(recording);
                this.Recordings.Add(recording);
                RefreshTimer();
            }
        }

        /// <summary>
        /// The plan is deleted from the database even when it is not in the list; that case is only
        /// logged.
        /// </summary>
        public void RemoveRecording(PlannedRecording recording)
        {
            Log.WriteLine("Removing recording: {0}", recording.Target);
            if (!this.Recordings.Contains(recording))
            {
                Log.WriteLine("Can't find recording");
            }
            this.Recordings.Remove(recording);
            recording.Delete();
            RefreshTimer();
        }

        /// <summary>
        /// Setting stopping first makes AddRecording throw and StartRecording do nothing from then
        /// on. Each Stop error is logged so the remaining recordings still get stopped, and the
        /// list is cleared in every case.
        /// </summary>
        public void StopAllRecordings()
        {
            this.stopping = true;

            foreach (ActiveRecordingProxy activeRecording in new List<ActiveRecordingProxy>(this.runningRecordings))
            {
                try
                {
                    activeRecording.Stop();
                }
                catch (Exception ex)
                {
                    Log.WriteError(ex);
                }
            }
            this.runningRecordings.Clear();
        }

        /// <summary>
        /// True only while no recording proxy is in the running list.
        /// </summary>
        public bool IsReadyToUpgrade()
        {
            return (this.runningRecordings.Count == 0);
        }
    }
}
