// Stand-in for DirectShowLib's DsDevice: the device enumerator; the BDA source category lists the stand-in tuner cards of the tuner file.
using System;
using System.Collections.Generic;
using DirectShowLib.StandIn;

namespace DirectShowLib
{
	public class DsDevice : IDisposable
	{
		private readonly string name;
		private readonly string devicePath;

		internal DsDevice(string name, string devicePath)
		{
			this.name = name;
			this.devicePath = devicePath;
		}

		public string Name
		{
			get { return name; }
		}

		public string DevicePath
		{
			get { return devicePath; }
		}

		/// <summary>BDASourceFiltersCategory gives the tuner file's cards; other categories have no devices here.</summary>
		public static DsDevice[] GetDevicesOfCat(Guid FilterCategory)
		{
			List<DsDevice> devices = new List<DsDevice>();
			if (FilterCategory == DirectShowLib.FilterCategory.BDASourceFiltersCategory)
			{
				foreach (TunerCard card in TunerFile.Current.Cards) devices.Add(new DsDevice(card.Name, card.DevicePath));
			}
			return devices.ToArray();
		}

		public void Dispose()
		{
		}
	}
}
