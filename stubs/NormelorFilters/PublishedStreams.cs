// Stand-in for the way the maker's native NormelorSink and NormelorSource filters share a transport stream inside one process.
using System;
using System.Collections.Generic;

namespace NormelorFilters
{
	/// <summary>
	/// The readers (NormelorSource filters) of each published stream name. A NormelorSink hands every packet it
	/// receives to the readers of its name, on its own graph's streaming thread.
	/// </summary>
	internal static class PublishedStreams
	{
		private static readonly Dictionary<string, NormelorSource[]> readers = new Dictionary<string, NormelorSource[]>();

		internal static void Subscribe(string name, NormelorSource reader)
		{
			lock (readers)
			{
				NormelorSource[] current;
				readers.TryGetValue(name, out current);
				List<NormelorSource> grown = new List<NormelorSource>(current ?? new NormelorSource[0]);
				grown.Add(reader);
				readers[name] = grown.ToArray();
			}
		}

		internal static void Unsubscribe(string name, NormelorSource reader)
		{
			lock (readers)
			{
				NormelorSource[] current;
				if (!readers.TryGetValue(name, out current)) return;
				List<NormelorSource> rest = new List<NormelorSource>(current);
				rest.Remove(reader);
				if (rest.Count == 0) readers.Remove(name);
				else readers[name] = rest.ToArray();
			}
		}

		internal static void Publish(string name, byte[] data, int length)
		{
			NormelorSource[] current;
			lock (readers)
			{
				if (!readers.TryGetValue(name, out current)) return;
			}
			foreach (NormelorSource reader in current) reader.Push(data, length);
		}
	}
}
