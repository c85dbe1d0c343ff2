// Stand-in for the maker's native NormelorSink filter: counts the bytes it receives (IDataInfo), publishes the stream under its filter name and, given a file name (IFileSinkFilter), writes the stream to that file (INormelorDump pre-allocation).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DirectShowLib;
using DirectShowLib.StandIn;
using NorveRa.TVLibrary;

namespace NormelorFilters
{
	/// <summary>
	/// A renderer for a transport stream. While running it counts every byte for ResetDataProcessed, hands the data
	/// to the NormelorSource filters that loaded its filter name and, when a file name was set, writes it to the
	/// file (created on run, closed on stop; pre-allocated space beyond the data is cut off on close).
	/// </summary>
	[Guid("0C7A2E94-3B5D-4F18-A6E2-91D4C8B7F015")]
	public class NormelorSink : StandInFilter, IDataInfo, INormelorDump, IFileSinkFilter
	{
		private readonly object fileLock = new object();
		private long bytesProcessed;
		private string fileName;
		private FileStream file;
		private long written;
		private string publishedName;
		private long preAllocateSize;
		private long preAllocateGrowth;

		public NormelorSink()
			: base("NormelorSink", 1, 0)
		{
		}

		protected override void OnRun()
		{
			FilterInfo info;
			QueryFilterInfo(out info);
			publishedName = info.achName;
			lock (fileLock)
			{
				if (fileName != null && file == null)
				{
					file = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
					written = 0;
					if (preAllocateSize > 0) file.SetLength(preAllocateSize);
				}
			}
		}

		protected override void OnStop()
		{
			lock (fileLock)
			{
				if (file != null)
				{
					file.SetLength(written);
					file.Dispose();
					file = null;
				}
			}
		}

		protected override void Receive(IPin inputPin, byte[] data, int length)
		{
			Interlocked.Add(ref bytesProcessed, length);
			lock (fileLock)
			{
				if (file != null)
				{
					if (preAllocateGrowth > 0 && written + length > file.Length) file.SetLength(file.Length + Math.Max(preAllocateGrowth, length));
					file.Write(data, 0, length);
					written += length;
				}
			}
			if (publishedName != null) PublishedStreams.Publish(publishedName, data, length);
		}

		#region IDataInfo
		public int ResetDataProcessed(ref long bytes)
		{
			bytes = Interlocked.Exchange(ref bytesProcessed, 0);
			return DsError.S_OK;
		}
		#endregion

		#region INormelorDump
		public int get_PreAllocateSize(ref long size)
		{
			size = preAllocateSize;
			return DsError.S_OK;
		}

		public int set_PreAllocateSize(long size)
		{
			preAllocateSize = size;
			return DsError.S_OK;
		}

		public int get_PreAllocateGrowth(ref long size)
		{
			size = preAllocateGrowth;
			return DsError.S_OK;
		}

		public int set_PreAllocateGrowth(long size)
		{
			preAllocateGrowth = size;
			return DsError.S_OK;
		}
		#endregion

		#region IFileSinkFilter
		public int SetFileName(string pszFileName, AMMediaType pmt)
		{
			if (pszFileName == null) return DsError.E_POINTER;
			if (IsRunning) return DsError.VFW_E_WRONG_STATE;
			fileName = pszFileName;
			return DsError.S_OK;
		}
		#endregion
	}
}
