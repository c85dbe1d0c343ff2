// Stand-in for DirectShow's renderers (Video Renderer, Overlay Mixer, VMR-7, VMR-9, DirectSound Renderer): they accept their calls, take data and show nothing.
using System;
using System.Runtime.InteropServices;
using DirectShowLib.StandIn;

namespace DirectShowLib
{
	[Guid("70e102b0-5556-11ce-97c0-00aa0055595a")]
	public class VideoRenderer : StandInFilter, IVideoWindow
	{
		public VideoRenderer()
			: base("Video Renderer", 1, 0)
		{
			Pins[0].MediaType = new AMMediaType { majorType = MediaType.Video };
		}

		public int put_Owner(IntPtr Owner) { return DsError.S_OK; }
		public int put_WindowStyle(WindowStyle WindowStyle) { return DsError.S_OK; }
		public int SetWindowPosition(int Left, int Top, int Width, int Height) { return DsError.S_OK; }
		public int put_Visible(OABool Visible) { return DsError.S_OK; }
	}

	/// <summary>A transform: video on its input, the mixed picture on its output (its type is known only once the input is connected).</summary>
	[Guid("CD8743A1-3736-11d0-9E69-00C04FD7C15B")]
	public class OverlayMixer : StandInFilter
	{
		public OverlayMixer()
			: base("Overlay Mixer", 1, 1)
		{
			Pins[0].Name = "Input0";
			Pins[0].MediaType = new AMMediaType { majorType = MediaType.Video };
		}

		internal override void OnPinConnected(StandInPin pin)
		{
			if (pin.Direction == PinDirection.Input) Pins[1].MediaType = new AMMediaType { majorType = MediaType.Video };
		}

		protected override void Receive(IPin inputPin, byte[] data, int length)
		{
			Deliver(data, length);
		}
	}

	/// <summary>Video Mixing Renderer 7; SetNumberOfStreams gives it that many input pins.</summary>
	[Guid("B87BEB7B-8D29-423f-AE4D-6582C10175AC")]
	public class VideoMixingRenderer : StandInFilter, IVideoWindow, IVMRFilterConfig, IVMRWindowlessControl
	{
		public VideoMixingRenderer()
			: base("Video Mixing Renderer", 1, 0)
		{
			Pins[0].Name = "VMR Input0";
			Pins[0].MediaType = new AMMediaType { majorType = MediaType.Video };
		}

		public int put_Owner(IntPtr Owner) { return DsError.S_OK; }
		public int put_WindowStyle(WindowStyle WindowStyle) { return DsError.S_OK; }
		public int SetWindowPosition(int Left, int Top, int Width, int Height) { return DsError.S_OK; }
		public int put_Visible(OABool Visible) { return DsError.S_OK; }
		public int SetRenderingMode(VMRMode Mode) { return DsError.S_OK; }
		public int SetNumberOfStreams(int dwMaxStreams) { return VideoInputs.SetStreams(this, dwMaxStreams); }
		public int SetVideoClippingWindow(IntPtr hwnd) { return DsError.S_OK; }
		public int SetAspectRatioMode(VMRAspectRatioMode AspectRatioMode) { return DsError.S_OK; }
		public int RepaintVideo(IntPtr hwnd, IntPtr hdc) { return DsError.S_OK; }
		public int SetVideoPosition(DsRect lpSRCRect, DsRect lpDSTRect) { return DsError.S_OK; }
		public int DisplayModeChanged() { return DsError.S_OK; }
	}

	/// <summary>Video Mixing Renderer 9; SetNumberOfStreams gives it that many input pins.</summary>
	[Guid("51b4abf3-748f-4e3b-a276-c828330e926a")]
	public class VideoMixingRenderer9 : StandInFilter, IVMRFilterConfig9, IVMRWindowlessControl9, IVMRMixerControl9
	{
		public VideoMixingRenderer9()
			: base("Video Mixing Renderer 9", 1, 0)
		{
			Pins[0].Name = "VMR Input0";
			Pins[0].MediaType = new AMMediaType { majorType = MediaType.Video };
		}

		/// <summary>
		/// The mode is ignored, and this class does not implement IVideoWindow, although the real
		/// VMR-9 offers IVideoWindow in windowed mode.
		/// </summary>
		public int SetRenderingMode(VMR9Mode Mode) { return DsError.S_OK; }
		public int SetNumberOfStreams(int dwMaxStreams) { return VideoInputs.SetStreams(this, dwMaxStreams); }
		public int SetVideoClippingWindow(IntPtr hwnd) { return DsError.S_OK; }
		public int SetAspectRatioMode(VMR9AspectRatioMode AspectRatioMode) { return DsError.S_OK; }
		public int RepaintVideo(IntPtr hwnd, IntPtr hdc) { return DsError.S_OK; }
		public int SetVideoPosition(DsRect lpSRCRect, DsRect lpDSTRect) { return DsError.S_OK; }
		public int DisplayModeChanged() { return DsError.S_OK; }
		public int SetOutputRect(int dwStreamID, ref NormalizedRect pRect) { return DsError.S_OK; }
	}

	[Guid("79376820-07D0-11CF-A24D-0020AFD79767")]
	public class DSoundRender : StandInFilter, IBasicAudio
	{
		public DSoundRender()
			: base("Default DirectSound Device", 1, 0)
		{
			Pins[0].Name = "Audio Input pin (rendered)";
			Pins[0].MediaType = new AMMediaType { majorType = MediaType.Audio };
		}
	}

	internal static class VideoInputs
	{
		/// <summary>The mixer's stream count can only be set once, before any input is connected (1 to 16 streams).</summary>
		internal static int SetStreams(StandInFilter renderer, int count)
		{
			if (count < 1 || count > 16) return DsError.E_INVALIDARG;
			foreach (StandInPin pin in renderer.Pins)
			{
				if (pin.Peer != null) return DsError.VFW_E_WRONG_STATE;
			}
			for (int i = renderer.Pins.Length; i < count; i++) renderer.AddPin(PinDirection.Input, "VMR Input" + i, new AMMediaType { majorType = MediaType.Video });
			return DsError.S_OK;
		}
	}
}
