// Stand-in for DevComponents DotNetBar's ButtonX: a plain WinForms button.
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	public class ButtonX : Button {
		public eButtonColor ColorTable { get; set; }

		public eDotNetBarStyle Style { get; set; }
	}
}
