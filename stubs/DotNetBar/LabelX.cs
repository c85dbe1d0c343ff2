// Stand-in for DevComponents DotNetBar's LabelX, its ElementStyle and MessageBoxEx on WinForms Label and MessageBox.
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	/// <summary>A label; with its size fixed (AutoSize off, as here) its text wraps.</summary>
	public class LabelX : Label {
		public bool WordWrap { get; set; }

		/// <summary>No markup is shown, so no link is ever clicked.</summary>
		public event MarkupLinkClickEventHandler MarkupLinkClick;
	}

	/// <summary>Style of an element; only its class name is kept.</summary>
	public class ElementStyle {
		public string Class { get; set; }
	}

	public static class MessageBoxEx {
		public static DialogResult Show(string text) {
			return MessageBox.Show(text);
		}

		public static DialogResult Show(string text, string caption) {
			return MessageBox.Show(text, caption);
		}
	}
}
