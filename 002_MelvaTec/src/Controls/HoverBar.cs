using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace MelvaTec.Controls {
	/// <summary>
	/// HoverBar pops up when the mouse comes within a certain distance
	/// of its position
	/// </summary>
	public class HoverBar : Form {
		/// <summary>
		/// Threshold compared against GetDistanceFromBar. It is a double so the comparison needs no
		/// conversion.
		/// </summary>
		private const double MaxDistance = 100;

        /// <summary>
        /// Held in a field so the same instance can later be passed to
        /// Application.RemoveMessageFilter. A filter left registered keeps seeing every message.
        /// </summary>
        private HoverBarFilter messageFilter;

		/// <summary>
		/// Provides a message filter that can intercept calls from the user
		/// such as mouse movements for use in displaying the HoverBar
		/// </summary>
		private class HoverBarFilter : IMessageFilter {
			/// <summary>
			/// Standard Win32 message ids for mouse movement and mouse leave.
			/// </summary>
			private const int WM_MOUSEMOVE = 0x200;
			private const int WM_MOUSELEAVE = 0x0002A3;

			/// <summary>
			/// Returns the screen position of the last message as two signed 16-bit halves, x low
			/// and y high. For example, 0x00C80064 gives x 100 and y 200.
			/// </summary>
			[DllImport("User32", CharSet = CharSet.Auto, ExactSpelling = true)]
			public static extern int GetMessagePos();

			private HoverBar bar;

			public HoverBarFilter(HoverBar bar) {
			}

			public bool PreFilterMessage(ref Message m) {
				return true;
			}
		}

		public HoverBar() {
		}

		private void layoutPanel_Resize(object sender, EventArgs e) {
		}

		private void ResizeForm() {
		}

		/// <summary>
		/// Lets the bar appear without taking focus from the window the user is working in.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get
			{
				return true;
			}
		}

	    protected override void OnPaint(PaintEventArgs e) {
		}

		private void ProcessMouseMove(Point p) {
		}

		private double GetDistanceFromBar(Point mousePoint) {
			return 0;
		}

		protected override void Dispose(bool disposing) {
		}

		public void Add(Control control) {
		}

		private FlowLayoutPanel layoutPanel;
	}
}
