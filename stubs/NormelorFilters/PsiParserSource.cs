// Stand-in for the maker's native PSI parser source filter (INormelorPsiParserSource): hands every transport packet it receives to each registered INormelorPsiParser.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DirectShowLib;
using DirectShowLib.StandIn;
using NorveRa.TVLibrary;

namespace NormelorFilters
{
	/// <summary>
	/// Takes the whole transport stream on its input pin and calls ReceivePacket of every registered parser once per
	/// 188-byte packet, on the streaming thread. There is no way to unregister, so parsers are held weakly: one that
	/// nobody else holds any more stops receiving.
	/// </summary>
	[Guid("6E0A0B2D-3C4F-4B7A-9F1E-2D5C8A7B4E61")]
	public class PsiParserSource : StandInFilter, INormelorPsiParserSource
	{
		private const int PacketSize = 188;
		private readonly byte[] packet = new byte[PacketSize];
		private WeakReference[] parsers = new WeakReference[0];

		public PsiParserSource()
			: base("PSI Parser", 1, 0)
		{
		}

		public void RegisterParser(INormelorPsiParser parser)
		{
			lock (this)
			{
				List<WeakReference> grown = Alive();
				grown.Add(new WeakReference(parser));
				parsers = grown.ToArray();
			}
		}

		private List<WeakReference> Alive()
		{
			List<WeakReference> alive = new List<WeakReference>();
			foreach (WeakReference parser in parsers)
			{
				if (parser.IsAlive) alive.Add(parser);
			}
			return alive;
		}

		protected override void Receive(IPin inputPin, byte[] data, int length)
		{
			WeakReference[] current = parsers;
			bool dead = false;
			for (int offset = 0; offset + PacketSize <= length; offset += PacketSize)
			{
				Buffer.BlockCopy(data, offset, packet, 0, PacketSize);
				foreach (WeakReference reference in current)
				{
					INormelorPsiParser parser = (INormelorPsiParser)reference.Target;
					if (parser != null) parser.ReceivePacket(packet, PacketSize);
					else dead = true;
				}
			}
			if (dead)
			{
				lock (this) parsers = Alive().ToArray();
			}
		}
	}
}
