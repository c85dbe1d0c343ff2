// Stand-in for DirectShowLib.BDA's tuning model and BDA interfaces (ITuner, tuning spaces, tune requests, locators, IMPEG2PIDMap, IBDA_SignalStatistics).
using System;

namespace DirectShowLib.BDA
{
	public enum MediaSampleContent
	{
		TransportPacket,
		ElementaryStream,
		Mpeg2PSI,
		TransportPayload
	}

	public enum DVBSystemType
	{
		Cable,
		Terrestrial,
		Satellite,
		ISDBTerrestrial,
		ISDBSatellite
	}

	public interface IMPEG2PIDMap
	{
		int MapPID(int culPID, int[] pulPID, MediaSampleContent MediaSampleContent);
		int UnmapPID(int culPID, int[] pulPID);
	}

	public interface IBDA_SignalStatistics
	{
		int get_SignalStrength(out int plDbStrength);
		int get_SignalQuality(out int plPercentQuality);
		int get_SignalPresent(out bool pfPresent);
		int get_SignalLocked(out bool pfLocked);
	}

	/// <summary>
	/// This stub's ITuner lists only three members; the DirectShowLib interface also has others,
	/// such as get_TuneRequest and Validate.
	/// </summary>
	public interface ITuner
	{
		int get_TuningSpace(out ITuningSpace TuningSpace);
		int put_TuningSpace(ITuningSpace TuningSpace);
		int put_TuneRequest(ITuneRequest TuneRequest);
	}

	public interface ITuningSpace
	{
		int get_UniqueName(out string Name);
		int put_UniqueName(string Name);
		int get_FriendlyName(out string Name);
		int put_FriendlyName(string Name);
		int CreateTuneRequest(out ITuneRequest TuneRequest);
	}

	public interface IDVBTuningSpace : ITuningSpace
	{
		int get_SystemType(out DVBSystemType SysType);
		int put_SystemType(DVBSystemType SysType);
	}

	/// <summary>
	/// This is empty here, whereas the DirectShowLib interface adds get_NetworkID and
	/// put_NetworkID.
	/// </summary>
	public interface IDVBTuningSpace2 : IDVBTuningSpace
	{
	}

	public interface ITuneRequest
	{
		int get_TuningSpace(out ITuningSpace TuningSpace);
		int get_Locator(out ILocator Locator);
		int put_Locator(ILocator Locator);
	}

	public interface IDVBTuneRequest : ITuneRequest
	{
		int get_ONID(out int ONID);
		int put_ONID(int ONID);
		int get_TSID(out int TSID);
		int put_TSID(int TSID);
		int get_SID(out int SID);
		int put_SID(int SID);
	}

	public interface ILocator
	{
		int get_CarrierFrequency(out int Frequency);
		int put_CarrierFrequency(int Frequency);
	}

	public interface IDVBTLocator : ILocator
	{
		int get_Bandwidth(out int BandWidthVal);
		int put_Bandwidth(int BandwidthVal);
	}
}
