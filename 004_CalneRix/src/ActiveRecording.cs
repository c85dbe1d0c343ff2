/*
 * Runs one recording of a tuned channel on its own worker thread, which the constructor starts.
 * Start, Stop, UserStop and Cancel only put commands on a queue. The worker takes them in order
 * and runs InternalStart or InternalStop, so graph setup and teardown never overlap. Once the
 * graph runs, each data-monitor tick checks the stop time, and a NoData event from the reservation
 * ends the recording early. The stop path logs, deletes an empty output file, releases waiters and
 * raises RecordingFinished; after a Normal end it also records statistics and may suspend or exit
 * Windows.
 */
using System;
using System.Collections.Generic;
using DirectShowLib;
using MelvaTec;
using NorveRa;
using Exception = System.Exception;
using Monitor = System.Threading.Monitor;
using Thread = System.Threading.Thread;
using Timer = System.Threading.Timer;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace CalneRix
{
	[Serializable]
	public class ActiveRecording : CardObject, IDisposable
	{
		/// <summary>
		/// None means the queue was empty, and the worker then blocks on controlEvent.
		/// </summary>
		private enum ControlCommand
		{
			None = 0,
			Stop,
			Start
		}

		/// <summary>
		/// Win32 token and privilege values, used only by DoExitWin.
		/// </summary>
		private const int SE_PRIVILEGE_ENABLED = 0x00000002;
		private const int TOKEN_QUERY = 0x00000008;
		private const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
		private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

		[DllImport("kernel32.dll", ExactSpelling = true)]
		private static extern IntPtr GetCurrentProcess();

		[DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

		/// <summary>
		/// Pack = 1 gives the layout of a TOKEN_PRIVILEGES holding exactly one LUID and attribute
		/// pair, which is why DoExitWin sets Count to 1.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal struct TokPriv1Luid
		{
			public Int32 Count;
			public Int64 Luid;
			public Int32 Attr;
		}
		[DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool AdjustTokenPrivileges(IntPtr htok,
		   bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool ExitWindowsEx(ExitWindowsFlag flg, int rea);

		[Flags]
		private enum ExitWindowsFlag : int
		{
			Logoff = 0x01,
			Shutdown = 0x01,
			Reboot = 0x02,
			Force = 0x04,
			PowerOff = 0x08,
			ForceIfHung = 0x10,
		}

		public const int MaxStartAttempts = 3;
		private DataInfoMonitor dataInfoMonitor;
		private readonly PlannedRecording plannedRecording;

		private RecordingInfo info;

		/// <summary>
		/// The queue is locked on itself because commands come from caller and event threads while
		/// the worker drains it; controlEvent wakes the worker after each enqueue.
		/// </summary>
		private readonly Queue<ControlCommand> controlCommandQueue = new Queue<ControlCommand>();
		private readonly AutoResetEvent controlEvent = new AutoResetEvent(false);
		/// <summary>
		/// A new event is made for each Start call; the worker sets it only after it has stored
		/// startResult, so Start reads the finished value.
		/// </summary>
		private AutoResetEvent startFeedback;
		private bool startResult;
		private string actualTarget;
		private ManualResetEvent finished;
		/// <summary>
		/// Stays null until the first SetStatus; InternalStop uses it to decide whether statistics
		/// and power actions run.
		/// </summary>
		private RecordingStatus? status;
		private Thread thread;
		internal ActiveRecording(CardReservation reservation, PlannedRecording plannedRecording) : base(reservation, plannedRecording.TuningInfo, true)
		{
			this.plannedRecording = plannedRecording;

			thread = new Thread(ThreadMain);
			thread.Start();
		}
		public PlannedRecording PlannedRecording
		{
			get { return plannedRecording; }
		}
		public RecordingInfo Info
		{
			get { return info; }
		}
		/// <summary>
		/// The count is kept on plannedRecording, so it goes with the planned recording and not
		/// with this object.
		/// </summary>
		public override int StartAttempts
		{
			get { return plannedRecording.StartAttempts; }
			protected set { plannedRecording.StartAttempts = value; }
		}
		private FileSinkAttachment sinkAttachment;

		/// <summary>
		/// Blocks the caller until the worker thread has run InternalStart.
		/// </summary>
		public bool Start()
		{
			startFeedback = new AutoResetEvent(false);
			QueueCommand(ControlCommand.Start);
			startFeedback.WaitOne();

			return startResult;
		}
		/// <summary>
		/// Runs on the worker thread; the result of ObtainReservation, tried up to MaxStartAttempts
		/// times, goes back to Start through startResult.
		/// </summary>
		private bool InternalStart()
		{
			try
			{
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.RealTime;
			}
			catch (System.ComponentModel.Win32Exception)
			{
				// Under Mono only a privileged user may raise it; the recording runs at normal priority.
			}
			Log.WriteLine("Trying to record {0}", GetActualTarget());
			Log.WriteLine("Channel: {0} ({1})", plannedRecording.ExtensionProperties["Channel"], TuningInfo);

			return ObtainReservation(MaxStartAttempts);
		}
		/// <summary>
		/// On success this creates finished and info, hooks NoData and the tick monitor, and sets
		/// status New; on any failure it clears sinkAttachment, returns false and leaves finished
		/// null.
		/// </summary>
		protected override bool PrepareAndRunGraph(NorveRa.TVLibrary.NormelorSourceGraph graph)
		{
			string fileName = GetActualTarget();

			if (plannedRecording.FileType == RecordingFileType.StreamBuffer)
			{
				graph.IncludeTee = false;
			}

			// The PMT scan gives the service that picks the sink attachment for the planned file
			// type.
			Service service = ScanningManager.ScanPmt(null, plannedRecording.TuningInfo, plannedRecording.PmtPid);
			sinkAttachment = RecordingFileTypeUtilities.GetAttachment(plannedRecording.FileType, service);
			sinkAttachment.FileName = fileName;

			graph.Attach(sinkAttachment);

			if (graph.RunGraph())
			{
				SignalStatistics statistics = graph.GetSignalStatistics();
				if (statistics != null)
				{
					Log.WriteLine("Signal - Strength: {0}, Quality: {1}", statistics.Strength, statistics.Quality);
				}

				if (sinkAttachment.TunePmt(plannedRecording.PmtPid))
				{
					finished = new ManualResetEvent(false);
					info = new RecordingInfo(fileName, plannedRecording, Reservation.Card);
					Reservation.NoData += OnNoData;
					dataInfoMonitor = DataInfoMonitor.AddMonitor(null, null, OnTick);
					SetStatus(RecordingStatus.New);
					return true;
				}
			}

			sinkAttachment = null;
			return false;
		}
		/// <summary>
		/// A recording keeps its card.
		/// </summary>
		public override bool RequestRelease()
		{
			return false;
		}
		/// <summary>
		/// Setting Stopped before queueing the stop keeps InternalStop off the Normal path, so a
		/// user stop records no statistics and triggers no power action.
		/// </summary>
		public void UserStop()
		{
			SetStatus(RecordingStatus.Stopped);
			dataInfoMonitor.Stop();
			QueueCommand(ControlCommand.Stop);
		}
		public override void Stop()
		{
			QueueCommand(ControlCommand.Stop);
		}
		private void InternalStop()
		{
			Log.WriteLine("Recording complete - ({1}) - {0}", DateTime.Now, status);
			if (dataInfoMonitor != null)
			{
				dataInfoMonitor.Stop();
				// Bytes per second over the recorded span, e.g. 3,600,000 bytes over 60 seconds
				// logs 60000.
				if (dataInfoMonitor.TotalData != 0)
					Log.WriteLine("Total data {0}bytes/sec", dataInfoMonitor.TotalData / (Info.StopTime - Info.StartTime).TotalSeconds);
			}

			base.Stop();

			try
			{
				// Deletes a zero-length output file, so a recording that wrote nothing leaves no
				// file behind.
				string actual = GetActualTarget();
				if (File.Exists(actual) && new FileInfo(actual).Length == 0)
				{
					File.Delete(GetActualTarget());
				}
			}
			catch (FileNotFoundException)
			{
			}

			// Null when the graph never started; otherwise setting it releases WaitForCompletion
			// callers such as OnNoData.
			if (finished != null)
			{
				finished.Set();
			}
			OnRecordingFinished();

			// Shutdown the machine if required
			if (status.HasValue && status.Value == RecordingStatus.Normal)
			{
				// Update statistics
				try
				{
					StatisticsManager.Increment("RecordingCount");
					StatisticsManager.Add("RecordingTime", Info.StopTime - Info.StartTime);
				}
				catch (Exception e)
				{
					Log.WriteError(e, "Saving statistics from recording");
				}
				switch (plannedRecording.Shutdown)
				{
					case ShutdownType.StandBy:
						Log.WriteLine("Attempting to standby");
						Application.SetSuspendState(PowerState.Suspend, false, false);
						break;

					case ShutdownType.Hibernate:
						Log.WriteLine("Attempting to hibernate");
						Application.SetSuspendState(PowerState.Hibernate, false, false);
						break;

					case ShutdownType.Shutdown:
						Log.WriteLine("Attempting to shutdown");
						DoExitWin(ExitWindowsFlag.Logoff);
						break;
				}
			}
		}

		/// <summary>
		/// Saves the cancelled flag and pushes the change to CardManager while the recording still
		/// runs, then queues the stop.
		/// </summary>
		public void Cancel()
		{
			if (plannedRecording != null)
			{
				plannedRecording.IsCancelled = true;
				plannedRecording.Save();
				CardManager.Manager.UpdateRecordingEvenIfRunning(plannedRecording);
			}
			Stop();
		}

		/// <summary>
		/// Computed once and cached. A second search after the file exists would find it and pick a
		/// new suffix. If Target plus extension exists, it tries Target_0, Target_1 and so on with
		/// the extension, then makes the result absolute.
		/// </summary>
		private string GetActualTarget()
		{
			if (actualTarget == null)
			{
				string ext = RecordingFileTypeUtilities.GetExtension(plannedRecording.FileType);
				actualTarget = plannedRecording.Target + ext;

				int ii = 0;
				while (File.Exists(actualTarget))
				{
					actualTarget = string.Format("{0}_{1}{2}", plannedRecording.Target, ii++, ext);
				}

				actualTarget = Path.GetFullPath(actualTarget);
			}
			return actualTarget;
		}

		/// <summary>
		/// Writes straight to info's stopTime field; info exists only after a successful graph
		/// start.
		/// </summary>
		public void UpdateStopTime(DateTime time)
		{
			Log.WriteLine("Updating recording stop time to {0}", time);
			info.stopTime = time;
		}

		public void WaitForCompletion()
		{
			finished.WaitOne();
		}

		/// <summary>
		/// After the stop time passes, the monitor is stopped, so the Stop command is queued once.
		/// </summary>
		private void OnTick(object sender, EventArgs args)
		{
			if (DateTime.Now >= info.StopTime)
			{
				SetStatus(RecordingStatus.Normal);
				dataInfoMonitor.Stop();
				Stop();
			}
		}
		/// <summary>
		/// Runs on the event's thread. It queues the stop and then blocks until InternalStop sets
		/// finished, so RecordingDataFlowStopped is raised after teardown and after
		/// RecordingFinished.
		/// </summary>
		private void OnNoData(object sender, EventArgs args)
		{
			Log.WriteLine("No data in recording: {0}", plannedRecording.Target);
			SetStatus(RecordingStatus.NoData);

			Stop();
			WaitForCompletion();

			OnRecordingDataFlowStopped();
		}

		/// <summary>
		/// The local copy decides the stop path in InternalStop; the planned recording keeps the
		/// persisted status.
		/// </summary>
		private void SetStatus(RecordingStatus status)
		{
			Log.WriteLine("Updating status to {0} ({1})", status, Info.Name);
			this.status = status;
			plannedRecording.SetStatus(status);
		}

		/// <summary>
		/// The worker checks the queue again before each wait, so several commands queued after one
		/// Set are still all processed.
		/// </summary>
		private void QueueCommand(ControlCommand command)
		{
			lock (controlCommandQueue)
				controlCommandQueue.Enqueue(command);
			controlEvent.Set();
		}

		/// <summary>
		/// Handles one command per pass. Stop runs InternalStop and ends the thread, so commands
		/// queued after it are never taken.
		/// </summary>
		private void ThreadMain()
		{
			while(true)
			{
				ControlCommand nextCommand = ControlCommand.None;
				lock(controlCommandQueue)
				{
					if (controlCommandQueue.Count > 0)
						nextCommand = controlCommandQueue.Dequeue();
				}

				switch(nextCommand)
				{
					case ControlCommand.None:
						controlEvent.WaitOne();
						break;

					case ControlCommand.Stop:
						InternalStop();
						thread = null;
						return;

					case ControlCommand.Start:
						startResult = InternalStart();
						startFeedback.Set();
						break;
				}
			}
		}

		/// <summary>
		/// Opens the process token, looks up and enables the shutdown privilege, then asks Windows
		/// to exit with the given flag.
		/// </summary>
		private static void DoExitWin(ExitWindowsFlag flag)
		{
			IntPtr hproc = GetCurrentProcess();
			IntPtr htok = IntPtr.Zero;
			OpenProcessToken(hproc,
				TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok);

			TokPriv1Luid tp;
			tp.Count = 1;
			tp.Luid = 0;
			tp.Attr = SE_PRIVILEGE_ENABLED;
			LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.Luid);
			AdjustTokenPrivileges(htok, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
			ExitWindowsEx(flag, 0);
		}

		public event EventHandler RecordingFinished;
		/// <summary>
		/// Each handler is called on its own, so a RemotingException from one handler still lets
		/// the rest run; any other exception ends the loop and is logged.
		/// </summary>
		protected void OnRecordingFinished()
		{
			try
			{
				if (RecordingFinished != null)
				{
					foreach (EventHandler handler in RecordingFinished.GetInvocationList())
					{
						try
						{
							handler(this, EventArgs.Empty);
						}
						catch (System.Runtime.Remoting.RemotingException e)
						{
							GC.KeepAlive(e); // Suppress compiler warning
						}
					}
				}
			}
			catch (Exception e)
			{
				Log.WriteLine("Error in RecordingFinished event - {0}", e);
			}
		}

		public event EventHandler RecordingDataFlowStopped;
		/// <summary>
		/// Same per-handler pattern as OnRecordingFinished, raised from OnNoData after the
		/// recording has finished.
		/// </summary>
		protected void OnRecordingDataFlowStopped()
		{
			try
			{
				if (RecordingDataFlowStopped != null)
				{
					foreach (EventHandler handler in RecordingDataFlowStopped.GetInvocationList())
					{
						try
						{
							handler(this, EventArgs.Empty);
						}
						catch (System.Runtime.Remoting.RemotingException e)
						{
							GC.KeepAlive(e); // Suppress compiler warning
						}
					}
				}
			}
			catch (Exception e)
			{
				Log.WriteLine("Error in RecordingDataFlowStopped event - {0}", e);
			}
		}
	}
}
