// Stand-in for a DirectShow pin (IPin of the DirectShow base classes): one connection, direction and media type checks.
using System;

namespace DirectShowLib.StandIn
{
	/// <summary>A pin of a stand-in filter. A declared media type of null accepts any type.</summary>
	internal class StandInPin : IPin
	{
		private static readonly object connectLock = new object();
		internal readonly StandInFilter Filter;
		internal readonly PinDirection Direction;
		internal string Name;
		internal AMMediaType MediaType;
		private volatile StandInPin peer;

		internal StandInPin(StandInFilter filter, PinDirection direction, string name, AMMediaType mediaType)
		{
			Filter = filter;
			Direction = direction;
			Name = name;
			MediaType = mediaType;
		}

		internal StandInPin Peer
		{
			get { return peer; }
		}

		internal bool Accepts(AMMediaType type)
		{
			if (MediaType == null || type == null) return true;
			if (MediaType.majorType != Guid.Empty && type.majorType != Guid.Empty && MediaType.majorType != type.majorType) return false;
			return MediaType.subType == Guid.Empty || type.subType == Guid.Empty || MediaType.subType == type.subType;
		}

		public int Connect(IPin pReceivePin, AMMediaType pmt)
		{
			StandInPin receiver = pReceivePin as StandInPin;
			if (pReceivePin == null) return DsError.E_POINTER;
			if (receiver == null) return DsError.VFW_E_CANNOT_CONNECT;
			if (Direction != PinDirection.Output || receiver.Direction != PinDirection.Input) return DsError.VFW_E_INVALID_DIRECTION;
			if (receiver.Filter == Filter) return DsError.VFW_E_CANNOT_CONNECT;
			AMMediaType type = pmt ?? MediaType ?? receiver.MediaType;
			lock (connectLock)
			{
				if (peer != null || receiver.peer != null) return DsError.VFW_E_ALREADY_CONNECTED;
				if (!Accepts(type) || !receiver.Accepts(type)) return DsError.VFW_E_TYPE_NOT_ACCEPTED;
				receiver.peer = this;
				peer = receiver;
			}
			Filter.OnPinConnected(this);
			receiver.Filter.OnPinConnected(receiver);
			return DsError.S_OK;
		}

		/// <summary>Breaks the connection on both sides.</summary>
		public int Disconnect()
		{
			// A real DirectShow pin clears only its own side, so callers must disconnect each pin,
			// and it returns VFW_E_NOT_STOPPED while the filter runs; here one call frees both
			// pins in any state.
			lock (connectLock)
			{
				StandInPin other = peer;
				if (other == null) return DsError.S_FALSE;
				peer = null;
				if (other.peer == this) other.peer = null;
			}
			return DsError.S_OK;
		}

		public int ConnectedTo(out IPin ppPin)
		{
			ppPin = peer;
			return ppPin == null ? DsError.VFW_E_NOT_CONNECTED : DsError.S_OK;
		}

		public int QueryPinInfo(out PinInfo pInfo)
		{
			pInfo = new PinInfo();
			pInfo.filter = Filter;
			pInfo.dir = Direction;
			pInfo.name = Name;
			return DsError.S_OK;
		}
	}
}
