/*
 * Declares the user32 and gdi32 calls, constants and structs that SplashScreen uses to draw a
 * window with per-pixel alpha. A bitmap is selected into a memory DC made compatible with the
 * screen DC, and both DCs go to UpdateLayeredWindow with a BLENDFUNCTION. Every struct here is
 * sequential, by attribute or by the C# default, so its fields reach native code in declared
 * order.
 */
using System;
using System.Runtime.InteropServices;

namespace MelvaTec.Forms {
	/// <summary>
	/// Native declarations for drawing per-pixel alpha (layered) windows.
	/// </summary>
	internal class APIHelp {
		/// <summary>
		/// Extended style a window must have before UpdateLayeredWindow can draw it; SplashScreen
		/// adds it in CreateParams.
		/// </summary>
		public const int WS_EX_LAYERED = 0x80000;
		public const int WS_BORDER = 0x800000;
		public const int WS_DLGFRAME = 0x400000;
		/// <summary>
		/// Returned for WM_NCHITTEST so the whole window acts like a title bar and can be dragged.
		/// </summary>
		public const int HTCAPTION = 2;
		public const int WM_NCHITTEST = 0x84;
		public const int ULW_ALPHA = 2;
		public const byte AC_SRC_OVER = 0;
		/// <summary>
		/// Tells the blend to use the alpha byte of each source pixel rather than one alpha for the
		/// whole bitmap.
		/// </summary>
		public const byte AC_SRC_ALPHA = 1;

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern Bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll", ExactSpelling = true)]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern Bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll", ExactSpelling = true)]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern Bool DeleteObject(IntPtr hObject);

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private struct ARGB {
			public byte Blue;
			public byte Green;
			public byte Red;
			public byte Alpha;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BLENDFUNCTION {
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}

		public struct Point {
			public int x;
			public int y;

			public Point(int x, int y) {
				this.x = x;
				this.y = y;
			}
		}

		public struct Size {
			public int cx;
			public int cy;

			public Size(int cx, int cy) {
				this.cx = cx;
				this.cy = cy;
			}
		}

		/// <summary>
		/// Four-byte enum matching the Win32 BOOL these calls return; any nonzero value means
		/// success, so it can hold values other than True.
		/// </summary>
		public enum Bool : int {
			False = 0,
			True = 1,
		}
	}
}
