using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using MelvaTec;
using NorveRa;

namespace CalneRix
{
	/// <summary>
	/// A recording to make: which service, into which file, from when until when. Stored in the
	/// PlannedRecordings table, its extension properties in PlannedRecordingsProperties. Copies
	/// travel by value between the front end, the service and the card helpers, so two plans are
	/// equal when their Ids are, and the status goes through the database.
	/// </summary>
	[Serializable]
	public class PlannedRecording
	{
		private Guid id;
		private string target;
		private TuningInfo tuningInfo;
		private short pmtPid;
		private DateTime startTime;
		private DateTime stopTime;
		private RecordingFileType fileType;
		private ShutdownType shutdown;
		private bool isCancelled;
		private RecordingStatus status;
		private NameValueCollection extensionProperties = new NameValueCollection();
		private bool isDirty = true;
		// Kept in memory only: they count the attempts of this run of the service.
		private int startAttempts;
		private DateTime? lastStartAttempt;
		private List<TVCard> attemptedCards;

		public PlannedRecording()
		{
			this.id = Guid.NewGuid();
		}

		/// <summary>
		/// Every stored plan, with its extension properties.
		/// </summary>
		public static List<PlannedRecording> LoadAll()
		{
			List<PlannedRecording> plans = new List<PlannedRecording>();
			Dictionary<Guid, PlannedRecording> byId = new Dictionary<Guid, PlannedRecording>();
			DB db = new DB();
			using (LockedDbConnection conn = db.CreateConnection())
			{
				using (DbDataReader reader = db.ExecuteReader(conn, "SELECT PlannedRecordingID, Target, Frequency, Bandwidth, PmtPID, Start, Stop, FileType, ShutdownType, IsCancelled, Status FROM PlannedRecordings"))
				{
					while (reader.Read())
					{
						PlannedRecording plan = new PlannedRecording();
						plan.id = reader.GetGuid(0);
						plan.target = reader.GetString(1);
						plan.tuningInfo = new TuningInfo(Convert.ToInt32(reader.GetValue(2)), Convert.ToInt32(reader.GetValue(3)));
						plan.pmtPid = Convert.ToInt16(reader.GetValue(4));
						plan.startTime = reader.GetDateTime(5);
						plan.stopTime = reader.GetDateTime(6);
						plan.fileType = (RecordingFileType)Convert.ToByte(reader.GetValue(7));
						plan.shutdown = (ShutdownType)Convert.ToByte(reader.GetValue(8));
						plan.isCancelled = Convert.ToBoolean(reader.GetValue(9));
						if (!reader.IsDBNull(10))
							plan.status = (RecordingStatus)Convert.ToByte(reader.GetValue(10));
						plan.isDirty = false;
						plans.Add(plan);
						byId[plan.id] = plan;
					}
				}
				using (DbDataReader reader = db.ExecuteReader(conn, "SELECT PlannedRecordingID, [Key], [Value] FROM PlannedRecordingsProperties"))
				{
					while (reader.Read())
					{
						PlannedRecording plan;
						if (byId.TryGetValue(reader.GetGuid(0), out plan))
							plan.extensionProperties[reader.GetString(1)] = reader.IsDBNull(2) ? null : reader.GetString(2);
					}
				}
			}
			return plans;
		}

		public Guid Id
		{
			get { return id; }
		}

		/// <summary>
		/// The file to record to, without its extension.
		/// </summary>
		public string Target
		{
			get { return target; }
			set { target = value; isDirty = true; }
		}

		public TuningInfo TuningInfo
		{
			get { return tuningInfo; }
			set { tuningInfo = value; isDirty = true; }
		}

		/// <summary>
		/// The PMT PID of the service to record.
		/// </summary>
		public short PmtPid
		{
			get { return pmtPid; }
			set { pmtPid = value; isDirty = true; }
		}

		public DateTime StartTime
		{
			get { return startTime; }
			set { startTime = value; isDirty = true; }
		}

		public DateTime StopTime
		{
			get { return stopTime; }
			set { stopTime = value; isDirty = true; }
		}

		public RecordingFileType FileType
		{
			get { return fileType; }
			set { fileType = value; isDirty = true; }
		}

		public ShutdownType Shutdown
		{
			get { return shutdown; }
			set { shutdown = value; isDirty = true; }
		}

		public bool IsCancelled
		{
			get { return isCancelled; }
			set { isCancelled = value; isDirty = true; }
		}

