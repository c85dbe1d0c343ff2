// Stand-in for DirectShowLib's helper types: AMMediaType, the media type GUIDs, DsError, DsRect, NormalizedRect, DsFindPin.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
	/// <summary>
	/// Holds only the two GUIDs; DirectShowLib's AMMediaType also carries the format and sample
	/// fields.
	/// </summary>
	public class AMMediaType
	{
		public Guid majorType;
		public Guid subType;
	}

	public static class MediaType
	{
		public static readonly Guid Video = new Guid(0x73646976, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71);
		public static readonly Guid Audio = new Guid(0x73647561, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71);
		public static readonly Guid Stream = new Guid(0xe436eb83, 0x524f, 0x11ce, 0x9f, 0x53, 0x00, 0x20, 0xaf, 0x0b, 0xa7, 0x70);
	}

	public static class MediaSubType
	{
		public static readonly Guid Mpeg2Video = new Guid(0xe06d8026, 0xdb46, 0x11cf, 0xb4, 0xd1, 0x00, 0x80, 0x5f, 0x6c, 0xbb, 0xea);
		public static readonly Guid Mpeg2Audio = new Guid(0xe06d802b, 0xdb46, 0x11cf, 0xb4, 0xd1, 0x00, 0x80, 0x5f, 0x6c, 0xbb, 0xea);
		public static readonly Guid DolbyAC3 = new Guid(0xe06d802c, 0xdb46, 0x11cf, 0xb4, 0xd1, 0x00, 0x80, 0x5f, 0x6c, 0xbb, 0xea);
		public static readonly Guid Mpeg2Transport = new Guid(0xe06d8023, 0xdb46, 0x11cf, 0xb4, 0xd1, 0x00, 0x80, 0x5f, 0x6c, 0xbb, 0xea);
	}

	public static class FilterCategory
	{
		public static readonly Guid BDASourceFiltersCategory = new Guid(0x71985f48, 0x1ca1, 0x11d3, 0x9c, 0xc8, 0x00, 0xc0, 0x4f, 0x79, 0x71, 0xe0);
	}

	/// <summary>HRESULT helpers; the stand-in filters return the real VFW_E codes.</summary>
	public static class DsError
	{
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		public const int E_FAIL = unchecked((int)0x80004005);
		public const int E_POINTER = unchecked((int)0x80004003);
		public const int E_INVALIDARG = unchecked((int)0x80070057);
		public const int VFW_E_INVALID_DIRECTION = unchecked((int)0x80040208);
		public const int VFW_E_ALREADY_CONNECTED = unchecked((int)0x80040204);
		public const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);
		public const int VFW_E_NOT_IN_GRAPH = unchecked((int)0x8004025F);
		public const int VFW_E_NOT_FOUND = unchecked((int)0x80040216);
		public const int VFW_E_CANNOT_CONNECT = unchecked((int)0x80040217);
		public const int VFW_E_CANNOT_RENDER = unchecked((int)0x80040218);
		public const int VFW_E_TYPE_NOT_ACCEPTED = unchecked((int)0x8004022A);
		public const int VFW_E_WRONG_STATE = unchecked((int)0x80040227);
		public const int VFW_E_DUPLICATE_NAME = unchecked((int)0x80040242);

		/// <summary>
		/// Any negative code throws COMException, since GetErrorText here never gives null;
		/// DirectShowLib falls back to Marshal.ThrowExceptionForHR when it finds no text.
		/// </summary>
		public static void ThrowExceptionForHR(int hr)
		{
			if (hr < 0) throw new COMException(GetErrorText(hr), hr);
		}

		/// <summary>
		/// Texts come from a fixed table, else a formatted code, whereas DirectShowLib asks
		/// quartz.dll through AMGetErrorText.
		/// </summary>
		public static string GetErrorText(int hr)
		{
			switch (hr)
			{
				case S_OK: return "The operation completed successfully.";
				case E_FAIL: return "Unspecified error.";
				case E_POINTER: return "Invalid pointer.";
				case E_INVALIDARG: return "The parameter is incorrect.";
				case VFW_E_INVALID_DIRECTION: return "The pin directions are not compatible.";
				case VFW_E_ALREADY_CONNECTED: return "The operation cannot be performed because the pins are already connected.";
				case VFW_E_NOT_CONNECTED: return "The operation cannot be performed because the pins are not connected.";
				case VFW_E_NOT_IN_GRAPH: return "Cannot perform the requested function on an object that is not in the filter graph.";
				case VFW_E_NOT_FOUND: return "An object or name was not found.";
				case VFW_E_CANNOT_CONNECT: return "No combination of intermediate filters could be found to make the connection.";
				case VFW_E_CANNOT_RENDER: return "No combination of filters could be found to render the stream.";
				case VFW_E_TYPE_NOT_ACCEPTED: return "This media type is not accepted.";
				case VFW_E_WRONG_STATE: return "The operation could not be performed because the filter is in the wrong state.";
				case VFW_E_DUPLICATE_NAME: return "Failed to add a filter with a duplicate name.";
			}
			return string.Format("Error HRESULT 0x{0:X8}", hr);
		}
	}

	public class DsRect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public DsRect(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public static DsRect FromRectangle(Rectangle r)
		{
			return new DsRect(r.Left, r.Top, r.Right, r.Bottom);
		}
	}

	public struct NormalizedRect
	{
		public float left;
		public float top;
		public float right;
		public float bottom;

		public NormalizedRect(float l, float t, float r, float b)
		{
			left = l;
			top = t;
			right = r;
			bottom = b;
		}
	}

	public static class DsFindPin
	{
		/// <summary>The index-th pin of the given direction, or null.</summary>
		public static IPin ByDirection(IBaseFilter vSource, PinDirection vDir, int iIndex)
		{
			StandIn.StandInFilter filter = vSource as StandIn.StandInFilter;
			if (filter == null) return null;
			return filter.FindPinByDirection(vDir, iIndex);
		}
	}
}
