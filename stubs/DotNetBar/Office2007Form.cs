// Stand-in for DevComponents DotNetBar's Office2007Form and Office2007RibbonForm: plain WinForms forms.
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	public class Office2007Form : Form {
	}

	public class Office2007RibbonForm : Office2007Form {
		/// <summary>
		/// Lets a ribbon form name GroupPanel with only DevComponents.DotNetBar imported, as MainForm
		/// does.
		/// </summary>
		public class GroupPanel : Controls.GroupPanel {
		}
	}
}
