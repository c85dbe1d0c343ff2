// Stand-in for DevComponents DotNetBar's Bar, DockSite and DotNetBarManager: a bar of items (the status bar) in a
// docked site that takes the height of its bars; the manager only keeps its settings.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	/// <summary>A row of items across its dock site; stretched items take the room to spare.</summary>
	public class Bar : Control {
		private readonly SubItemsCollection items = new SubItemsCollection();
		private readonly ItemStrip strip;

		public Bar() {
			strip = new ItemStrip(items, false);
			strip.Fit = false;
			Controls.Add(strip);
			Padding = new Padding(2, 3, 2, 1);
		}

		public eBarType BarType { get; set; }

		public eDockSide DockSide { get; set; }

		public bool Stretch { get; set; }

		public eDotNetBarStyle Style { get; set; }

		public SubItemsCollection Items {
			get { return items; }
		}

		public override Size GetPreferredSize(Size proposedSize) {
			Size size = strip.GetPreferredSize(Size.Empty);
			return new Size(size.Width + Padding.Horizontal, Math.Max(size.Height, Font.Height + 8) + Padding.Vertical);
		}

		protected override void OnLayout(LayoutEventArgs levent) {
			base.OnLayout(levent);
			strip.SetBounds(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
		}
	}

	/// <summary>A docked site: its bars are stacked across it, and it is as high (or wide) as they need.</summary>
	public class DockSite : Panel {
		public DockSite() {
			Size = Size.Empty;
		}

		protected override void OnLayout(LayoutEventArgs levent) {
			bool across = Dock == DockStyle.Top || Dock == DockStyle.Bottom;
			int position = 0;
			foreach (Control control in Controls) {
				Size size = control.GetPreferredSize(Size.Empty);
				if (across) {
					control.SetBounds(0, position, Width, size.Height);
					position += size.Height;
				} else {
					control.SetBounds(position, 0, size.Width, Height);
					position += size.Width;
				}
			}
			if (across && Height != position) {
				Height = position;
			} else if (!across && Width != position) {
				Width = position;
			}
		}
	}

	/// <summary>Wires the dock sites to the form; nothing here needs more than its settings.</summary>
	public class DotNetBarManager : Component {
		public DotNetBarManager(IContainer container) {
			container.Add(this);
		}

		public DockSite LeftDockSite { get; set; }

		public DockSite RightDockSite { get; set; }

		public DockSite TopDockSite { get; set; }

		public DockSite BottomDockSite { get; set; }

		public DockSite ToolbarLeftDockSite { get; set; }

		public DockSite ToolbarRightDockSite { get; set; }

		public DockSite ToolbarTopDockSite { get; set; }

		public DockSite ToolbarBottomDockSite { get; set; }

		public Form ParentForm { get; set; }

		public eDotNetBarStyle Style { get; set; }
	}
}
