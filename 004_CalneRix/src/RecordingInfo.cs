using System;
using System.IO;
using NorveRa;

namespace CalneRix
{
	/// <summary>
	/// The file, name and times of a recording while it runs. The stop time starts as the plan's and
	/// moves when the plan is changed.
	/// </summary>
	[Serializable]
	public class RecordingInfo
	{
		private readonly string name;
		private readonly DateTime startTime;
		internal DateTime stopTime;

		public RecordingInfo(string fileName, PlannedRecording plan, TVCard card)
		{
			this.name = string.Format("{0} on {1}", Path.GetFileName(fileName), card.Name);
			this.startTime = DateTime.Now;
			this.stopTime = plan.StopTime;
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// When the recording actually started.
		/// </summary>
		public DateTime StartTime
		{
			get { return startTime; }
		}

		public DateTime StopTime
		{
			get { return stopTime; }
		}
	}
}
