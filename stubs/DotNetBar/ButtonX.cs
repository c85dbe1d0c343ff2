// Stand-in for DevComponents DotNetBar's ButtonX: a plain WinForms button.
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	public class ButtonX : Button {
	}
}
