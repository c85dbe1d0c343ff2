/*
 * A borderless, topmost splash window that runs its own message loop on a separate STA thread, so
 * it keeps painting while the main thread starts up. ShowSplash starts that thread and waits for
 * the first show, and SetText and HideSplash reach the window from other threads through Invoke.
 * The window is layered: each change of Text, Text2 or TextPosition2 copies the base image, draws
 * the text onto the copy and passes the result to UpdateLayeredWindow, so the image's alpha gives
 * the window its shape. The static fields hold the single splash that these calls share.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;
using MelvaTec.Properties;

namespace MelvaTec.Forms {
	/// <summary>
	/// A layered splash window that draws status text on top of its image.
	/// </summary>
	internal class SplashScreen : Form {
		/// <summary>
		/// Non-null from ShowSplash until HideSplash, which stops a second ShowSplash from starting
		/// another thread.
		/// </summary>
		private static Thread thread;
		private static SplashScreen form;
		/// <summary>
		/// Set once the splash is shown, so that SetText reaches it. ShowSplash waits for it, since
		/// GDI+ text drawing under Mono must not run on two threads at once.
		/// </summary>
		private static readonly ManualResetEvent drawn = new ManualResetEvent(false);
		private Bitmap baseImage;
		private Point textPosition;
		private Bitmap textImage;
		private Point textPosition2;
		private string text2;

		public SplashScreen(Bitmap bitmap, Point textPosition, Point textPosition2) {
			InitializeComponent();
			baseImage = bitmap;
			this.textPosition = textPosition;
			this.textPosition2 = textPosition2;
			// The window takes the bitmap's size, and reading Handle inside SelectBitmap creates
			// the window here, on the splash thread.
			Size = bitmap.Size;
			SelectBitmap(GetTextEnhancedBitmap());
		}

		public static void ShowSplash() {
			if (thread != null) {
				return;
			}
			thread = new Thread(InternalShow);
			// A window's message loop needs a single-threaded apartment, and a background thread
			// does not keep the process alive.
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// Waits at most five seconds, so a splash that never shows cannot hold up startup.
			drawn.WaitOne(5000);
		}

		private static void InternalShow() {
			// The two text lines are drawn at (20, 250) and (20, 270), in bitmap pixels.
			form = new SplashScreen(Resources.SplashScreen, new Point(20, 250), new Point(20, 270));
			Application.Run(form);
		}

		/// <summary>
		/// Close is marshalled to the splash thread, which ends its Application.Run. A splash that
		/// is still starting is waited for until it is shown, so that it is closed too.
		/// </summary>
		public static void HideSplash() {
			if (thread != null) {
				drawn.WaitOne();
			}
			if (form != null && form.IsHandleCreated) {
				form.Invoke(new EventHandler(delegate {
					form.Close();
				}));
			}
			// Clearing both fields lets a later ShowSplash start a new splash.
			form = null;
			thread = null;
		}

		public static void SetText(string text) {
			if (form != null && form.IsHandleCreated) {
				// Invoke blocks the caller until the splash thread has set the text and redrawn
				// the window.
				form.Invoke(new EventHandler(delegate {
					form.Text = text;
				}));
			}
		}

		public Point TextPosition2 {
			get { return textPosition2; }
			set {
				textPosition2 = value;
				SelectBitmap(GetTextEnhancedBitmap());
			}
		}

		public string Text2 {
			get { return text2; }
			set {
				text2 = value;
				SelectBitmap(GetTextEnhancedBitmap());
			}
		}

		public void SelectBitmap(Bitmap bitmap) {
			// The bitmap is selected into a memory DC compatible with the screen, and
			// UpdateLayeredWindow copies from that DC to the window at its current position.
			IntPtr screenDc = APIHelp.GetDC(IntPtr.Zero);
			IntPtr memDc = APIHelp.CreateCompatibleDC(screenDc);
			IntPtr hBitmap = IntPtr.Zero;
			IntPtr oldBitmap = IntPtr.Zero;
			try {
				hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
				oldBitmap = APIHelp.SelectObject(memDc, hBitmap);

				APIHelp.Size size = new APIHelp.Size(bitmap.Width, bitmap.Height);
				APIHelp.Point source = new APIHelp.Point(0, 0);
				APIHelp.Point topPos = new APIHelp.Point(Left, Top);
				APIHelp.BLENDFUNCTION blend = new APIHelp.BLENDFUNCTION();
				blend.BlendOp = APIHelp.AC_SRC_OVER;
				blend.BlendFlags = 0;
				// A constant alpha of 255 adds no fading on top of the per-pixel alpha.
				blend.SourceConstantAlpha = 255;
				blend.AlphaFormat = APIHelp.AC_SRC_ALPHA;

				// Works only with the WS_EX_LAYERED style added in CreateParams; the return value
				// is not checked.
				APIHelp.UpdateLayeredWindow(Handle, screenDc, ref topPos, ref size, memDc, ref source, 0, ref blend, APIHelp.ULW_ALPHA);
			} finally {
				APIHelp.ReleaseDC(IntPtr.Zero, screenDc);
				if (hBitmap != IntPtr.Zero) {
					// The old bitmap goes back into the memory DC first, because a GDI bitmap that
					// is still selected into a DC cannot be deleted.
					APIHelp.SelectObject(memDc, oldBitmap);
					APIHelp.DeleteObject(hBitmap);
				}
				APIHelp.DeleteDC(memDc);
			}
		}

		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			if (baseImage != null) {
				SelectBitmap(GetTextEnhancedBitmap());
			}
		}

		public Bitmap GetTextEnhancedBitmap() {
			// The previous result is disposed here, so a returned bitmap stays valid only until
			// the next call.
			if (textImage != null) {
				textImage.Dispose();
			}
			textImage = new Bitmap(baseImage);
			using (Graphics graphics = Graphics.FromImage(textImage)) {
				graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
				using (Brush brush = new SolidBrush(ForeColor)) {
					// Both lines use ForeColor, which the designer sets to white, and the form's
					// Font; text2 is skipped when it is null or empty.
					graphics.DrawString(Text, Font, brush, textPosition);
					if (!string.IsNullOrEmpty(text2)) {
						graphics.DrawString(text2, Font, brush, textPosition2);
					}
				}
			}
			return textImage;
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams createParams = base.CreateParams;
				// UpdateLayeredWindow can draw only a window created with this style.
				createParams.ExStyle |= APIHelp.WS_EX_LAYERED;
				return createParams;
			}
		}

		protected override void WndProc(ref Message message) {
			// Let the window be dragged from anywhere
			if (message.Msg == APIHelp.WM_NCHITTEST) {
				message.Result = (IntPtr)APIHelp.HTCAPTION;
				return;
			}
			base.WndProc(ref message);
		}

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			drawn.Set();
		}

		protected override void OnDoubleClick(EventArgs e) {
			base.OnDoubleClick(e);
			// A double click only hides the window; its thread and message loop keep running until
			// HideSplash.
			Hide();
		}

		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// SplashScreen
			// 
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
