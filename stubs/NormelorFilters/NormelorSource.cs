// Stand-in for the maker's native NormelorSource filter: a source that reads, by name, the transport stream a NormelorSink publishes.
using System;
using System.Runtime.InteropServices;
using DirectShowLib;
using DirectShowLib.StandIn;

namespace NormelorFilters
{
	/// <summary>
	/// IFileSourceFilter.Load names the published stream. While running, every packet the NormelorSink of that name
	/// receives comes out of this filter's output pin.
	/// </summary>
	[Guid("5F3B9D61-0E2A-4C7D-B8F4-6A1E3C9D2B70")]
	public class NormelorSource : StandInFilter, IFileSourceFilter
	{
		private string streamName;

		public NormelorSource()
			: base("NormelorSource", 0, 1)
		{
		}

		public int Load(string pszFileName, AMMediaType pmt)
		{
			if (pszFileName == null) return DsError.E_POINTER;
			if (IsRunning) return DsError.VFW_E_WRONG_STATE;
			streamName = pszFileName;
			return DsError.S_OK;
		}

		protected override void OnRun()
		{
			if (streamName != null) PublishedStreams.Subscribe(streamName, this);
		}

		protected override void OnStop()
		{
			if (streamName != null) PublishedStreams.Unsubscribe(streamName, this);
		}

		internal void Push(byte[] data, int length)
		{
			if (IsRunning) Deliver(data, length);
		}
	}
}
