// Stand-in for DevComponents DotNetBar's Office2007Form: a plain WinForms form.
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	public class Office2007Form : Form {
	}
}
