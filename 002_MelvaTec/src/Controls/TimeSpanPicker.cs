using System.Windows.Forms;

namespace MelvaTec.Controls {
	/// <summary>
	/// Edits a span of time.
	/// </summary>
	public class TimeSpanPicker : UserControl {
	}
}