		/// <summary>
		/// The status as this copy last wrote or read it; RefreshStatus reads what another process
		/// has written since.
		/// </summary>
		public RecordingStatus Status
		{
			get { return status; }
		}

		/// <summary>
		/// Free-form values such as "Channel"; a missing key reads as null.
		/// </summary>
		public NameValueCollection ExtensionProperties
		{
			get { return extensionProperties; }
		}

		/// <summary>
		/// True when this copy has changes that Save has not stored.
		/// </summary>
		public bool IsDirty
		{
			get { return isDirty; }
		}

		public int StartAttempts
		{
			get { return startAttempts; }
			set { startAttempts = value; }
		}

		public DateTime? LastStartAttempt
		{
			get { return lastStartAttempt; }
			set { lastStartAttempt = value; }
		}

		public List<TVCard> AttemptedCards
		{
			get { return attemptedCards; }
			set { attemptedCards = value; }
		}

		/// <summary>
		/// Stores the status at once, where every copy of the plan can read it. A plan that ended
		/// normally or was stopped by the user is stored as Success, so that it is not started again.
		/// </summary>
		public void SetStatus(RecordingStatus status)
		{
			this.status = (status == RecordingStatus.Normal || status == RecordingStatus.Stopped) ? RecordingStatus.Success : status;
			new DB().ExecuteNonQuery("UPDATE PlannedRecordings SET Status = ? WHERE PlannedRecordingID = ?", this.status, id);
		}

		/// <summary>
		/// Reads the status that this or another process stored last.
		/// </summary>
		public void RefreshStatus()
		{
			object value = new DB().ExecuteScalar("SELECT Status FROM PlannedRecordings WHERE PlannedRecordingID = ?", id);
			if (value != null)
				status = (RecordingStatus)Convert.ToByte(value);
		}

		/// <summary>
		/// Inserts or updates the plan and replaces its properties. The status of a stored plan is
		/// left as SetStatus wrote it, since this copy may not have seen the latest.
		/// </summary>
		public void Save()
		{
			DB db = new DB();
			int rows = db.ExecuteNonQuery("UPDATE PlannedRecordings SET Target = ?, Frequency = ?, Bandwidth = ?, PmtPID = ?, Start = ?, Stop = ?, FileType = ?, ShutdownType = ?, IsCancelled = ? WHERE PlannedRecordingID = ?",
				target, tuningInfo.Frequency, tuningInfo.Bandwidth, pmtPid, startTime, stopTime, fileType, shutdown, isCancelled, id);
			if (rows == 0)
			{
				db.ExecuteNonQuery("INSERT INTO PlannedRecordings (Target, Frequency, Bandwidth, PmtPID, Start, Stop, FileType, ShutdownType, IsCancelled, Status, PlannedRecordingID) SELECT ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?",
					target, tuningInfo.Frequency, tuningInfo.Bandwidth, pmtPid, startTime, stopTime, fileType, shutdown, isCancelled, status, id);
			}
			db.ExecuteNonQuery("DELETE FROM PlannedRecordingsProperties WHERE PlannedRecordingID = ?", id);
			foreach (string key in extensionProperties.AllKeys)
				db.ExecuteNonQuery("INSERT INTO PlannedRecordingsProperties (PlannedRecordingID, [Key], [Value]) SELECT ?, ?, ?", id, key, extensionProperties[key]);
			isDirty = false;
		}

		public void Delete()
		{
			DB db = new DB();
			db.ExecuteNonQuery("DELETE FROM PlannedRecordingsProperties WHERE PlannedRecordingID = ?", id);
			db.ExecuteNonQuery("DELETE FROM PlannedRecordings WHERE PlannedRecordingID = ?", id);
		}

		/// <summary>
		/// True when the other copy differs in anything that is stored (the status aside).
		/// </summary>
		public bool HasChanged(PlannedRecording other)
		{
			if (other.target != target || !object.Equals(other.tuningInfo, tuningInfo) || other.pmtPid != pmtPid ||
				other.startTime != startTime || other.stopTime != stopTime || other.fileType != fileType ||
				other.shutdown != shutdown || other.isCancelled != isCancelled ||
				other.extensionProperties.Count != extensionProperties.Count)
				return true;
			foreach (string key in extensionProperties.AllKeys)
			{
				if (other.extensionProperties[key] != extensionProperties[key])
					return true;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			PlannedRecording other = obj as PlannedRecording;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
	}
}
