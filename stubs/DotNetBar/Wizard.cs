// Stand-in for DevComponents DotNetBar's Wizard and WizardPage on WinForms: one page at a time with Back, Next, Finish and Cancel.
using System;
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	public class Wizard : UserControl {
	}

	public class WizardPage : Panel {
	}

	public class WizardPageChangeEventArgs : EventArgs {
	}

	public class WizardCancelPageChangeEventArgs : WizardPageChangeEventArgs {
	}
}
