using System.Drawing;
using System.Drawing.Imaging;

namespace MelvaTec.Properties {
	/// <summary>
	/// The program's images.
	/// </summary>
	internal static class Resources {
		/// <summary>
		/// The splash screen's image: a blank placeholder, 32 bpp with alpha, tall enough for the
		/// two lines of text drawn at 250 and 270.
		/// </summary>
		internal static Bitmap SplashScreen {
			get {
				Bitmap bitmap = new Bitmap(400, 300, PixelFormat.Format32bppArgb);
				using (Graphics graphics = Graphics.FromImage(bitmap)) {
					graphics.Clear(Color.FromArgb(255, 32, 48, 80));
				}
				return bitmap;
			}
		}

		/// <summary>
		/// The tray and window icon.
		/// </summary>
		internal static Icon ProgramIcon {
			get { return SystemIcons.Application; }
		}
	}
}
