// Stand-in for DirectShow's MPEG-2 Demultiplexer: output pins made on request, each passing the transport packets of the PIDs mapped to it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DirectShowLib.BDA;
using DirectShowLib.StandIn;

namespace DirectShowLib
{
	[Guid("AFB6C280-2C41-11D3-8A60-0000F81E0E4A")]
	public class MPEG2Demultiplexer : StandInFilter, IMpeg2Demultiplexer
	{
		private const int PacketSize = 188;
		private DemuxOutputPin[][] routes = new DemuxOutputPin[0x2000][];

		public MPEG2Demultiplexer()
			: base("MPEG-2 Demultiplexer", 1, 0)
		{
			Pins[0].Name = "MPEG-2 Stream";
		}

		public int CreateOutputPin(AMMediaType pMediaType, string pszPinName, out IPin ppIPin)
		{
			ppIPin = null;
			if (pMediaType == null || pszPinName == null) return DsError.E_POINTER;
			IPin existing;
			if (FindPin(pszPinName, out existing) == DsError.S_OK) return DsError.VFW_E_DUPLICATE_NAME;
			ppIPin = AddPin(PinDirection.Output, pszPinName, pMediaType);
			return DsError.S_OK;
		}

		public int DeleteOutputPin(string pszPinName)
		{
			DemuxOutputPin pin = FindOutput(pszPinName);
			if (pin == null) return DsError.VFW_E_NOT_FOUND;
			pin.ClearMap();
			RemovePin(pin);
			return DsError.S_OK;
		}

		internal override StandInPin CreatePin(PinDirection direction, string pinName, AMMediaType mediaType)
		{
			// Here the input takes only transport streams; the real demultiplexer also accepts
			// MPEG-2 program streams.
			if (direction == PinDirection.Input) return base.CreatePin(direction, pinName, new AMMediaType { majorType = MediaType.Stream, subType = MediaSubType.Mpeg2Transport });
			return new DemuxOutputPin(this, pinName, mediaType);
		}

		private DemuxOutputPin FindOutput(string name)
		{
			IPin pin;
			FindPin(name, out pin);
			return pin as DemuxOutputPin;
		}

		/// <summary>Rebuilds the PID routing table from every output pin's map (copy on write: the streaming thread reads it unlocked).</summary>
		internal void Remap()
		{
			lock (this)
			{
				List<DemuxOutputPin>[] table = new List<DemuxOutputPin>[0x2000];
				foreach (StandInPin pin in Pins)
				{
					DemuxOutputPin output = pin as DemuxOutputPin;
					if (output == null) continue;
					foreach (int pid in output.MappedPids)
					{
						if (table[pid] == null) table[pid] = new List<DemuxOutputPin>();
						table[pid].Add(output);
					}
				}
				DemuxOutputPin[][] built = new DemuxOutputPin[0x2000][];
				for (int i = 0; i < built.Length; i++) built[i] = table[i] == null ? null : table[i].ToArray();
				routes = built;
			}
		}

		protected override void Receive(IPin inputPin, byte[] data, int length)
		{
			DemuxOutputPin[][] table = routes;
			for (int offset = 0; offset + PacketSize <= length; offset += PacketSize)
			{
				if (data[offset] != 0x47) continue;
				int pid = ((data[offset + 1] & 0x1F) << 8) | data[offset + 2];
				DemuxOutputPin[] targets = table[pid];
				if (targets == null) continue;
				foreach (DemuxOutputPin target in targets)
				{
					MediaSampleContent content;
					if (!target.TryGetContent(pid, out content) || target.Peer == null) continue;
					byte[] sample = Extract(data, offset, content);
					if (sample != null) DeliverOn(target, sample, sample.Length);
				}
			}
		}

		/// <summary>The whole packet for TransportPacket; the payload (after any adaptation field) otherwise.</summary>
		private static byte[] Extract(byte[] data, int offset, MediaSampleContent content)
		{
			int start = 4;
			// Every content type other than TransportPacket, including elementary streams and PSI,
			// gets each packet's payload as its own sample; the real demultiplexer reassembles PES
			// packets or PSI sections across packets and strips PES headers.
			if (content != MediaSampleContent.TransportPacket)
			{
				int adaptation = (data[offset + 3] >> 4) & 0x3;
				if ((adaptation & 0x1) == 0) return null;
				if ((adaptation & 0x2) != 0) start += 1 + data[offset + 4];
				if (start >= PacketSize) return null;
			}
			else
			{
				start = 0;
			}
			byte[] sample = new byte[PacketSize - start];
			Buffer.BlockCopy(data, offset + start, sample, 0, sample.Length);
			return sample;
		}
	}

	/// <summary>An output pin of the demultiplexer, with its PID map.</summary>
	internal class DemuxOutputPin : StandInPin, IMPEG2PIDMap
	{
		private readonly Dictionary<int, MediaSampleContent> map = new Dictionary<int, MediaSampleContent>();

		internal DemuxOutputPin(MPEG2Demultiplexer demux, string name, AMMediaType mediaType)
			: base(demux, PinDirection.Output, name, mediaType)
		{
		}

		internal int[] MappedPids
		{
			get
			{
				lock (map) return new List<int>(map.Keys).ToArray();
			}
		}

		internal bool TryGetContent(int pid, out MediaSampleContent content)
		{
			lock (map) return map.TryGetValue(pid, out content);
		}

		internal void ClearMap()
		{
			lock (map) map.Clear();
			((MPEG2Demultiplexer)Filter).Remap();
		}

		public int MapPID(int culPID, int[] pulPID, MediaSampleContent MediaSampleContent)
		{
			if (pulPID == null) return DsError.E_POINTER;
			if (culPID < 0 || culPID > pulPID.Length) return DsError.E_INVALIDARG;
			for (int i = 0; i < culPID; i++)
			{
				if (pulPID[i] < 0 || pulPID[i] > 0x1FFF) return DsError.E_INVALIDARG;
			}
			lock (map)
			{
				for (int i = 0; i < culPID; i++) map[pulPID[i]] = MediaSampleContent;
			}
			((MPEG2Demultiplexer)Filter).Remap();
			return DsError.S_OK;
		}

		public int UnmapPID(int culPID, int[] pulPID)
		{
			if (pulPID == null) return DsError.E_POINTER;
			if (culPID < 0 || culPID > pulPID.Length) return DsError.E_INVALIDARG;
			lock (map)
			{
				for (int i = 0; i < culPID; i++) map.Remove(pulPID[i]);
			}
			((MPEG2Demultiplexer)Filter).Remap();
			return DsError.S_OK;
		}
	}
}
