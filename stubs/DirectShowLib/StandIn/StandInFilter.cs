// Stand-in for a DirectShow filter (the base filter classes of the DirectShow SDK): pins, run state and synchronous push delivery.
using System;
using System.Collections.Generic;

namespace DirectShowLib.StandIn
{
	/// <summary>
	/// Base of every stand-in filter. Data is pushed synchronously along pin connections on the graph's streaming
	/// thread: <see cref="Deliver"/> hands each packet to every filter connected to this filter's output pins, whose
	/// <see cref="Receive"/> is called while it is running.
	/// </summary>
	public abstract class StandInFilter : IBaseFilter
	{
		private readonly object pinLock = new object();
		private StandInPin[] pins = new StandInPin[0];
		private string name;
		private IFilterGraph graph;
		private volatile FilterState state = FilterState.Stopped;

		protected StandInFilter(string name, int inputPins, int outputPins)
		{
			this.name = name;
			for (int i = 0; i < inputPins; i++) AddPin(PinDirection.Input, inputPins == 1 ? "Input" : "Input " + i, null);
			for (int i = 0; i < outputPins; i++) AddPin(PinDirection.Output, outputPins == 1 ? "Output" : "Output " + i, null);
		}

		public bool IsRunning
		{
			get { return state == FilterState.Running; }
		}

		/// <summary>Called for each packet or payload that arrives on an input pin while the filter runs.</summary>
		protected virtual void Receive(IPin inputPin, byte[] data, int length)
		{
		}

		/// <summary>Sends the data to every filter connected to this filter's output pins.</summary>
		protected void Deliver(byte[] data, int length)
		{
			foreach (StandInPin pin in pins)
			{
				if (pin.Direction == PinDirection.Output) DeliverOn(pin, data, length);
			}
		}

		protected virtual void OnRun()
		{
		}

		protected virtual void OnStop()
		{
		}

		#region Stub internals
		internal StandInPin[] Pins
		{
			get { return pins; }
		}

		internal string Name
		{
			get { return name; }
		}

		internal StandInPin AddPin(PinDirection direction, string pinName, AMMediaType mediaType)
		{
			return AddPin(direction, pinName, mediaType, false);
		}

		/// <summary>Adds a pin after the others, or before them when first is set.</summary>
		internal StandInPin AddPin(PinDirection direction, string pinName, AMMediaType mediaType, bool first)
		{
			StandInPin pin = CreatePin(direction, pinName, mediaType);
			lock (pinLock)
			{
				List<StandInPin> grown = new List<StandInPin>(pins);
				grown.Insert(first ? 0 : grown.Count, pin);
				pins = grown.ToArray();
			}
			return pin;
		}

		internal virtual StandInPin CreatePin(PinDirection direction, string pinName, AMMediaType mediaType)
		{
			return new StandInPin(this, direction, pinName, mediaType);
		}

		internal void RemovePin(StandInPin pin)
		{
			pin.Disconnect();
			lock (pinLock)
			{
				List<StandInPin> rest = new List<StandInPin>(pins);
				rest.Remove(pin);
				pins = rest.ToArray();
			}
		}

		internal IPin FindPinByDirection(PinDirection direction, int index)
		{
			foreach (StandInPin pin in pins)
			{
				if (pin.Direction == direction && index-- == 0) return pin;
			}
			return null;
		}

		internal void DeliverOn(StandInPin outputPin, byte[] data, int length)
		{
			StandInPin peer = outputPin.Peer;
			if (peer != null) peer.Filter.ReceiveOn(peer, data, length);
		}

		internal void ReceiveOn(StandInPin inputPin, byte[] data, int length)
		{
			if (IsRunning) Receive(inputPin, data, length);
		}

		/// <summary>Called after one of this filter's pins got connected.</summary>
		internal virtual void OnPinConnected(StandInPin pin)
		{
		}

		/// <summary>Called about every 10 ms on the streaming thread of a running graph; sources produce data here.</summary>
		internal virtual void Pump()
		{
		}
		#endregion

		#region IBaseFilter
		public int Stop()
		{
			if (state == FilterState.Stopped) return DsError.S_OK;
			state = FilterState.Stopped;
			OnStop();
			return DsError.S_OK;
		}

		public int Run(long tStart)
		{
			if (state == FilterState.Running) return DsError.S_OK;
			state = FilterState.Running;
			OnRun();
			return DsError.S_OK;
		}

		public int FindPin(string Id, out IPin ppPin)
		{
			foreach (StandInPin pin in pins)
			{
				if (pin.Name == Id)
				{
					ppPin = pin;
					return DsError.S_OK;
				}
			}
			ppPin = null;
			return DsError.VFW_E_NOT_FOUND;
		}

		public int QueryFilterInfo(out FilterInfo pInfo)
		{
			pInfo = new FilterInfo();
			pInfo.achName = name;
			pInfo.pGraph = graph;
			return DsError.S_OK;
		}

		public int JoinFilterGraph(IFilterGraph pGraph, string pName)
		{
			graph = pGraph;
			if (pName != null) name = pName;
			return DsError.S_OK;
		}
		#endregion
	}
}
