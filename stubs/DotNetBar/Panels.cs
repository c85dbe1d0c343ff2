// Stand-in for DevComponents DotNetBar's panels (PanelEx, ExpandablePanel, ItemPanel) and wizard (Wizard, WizardPage)
// on WinForms panels.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	public class PanelEx : Panel {
	}

	/// <summary>
	/// A panel with a title bar. Clicking the title (ExpandOnTitleClick) raises ExpandedChanging with
	/// the requested state; unless cancelled, the panel collapses to its title bar or expands back to
	/// its last expanded height. It is collapsed whenever it is no higher than its title bar, and it
	/// never gets lower than that, so it can always be expanded again.
	/// </summary>
	public class ExpandablePanel : PanelEx {
		private string titleText = "";
		private int expandedHeight;

		public ExpandablePanel() {
			SetStyle(ControlStyles.ResizeRedraw, true);
			Padding = new Padding(0, TitleHeight, 0, 0);
			expandedHeight = Height;
		}

		private int TitleHeight {
			get { return Font.Height + 8; }
		}

		public Color CanvasColor { get; set; }

		public eDotNetBarStyle ColorSchemeStyle { get; set; }

		public bool ExpandOnTitleClick { get; set; }

		public string TitleText {
			get { return titleText; }
			set {
				titleText = value ?? "";
				Invalidate();
			}
		}

		public event ExpandChangeEventHandler ExpandedChanging;

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			base.SetBoundsCore(x, y, width, Math.Max(height, TitleHeight), specified);
		}

		protected override void OnSizeChanged(EventArgs e) {
			if (Height > TitleHeight) {
				expandedHeight = Height;
			}
			base.OnSizeChanged(e);
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);
			if (ExpandOnTitleClick && e.Y < TitleHeight) {
				bool expanding = Height <= TitleHeight;
				ExpandedChangeEventArgs args = new ExpandedChangeEventArgs(expanding);
				if (ExpandedChanging != null) {
					ExpandedChanging(this, args);
				}
				if (!args.Cancel) {
					Height = expanding ? expandedHeight : TitleHeight;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			Rectangle title = new Rectangle(0, 0, Width, TitleHeight);
			using (Brush brush = new SolidBrush(Color.FromArgb(221, 231, 245))) {
				e.Graphics.FillRectangle(brush, title);
			}
			e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, TitleHeight - 1);
			TextRenderer.DrawText(e.Graphics, titleText, Font, new Rectangle(6, 0, Width - 30, TitleHeight), ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			TextRenderer.DrawText(e.Graphics, Height > TitleHeight ? "-" : "+", Font, new Rectangle(Width - 24, 0, 18, TitleHeight), ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}

	/// <summary>A panel of items in a column, each as wide as the panel; stretched items take the height to spare.</summary>
	public class ItemPanel : Panel {
		private readonly SubItemsCollection items = new SubItemsCollection();
		private readonly ItemStrip strip;

		public ItemPanel() {
			strip = new ItemStrip(items, true);
			strip.Fit = false;
			strip.Dock = DockStyle.Fill;
			Controls.Add(strip);
		}

		public SubItemsCollection Items {
			get { return items; }
		}
	}
}
