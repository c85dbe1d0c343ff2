// Stand-in for DirectShowLib.Utils' FilterGraphTools: connecting pins, adding a device by path and "COM creation" of a filter by CLSID.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using DirectShowLib.StandIn;

namespace DirectShowLib.Utils
{
	public static class FilterGraphTools
	{
		private const int MK_E_NOOBJECT = unchecked((int)0x800401E5);
		private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

		/// <summary>Connect (intelligent) or ConnectDirect; throws on a failed HRESULT.</summary>
		public static void ConnectFilters(IGraphBuilder graphBuilder, IPin sourcePin, IPin destPin, bool useIntelligentConnect)
		{
			if (graphBuilder == null) throw new ArgumentNullException("graphBuilder");
			if (sourcePin == null) throw new ArgumentNullException("sourcePin");
			if (destPin == null) throw new ArgumentNullException("destPin");
			int hr = useIntelligentConnect ? graphBuilder.Connect(sourcePin, destPin) : graphBuilder.ConnectDirect(sourcePin, destPin, null);
			DsError.ThrowExceptionForHR(hr);
		}

		/// <summary>Adds the device with this path (a stand-in tuner card of the tuner file) to the graph.</summary>
		public static IBaseFilter AddFilterByDevicePath(IGraphBuilder graphBuilder, string devicePath, string name)
		{
			if (graphBuilder == null) throw new ArgumentNullException("graphBuilder");
			TunerCard card = TunerFile.Current.FindCard(devicePath);
			if (card == null) throw new COMException("No device has the path " + devicePath, MK_E_NOOBJECT);
			IBaseFilter filter = new StandInTunerFilter(card);
			DsError.ThrowExceptionForHR(graphBuilder.AddFilter(filter, name));
			return filter;
		}

		/// <summary>
		/// Creates the filter whose class has this CLSID as its [Guid] (searched in the assemblies loaded in the
		/// AppDomain) and adds it to the graph.
		/// </summary>
		public static IBaseFilter AddFilterFromClsid(IGraphBuilder graphBuilder, Guid clsid, string name)
		{
			if (graphBuilder == null) throw new ArgumentNullException("graphBuilder");
			Type type = FindClass(clsid);
			if (type == null) throw new COMException("Class not registered: " + clsid.ToString("B"), REGDB_E_CLASSNOTREG);
			IBaseFilter filter = (IBaseFilter)Activator.CreateInstance(type);
			DsError.ThrowExceptionForHR(graphBuilder.AddFilter(filter, name));
			return filter;
		}

		private static Type FindClass(Guid clsid)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic) continue;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types;
				}
				foreach (Type type in types)
				{
					if (type == null || !type.IsClass || type.IsAbstract || !typeof(IBaseFilter).IsAssignableFrom(type)) continue;
					if (!type.IsDefined(typeof(GuidAttribute), false) || type.GUID != clsid) continue;
					if (type.GetConstructor(Type.EmptyTypes) != null) return type;
				}
			}
			return null;
		}
	}
}
