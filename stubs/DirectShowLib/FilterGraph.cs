// Stand-in for DirectShow's Filter Graph Manager (the FilterGraph coclass): filters, connections, Render and a streaming thread.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using DirectShowLib.StandIn;

namespace DirectShowLib
{
	[Guid("e436ebb3-524f-11ce-9f53-0020af0ba770")]
	public class FilterGraph : IFilterGraph2, IMediaControl
	{
		private readonly object graphLock = new object();
		private readonly List<IBaseFilter> filters = new List<IBaseFilter>();
		private readonly List<string> names = new List<string>();
		private FilterState state = FilterState.Stopped;
		private volatile Thread streamingThread;

		#region IFilterGraph
		public int AddFilter(IBaseFilter pFilter, string pName)
		{
			if (pFilter == null) return DsError.E_POINTER;
			lock (graphLock)
			{
				if (filters.Contains(pFilter)) return DsError.S_OK;
				string name = pName;
				if (string.IsNullOrEmpty(name))
				{
					FilterInfo info;
					pFilter.QueryFilterInfo(out info);
					name = string.IsNullOrEmpty(info.achName) ? "Filter" : info.achName;
				}
				string unique = name;
				for (int i = 1; names.Contains(unique); i++) unique = string.Format("{0} {1:0000}", name, i);
				filters.Add(pFilter);
				names.Add(unique);
				return pFilter.JoinFilterGraph(this, unique);
			}
		}

		public int RemoveFilter(IBaseFilter pFilter)
		{
			lock (graphLock)
			{
				int index = filters.IndexOf(pFilter);
				if (index < 0) return DsError.VFW_E_NOT_FOUND;
				StandInFilter standIn = pFilter as StandInFilter;
				if (standIn != null)
				{
					foreach (StandInPin pin in standIn.Pins) pin.Disconnect();
				}
				pFilter.Stop();
				filters.RemoveAt(index);
				names.RemoveAt(index);
				return pFilter.JoinFilterGraph(null, null);
			}
		}

		public int FindFilterByName(string pName, out IBaseFilter ppFilter)
		{
			lock (graphLock)
			{
				int index = names.IndexOf(pName);
				ppFilter = index < 0 ? null : filters[index];
				return index < 0 ? DsError.VFW_E_NOT_FOUND : DsError.S_OK;
			}
		}

		public int ConnectDirect(IPin ppinOut, IPin ppinIn, AMMediaType pmt)
		{
			if (ppinOut == null || ppinIn == null) return DsError.E_POINTER;
			if (!InGraph(ppinOut) || !InGraph(ppinIn)) return DsError.VFW_E_NOT_IN_GRAPH;
			return ppinOut.Connect(ppinIn, pmt);
		}

		public int Disconnect(IPin ppin)
		{
			if (ppin == null) return DsError.E_POINTER;
			return ppin.Disconnect();
		}
		#endregion

		#region IGraphBuilder
		/// <summary>No intermediate filters exist to insert, so this connects the two pins directly.</summary>
		public int Connect(IPin ppinOut, IPin ppinIn)
		{
			return ConnectDirect(ppinOut, ppinIn, null);
		}

		/// <summary>
		/// Connects the output pin to a free input pin of a renderer in the graph (a filter without outputs whose input
		/// declares the pin's major type); when there is none, adds the default renderer for video or audio. A pin whose
		/// media type is not known yet cannot be rendered.
		/// </summary>
		public int Render(IPin ppinOut)
		{
			StandInPin pin = ppinOut as StandInPin;
			if (ppinOut == null) return DsError.E_POINTER;
			if (pin == null || pin.Direction != PinDirection.Output) return DsError.VFW_E_INVALID_DIRECTION;
			if (!InGraph(pin)) return DsError.VFW_E_NOT_IN_GRAPH;
			if (pin.Peer != null) return DsError.VFW_E_ALREADY_CONNECTED;
			if (pin.MediaType == null) return DsError.VFW_E_CANNOT_RENDER;
			foreach (IBaseFilter filter in Filters)
			{
				StandInFilter renderer = filter as StandInFilter;
				if (renderer == null || renderer == pin.Filter || renderer.FindPinByDirection(PinDirection.Output, 0) != null) continue;
				foreach (StandInPin input in renderer.Pins)
				{
					if (input.Peer == null && input.MediaType != null && input.MediaType.majorType == pin.MediaType.majorType)
					{
						if (pin.Connect(input, null) == DsError.S_OK) return DsError.S_OK;
					}
				}
			}
			StandInFilter added = null;
			if (pin.MediaType.majorType == MediaType.Video) added = new VideoRenderer();
			if (pin.MediaType.majorType == MediaType.Audio) added = new DSoundRender();
			if (added == null) return DsError.VFW_E_CANNOT_RENDER;
			int hr = AddFilter(added, added.Name);
			if (hr < 0) return hr;
			if (state == FilterState.Running) added.Run(0);
			return pin.Connect(added.FindPinByDirection(PinDirection.Input, 0), null);
		}
		#endregion

		#region IMediaControl
		/// <summary>Starts every filter (downstream first), then the streaming thread that makes the sources produce.</summary>
		public int Run()
		{
			lock (graphLock)
			{
				if (state == FilterState.Running) return DsError.S_OK;
				List<IBaseFilter> all = Filters;
				for (int i = all.Count - 1; i >= 0; i--) all[i].Run(0);
				state = FilterState.Running;
				streamingThread = new Thread(Stream);
				streamingThread.IsBackground = true;
				streamingThread.Name = "Stand-in graph streaming";
				streamingThread.Start();
				return DsError.S_OK;
			}
		}

		public int Stop()
		{
			StopStreaming();
			lock (graphLock)
			{
				foreach (IBaseFilter filter in Filters) filter.Stop();
				state = FilterState.Stopped;
				return DsError.S_OK;
			}
		}
		#endregion

		private List<IBaseFilter> Filters
		{
			get
			{
				lock (graphLock) return new List<IBaseFilter>(filters);
			}
		}

		private bool InGraph(IPin pin)
		{
			PinInfo info;
			if (pin.QueryPinInfo(out info) < 0 || info.filter == null) return false;
			lock (graphLock) return filters.Contains(info.filter);
		}

		private void StopStreaming()
		{
			Thread thread;
			lock (graphLock)
			{
				thread = streamingThread;
				streamingThread = null;
			}
			if (thread != null && thread != Thread.CurrentThread) thread.Join();
		}

		/// <summary>
		/// Sources produce data only when this thread calls their Pump, about every 10 ms; in
		/// DirectShow, each source pushes samples from its own streaming threads.
		/// </summary>
		private void Stream()
		{
			while (streamingThread == Thread.CurrentThread)
			{
				foreach (IBaseFilter filter in Filters)
				{
					StandInFilter standIn = filter as StandInFilter;
					if (standIn == null || !standIn.IsRunning || streamingThread != Thread.CurrentThread) continue;
					try
					{
						standIn.Pump();
					}
					catch (Exception ex)
					{
						Console.Error.WriteLine("Stand-in graph: filter {0} failed while streaming: {1}", standIn.Name, ex);
					}
				}
				Thread.Sleep(10);
			}
		}
	}
}
