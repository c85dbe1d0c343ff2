// Stand-in for the BDA network providers (DVB-T, DVB-S, DVB-C, ATSC): they hand a tune request's frequency and bandwidth to the tuner they feed.
using System;
using System.Runtime.InteropServices;
using DirectShowLib.StandIn;

namespace DirectShowLib.BDA
{
	[Guid("216C62DF-6D7F-4e9a-8571-05F14EDB766A")]
	public class DVBTNetworkProvider : StandInNetworkProvider
	{
		public DVBTNetworkProvider() : base("DVBT Network Provider") { }
	}

	[Guid("FA4B375A-45B4-4d45-8440-263957B11623")]
	public class DVBSNetworkProvider : StandInNetworkProvider
	{
		public DVBSNetworkProvider() : base("DVBS Network Provider") { }
	}

	[Guid("DC0C0FE7-0485-4266-B93F-68FBF80ED834")]
	public class DVBCNetworkProvider : StandInNetworkProvider
	{
		public DVBCNetworkProvider() : base("DVBC Network Provider") { }
	}

	[Guid("0DAD2FDD-5FD7-11D3-8F50-00C04F7971E2")]
	public class ATSCNetworkProvider : StandInNetworkProvider
	{
		public ATSCNetworkProvider() : base("ATSC Network Provider") { }
	}
}
