// Stand-in for the BDA tuning model coclasses behind DirectShowLib.BDA: the DVB tuning space, its DVB tune request and the DVB-T locator.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib.BDA
{
	/// <summary>
	/// Only the names and the system type are kept here; the Windows tuning space also carries a
	/// network type, a default locator and more.
	/// </summary>
	[Guid("C6B14B32-76AA-4a86-A7AC-5C79AAF58DA7")]
	public class DVBTuningSpace : IDVBTuningSpace2
	{
		private string uniqueName;
		private string friendlyName;
		private DVBSystemType systemType;

		public int get_UniqueName(out string Name) { Name = uniqueName; return DsError.S_OK; }
		public int put_UniqueName(string Name) { uniqueName = Name; return DsError.S_OK; }
		public int get_FriendlyName(out string Name) { Name = friendlyName; return DsError.S_OK; }
		public int put_FriendlyName(string Name) { friendlyName = Name; return DsError.S_OK; }
		public int get_SystemType(out DVBSystemType SysType) { SysType = systemType; return DsError.S_OK; }
		public int put_SystemType(DVBSystemType SysType) { systemType = SysType; return DsError.S_OK; }

		/// <summary>A new DVB tune request on this space, its ids unset (-1) and without a locator.</summary>
		public int CreateTuneRequest(out ITuneRequest TuneRequest)
		{
			TuneRequest = new DVBTuneRequest(this);
			return DsError.S_OK;
		}
	}

	internal class DVBTuneRequest : IDVBTuneRequest
	{
		private readonly ITuningSpace tuningSpace;
		private ILocator locator;
		private int onid = -1;
		private int tsid = -1;
		private int sid = -1;

		internal DVBTuneRequest(ITuningSpace tuningSpace)
		{
			this.tuningSpace = tuningSpace;
		}

		public int get_TuningSpace(out ITuningSpace TuningSpace) { TuningSpace = tuningSpace; return DsError.S_OK; }
		public int get_Locator(out ILocator Locator) { Locator = locator; return DsError.S_OK; }
		public int put_Locator(ILocator Locator) { locator = Locator; return DsError.S_OK; }
		public int get_ONID(out int ONID) { ONID = onid; return DsError.S_OK; }
		public int put_ONID(int ONID) { onid = ONID; return DsError.S_OK; }
		public int get_TSID(out int TSID) { TSID = tsid; return DsError.S_OK; }
		public int put_TSID(int TSID) { tsid = TSID; return DsError.S_OK; }
		public int get_SID(out int SID) { SID = sid; return DsError.S_OK; }
		public int put_SID(int SID) { sid = SID; return DsError.S_OK; }
	}

	/// <summary>A DVB-T locator: carrier frequency in kHz, bandwidth in MHz (-1 = not set).</summary>
	[Guid("9CD64701-BDF3-4d14-8E03-F12983D86664")]
	public class DVBTLocator : IDVBTLocator
	{
		/// <summary>
		/// Only frequency and bandwidth are kept; the Windows DVB-T locator also has guard
		/// interval, modulation, FEC and other settings.
		/// </summary>
		private int frequency = -1;
		private int bandwidth = -1;

		public int get_CarrierFrequency(out int Frequency) { Frequency = frequency; return DsError.S_OK; }
		public int put_CarrierFrequency(int Frequency) { frequency = Frequency; return DsError.S_OK; }
		public int get_Bandwidth(out int BandWidthVal) { BandWidthVal = bandwidth; return DsError.S_OK; }
		public int put_Bandwidth(int BandwidthVal) { bandwidth = BandwidthVal; return DsError.S_OK; }
	}
}
