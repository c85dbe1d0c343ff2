// Stand-in for DevComponents DotNetBar's ribbon (RibbonControl, RibbonPanel, RibbonBar) on plain WinForms controls:
// a header row with the quick-access items and the tabs, the checked tab's panel below, and bars of items in it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	/// <summary>
	/// The ribbon: QuickToolbarItems (the File button) and the tabs (Items) in a header row; the
	/// RibbonPanels added to Controls fill the rest, and only the checked tab's panel is shown.
	/// </summary>
	public class RibbonControl : ContainerControl {
		private readonly SubItemsCollection items = new SubItemsCollection();
		private readonly SubItemsCollection quickToolbarItems = new SubItemsCollection();
		private readonly ItemStrip quickStrip;
		private readonly ItemStrip tabStrip;

		public RibbonControl() {
			quickStrip = new ItemStrip(quickToolbarItems, false);
			tabStrip = new ItemStrip(items, false);
			Controls.Add(quickStrip);
			Controls.Add(tabStrip);
			BackColor = Color.FromArgb(221, 231, 245);
			Padding = new Padding(0, Font.Height + 12, 0, 0);
			items.Changed += delegate { ShowCheckedTab(); };
		}

		public bool CaptionVisible { get; set; }

		public eDotNetBarStyle Style { get; set; }

		/// <summary>The tabs.</summary>
		public SubItemsCollection Items {
			get { return items; }
		}

		public SubItemsCollection QuickToolbarItems {
			get { return quickToolbarItems; }
		}

		private void ShowCheckedTab() {
			foreach (BaseItem item in items) {
				RibbonTabItem tab = item as RibbonTabItem;
				if (tab != null && tab.Panel != null) {
					tab.Panel.Visible = tab.Checked;
					if (tab.Checked) {
						tab.Panel.BringToFront();
					}
				}
			}
		}

		protected override void OnLayout(LayoutEventArgs levent) {
			base.OnLayout(levent);
			quickStrip.Location = new Point(2, Math.Max(0, (Padding.Top - quickStrip.Height) / 2));
			tabStrip.Location = new Point(quickStrip.Right + 12, Math.Max(0, Padding.Top - tabStrip.Height));
		}
	}

	/// <summary>The panel of a ribbon tab; it holds only what the code puts in it.</summary>
	public class RibbonPanel : Panel {
		public eDotNetBarStyle ColorSchemeStyle { get; set; }
	}

	/// <summary>
	/// A group of items in a ribbon panel with its Text as caption below them. It widens to fit its
	/// items; with DialogLauncherVisible a small button right of the caption raises LaunchDialog.
	/// </summary>
	public class RibbonBar : Control {
		private readonly SubItemsCollection items = new SubItemsCollection();
		private readonly ItemStrip strip;
		private bool dialogLauncherVisible;

		public RibbonBar() {
			SetStyle(ControlStyles.ResizeRedraw, true);
			strip = new ItemStrip(items, false);
			strip.Fit = false;
			Controls.Add(strip);
			Padding = new Padding(2, 2, 4, Font.Height + 4);
		}

		public bool AutoOverflowEnabled { get; set; }

		public bool DialogLauncherVisible {
			get { return dialogLauncherVisible; }
			set {
				dialogLauncherVisible = value;
				Invalidate();
			}
		}

		public eDotNetBarStyle Style { get; set; }

		public SubItemsCollection Items {
			get { return items; }
		}

		public event EventHandler LaunchDialog;

		protected override void OnLayout(LayoutEventArgs levent) {
			int needed = strip.GetPreferredSize(Size.Empty).Width + Padding.Horizontal;
			if (needed > Width) {
				Width = needed;
			}
			base.OnLayout(levent);
			strip.SetBounds(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
		}

		/// <summary>The dialog launcher's button, at the right of the caption.</summary>
		private Rectangle Launcher {
			get { return new Rectangle(Width - Padding.Bottom - 4, Height - Padding.Bottom + 1, Padding.Bottom - 3, Padding.Bottom - 3); }
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);
			if (dialogLauncherVisible && Launcher.Contains(e.Location) && LaunchDialog != null) {
				LaunchDialog(this, EventArgs.Empty);
			}
		}

		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			Rectangle caption = new Rectangle(0, Height - Padding.Bottom, Width - 4, Padding.Bottom);
			TextRenderer.DrawText(e.Graphics, Text, Font, caption, SystemColors.ControlDarkDark, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			e.Graphics.DrawLine(SystemPens.ControlDark, Width - 2, 4, Width - 2, Height - 4);
			if (dialogLauncherVisible) {
				Rectangle launcher = Launcher;
				e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, launcher);
				e.Graphics.DrawLine(SystemPens.ControlText, launcher.Left + 3, launcher.Top + 3, launcher.Right - 3, launcher.Bottom - 3);
				e.Graphics.DrawLine(SystemPens.ControlText, launcher.Right - 3, launcher.Bottom - 3, launcher.Right - 3, launcher.Bottom - 7);
				e.Graphics.DrawLine(SystemPens.ControlText, launcher.Right - 3, launcher.Bottom - 3, launcher.Right - 7, launcher.Bottom - 3);
			}
		}
	}
}
