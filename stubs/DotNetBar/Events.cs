// Stand-in for DevComponents DotNetBar's event arguments and handlers (ExpandablePanel, popups, markup labels, wizard).
using System;

namespace DevComponents.DotNetBar {
	public delegate void ExpandChangeEventHandler(object sender, ExpandedChangeEventArgs e);

	public delegate void PopupOpenEventHandler(object sender, PopupOpenEventArgs e);

	public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);

	/// <summary>
	/// Raised before an ExpandablePanel changes state: Expanding is the requested new state, and
	/// setting Cancel keeps the panel as it is.
	/// </summary>
	public class ExpandedChangeEventArgs : EventArgs {
		public ExpandedChangeEventArgs(bool expanding) {
			Expanding = expanding;
		}

		public bool Expanding { get; }

		public bool Cancel { get; set; }
	}

	/// <summary>Raised before a ButtonItem shows its sub-items.</summary>
	public class PopupOpenEventArgs : EventArgs {
	}

	/// <summary>Raised by a link in label markup; no markup is shown here, so it is never raised.</summary>
	public class MarkupLinkClickEventArgs : EventArgs {
	}
}
