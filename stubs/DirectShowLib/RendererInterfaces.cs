// Stand-in for DirectShowLib's renderer interfaces (IVideoWindow, IBasicAudio, VMR-7/VMR-9 configuration and windowless control) and their enums.
using System;

namespace DirectShowLib
{
	[Flags]
	public enum WindowStyle
	{
		Overlapped = 0x00000000,
		Popup = unchecked((int)0x80000000),
		Child = 0x40000000,
		Visible = 0x10000000,
		ClipSiblings = 0x04000000,
		ClipChildren = 0x02000000
	}

	public enum OABool
	{
		False = 0,
		True = -1
	}

	public enum VMRMode
	{
		Windowed = 0x00000001,
		Windowless = 0x00000002,
		Renderless = 0x00000004
	}

	public enum VMR9Mode
	{
		Windowed = 0x00000001,
		Windowless = 0x00000002,
		Renderless = 0x00000004
	}

	public enum VMRAspectRatioMode
	{
		None,
		LetterBox
	}

	public enum VMR9AspectRatioMode
	{
		None,
		LetterBox
	}

	/// <summary>
	/// This has only a few of the many members of DirectShow's IVideoWindow.
	/// </summary>
	public interface IVideoWindow
	{
		int put_Owner(IntPtr Owner);
		int put_WindowStyle(WindowStyle WindowStyle);
		int SetWindowPosition(int Left, int Top, int Width, int Height);
		int put_Visible(OABool Visible);
	}

	/// <summary>
	/// This is empty here; DirectShow's IBasicAudio has get and put methods for volume and balance.
	/// </summary>
	public interface IBasicAudio
	{
	}

	public interface IVMRFilterConfig
	{
		int SetRenderingMode(VMRMode Mode);
		int SetNumberOfStreams(int dwMaxStreams);
	}

	public interface IVMRWindowlessControl
	{
		int SetVideoClippingWindow(IntPtr hwnd);
		int SetAspectRatioMode(VMRAspectRatioMode AspectRatioMode);
		int RepaintVideo(IntPtr hwnd, IntPtr hdc);
		int SetVideoPosition(DsRect lpSRCRect, DsRect lpDSTRect);
		int DisplayModeChanged();
	}

	public interface IVMRFilterConfig9
	{
		int SetRenderingMode(VMR9Mode Mode);
		int SetNumberOfStreams(int dwMaxStreams);
	}

	public interface IVMRWindowlessControl9
	{
		int SetVideoClippingWindow(IntPtr hwnd);
		int SetAspectRatioMode(VMR9AspectRatioMode AspectRatioMode);
		int RepaintVideo(IntPtr hwnd, IntPtr hdc);
		int SetVideoPosition(DsRect lpSRCRect, DsRect lpDSTRect);
		int DisplayModeChanged();
	}

	public interface IVMRMixerControl9
	{
		int SetOutputRect(int dwStreamID, ref NormalizedRect pRect);
	}
}
