// Stand-in for DevComponents DotNetBar's DevComponents.DotNetBar.Controls namespace (TextBoxX, ComboBoxEx, CheckBoxX,
// ListViewEx, GroupPanel, ProgressBarX, ReflectionImage, ReflectionLabel, DataGridViewX, Slider) on their WinForms twins.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls {
	public class TextBoxX : TextBox {
		private readonly ElementStyle border = new ElementStyle();

		public ElementStyle Border {
			get { return border; }
		}
	}

	/// <summary>A combo box that draws its own items when the designer makes it owner-drawn.</summary>
	public class ComboBoxEx : ComboBox {
		protected override void OnDrawItem(DrawItemEventArgs e) {
			e.DrawBackground();
			if (e.Index >= 0 && e.Index < Items.Count) {
				TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			}
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}
	}

	/// <summary>
	/// A check box; in the RadioButton style a click only checks it, and checking it unchecks the
	/// radio-style boxes beside it.
	/// </summary>
	public class CheckBoxX : CheckBox {
		private eCheckBoxStyle checkBoxStyle;

		public eCheckBoxStyle CheckBoxStyle {
			get { return checkBoxStyle; }
			set {
				checkBoxStyle = value;
				AutoCheck = value != eCheckBoxStyle.RadioButton;
			}
		}

		protected override void OnClick(EventArgs e) {
			if (checkBoxStyle == eCheckBoxStyle.RadioButton) {
				Checked = true;
			}
			base.OnClick(e);
		}

		protected override void OnCheckedChanged(EventArgs e) {
			if (Checked && checkBoxStyle == eCheckBoxStyle.RadioButton && Parent != null) {
				foreach (Control sibling in Parent.Controls) {
					CheckBoxX other = sibling as CheckBoxX;
					if (other != null && other != this && other.checkBoxStyle == eCheckBoxStyle.RadioButton) {
						other.Checked = false;
					}
				}
			}
			base.OnCheckedChanged(e);
		}
	}

	public class ListViewEx : ListView {
	}

	/// <summary>
	/// A panel whose caption is its Text, drawn in a title box above its children. It adds no
	/// child controls of its own.
	/// </summary>
	public class GroupPanel : Panel {
		private bool drawTitleBox = true;

		public GroupPanel() {
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public Color CanvasColor { get; set; }

		public eDotNetBarStyle ColorSchemeStyle { get; set; }

		public bool DrawTitleBox {
			get { return drawTitleBox; }
			set {
				drawTitleBox = value;
				UpdateTitle();
			}
		}

		private bool HasTitle {
			get { return drawTitleBox && !String.IsNullOrEmpty(Text); }
		}

		private void UpdateTitle() {
			Padding = new Padding(1, HasTitle ? Font.Height + 6 : 1, 1, 1);
			Invalidate();
		}

		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			UpdateTitle();
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
			if (HasTitle) {
				TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 0, Width - 8, Padding.Top), ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			}
		}
	}

	/// <summary>
	/// A progress bar: Value is kept within Minimum and Maximum, ProgressType switches between a
	/// normal and a marquee bar, and with TextVisible its Text is drawn over the bar.
	/// </summary>
	public class ProgressBarX : ProgressBar {
		private const int WM_PAINT = 0x000F;
		private eProgressItemType progressType;

		public eProgressItemType ProgressType {
			get { return progressType; }
			set {
				progressType = value;
				Style = value == eProgressItemType.Marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
			}
		}

		public bool TextVisible { get; set; }

		public new int Value {
			get { return base.Value; }
			set { base.Value = Math.Min(Maximum, Math.Max(Minimum, value)); }
		}

		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void WndProc(ref Message m) {
			base.WndProc(ref m);
			if (m.Msg == WM_PAINT && TextVisible && !String.IsNullOrEmpty(Text)) {
				using (Graphics graphics = CreateGraphics()) {
					TextRenderer.DrawText(graphics, Text, Font, ClientRectangle, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
				}
			}
		}
	}

	public class ReflectionImage : PictureBox {
	}

	public class ReflectionLabel : Label {
	}

	public class DataGridViewX : DataGridView {
	}

	public class Slider : TrackBar {
	}
}
