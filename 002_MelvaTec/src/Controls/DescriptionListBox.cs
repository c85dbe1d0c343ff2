using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Drawing;
using MelvaTec.Utilities;

namespace MelvaTec.Controls {
	/// <summary>
	/// A ListBox that is capable of rendering description captions
	/// that appear relative to the select
	/// </summary>
	/// <remarks>
	/// The DescriptionListBox class can be used to overcome the limitation of the Windows
	/// <see cref="ListBox"/> control that prevents the inclusion of description text or
	/// other descriptive material to be included with a selection.
	/// 
	/// However, I will redirect you to the follow page which contains an assortment of
	/// DescriptionListBox implementations and the considerations that should be taken when
	/// deciding which implementation to use:
	/// <see href="http://www.codeproject.com/useritems/DescriptionListBox.asp"/>
	/// </remarks>
	public class DescriptionListBox : ListBox {
		private int boundsY;
		/// <summary>
		/// -1 means no item is under the mouse. ListBox indices start at 0, so this value never
		/// names a real item.
		/// </summary>
		private int hotIndex = -1;
		/// <summary>
		/// Indent in pixels for the description line under an item's text.
		/// </summary>
		private const int DescriptionIndent = 14;
		/// <summary>
		/// Spacing in pixels around each item. Measuring and drawing must use the same value, or
		/// the hit areas and the painted rows drift apart.
		/// </summary>
		private const int ItemMargin = 5;

		#region Constructors 

		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionListBox"/> class.
		/// </summary>
		public DescriptionListBox()
		{
			DrawMode = DrawMode.OwnerDrawVariable;
		}
		#endregion

		#region ListBox overrides

		/// <summary>
		/// Raises the <see cref="M:ListBox.MeasureItem"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MeasureItemEventArgs"/> that contains the event data.</param>
		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			e.ItemHeight = 2 * Font.Height + 2 * ItemMargin;
			base.OnMeasureItem(e);
		}

		/// <summary>
		/// Raises the <see cref="M:ListBox.DrawItem"/> event.
		/// </summary>
		/// <param name="e">A <see cref="DrawItemEventArgs"/> that contains the event data.</param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0 || e.Index >= Items.Count)
				return;
			bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
			if (e.Index == hotIndex && !selected)
				using (Brush brush = new SolidBrush(Color.FromArgb(255, 244, 204)))
					e.Graphics.FillRectangle(brush, e.Bounds);
			DescriptionItem item = Items[e.Index] as DescriptionItem;
			Rectangle bounds = Rectangle.Inflate(e.Bounds, -ItemMargin, -ItemMargin);
			using (Font bold = new Font(Font, FontStyle.Bold))
				TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), bold, bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.SingleLine);
			if (item != null)
				TextRenderer.DrawText(e.Graphics, item.Description, Font, new Rectangle(bounds.X + DescriptionIndent, bounds.Y + Font.Height, bounds.Width - DescriptionIndent, Font.Height), selected ? e.ForeColor : SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}

		/// <summary>
		/// Raises the <see cref="E:MouseMove"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int index = IndexFromPoint(e.Location);
			if (index != hotIndex)
			{
				hotIndex = index;
				Invalidate();
			}
        }

		/// <summary>
		/// Raises the <see cref="M:Control.OnMouseLeave"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:EventArgs"/> that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hotIndex = -1;
			Invalidate();
        }
		#endregion

		#region ScrollBar Handling

		/// <summary>
		/// Handles the VerticalScroll event of the control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void control_VerticalScroll(object sender, EventArgs args)
		{
        }
		#endregion

		#region Nested Classes

		/// <summary>
		/// Adds an item to the list
		/// </summary>
		public void Add(DescriptionItem item) {
			Items.Add(item);
		}

		/// <summary>
		/// Whether the items are kept sorted by their text
		/// </summary>
		public bool SorterEnabled {
			get { return Sorted; }
			set { Sorted = value; }
		}

		/// <summary>
		/// Represents the item that is displayed within 
		/// a <see cref="DescriptionListBox"/> instance.
		/// </summary>
		/// <remarks>
		/// This class can be inherited should you need to
		/// allow your listbox items to be of a certain type.
		/// </remarks>
		public class DescriptionItem {
			/// <summary>
			/// Text and description are stored separately so the list box can lay out the caption
			/// and its description line apart.
			/// </summary>
			private string text;
			private string description;

			/// <summary>
			/// Initializes a new instance of the <see cref="DescriptionItem"/> class.
			/// </summary>
			public DescriptionItem()
			{
			}

			/// <summary>
			/// Gets or sets the textual content of the item.
			/// </summary>
			/// <value>A <see cref="String"/> that represents the textual content of the item.</value>
			public string Text {
				get { return text; }
				set { text = value; }
			}

			/// <summary>
			/// Gets or sets the description of the item.
			/// </summary>
			/// <value>A <see cref="String"/> that represents the textual description of the item.</value>
			public string Description {
				get { return description; }
				set { description = value; }
			}

			/// <summary>
			/// The list box shows and sorts an item by its text.
			/// </summary>
			public override string ToString()
			{
				return Text;
			}
		}

		/// <summary>
		/// A descriptive list box item that holds some kind of strongly typed value.
		/// </summary>
		public class TypeDescriptionItem : DescriptionItem {
			/// <summary>
			/// An item carries a Type, an arbitrary value, or a caption with a value, matching the
			/// three constructors. Code that reads the item should expect either of the first two
			/// to be unset.
			/// </summary>
			private Type type;
			private object _value;

			/// <summary>
			/// Initializes a new instance of the <see cref="TypeDescriptionItem"/> class.
			/// </summary>
			/// <param name="type">The type.</param>
			public TypeDescriptionItem(Type type)
			{
				this.type = type;
				Text = NameAttribute.GetName(type);
				DescriptionAttribute[] attributes = (DescriptionAttribute[])type.GetCustomAttributes(typeof(DescriptionAttribute), false);
				Description = attributes.Length == 0 ? "" : attributes[0].Description;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="TypeDescriptionItem"/> class.
			/// </summary>
			/// <param name="value">The value.</param>
			public TypeDescriptionItem(object value)
			{
				_value = value;
				Text = value.ToString();
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="TypeDescriptionItem"/> class.
			/// </summary>
			/// <param name="text">The text.</param>
			/// <param name="value">The value.</param>
			public TypeDescriptionItem(string text, object value)
			{
				Text = text;
				_value = value;
			}

			/// <summary>
			/// Gets or sets the type represented by the item.
			/// </summary>
			/// <value>The type represented by the item.</value>
			public Type Type {
				get { return type; }
				set { type = value; }
			}

			/// <summary>
			/// Gets or sets the value represented by the item.
			/// </summary>
			/// <value>The value represented by the item.</value>
			public object Value {
				get { return _value; }
				set { _value = value; }
			}
		}
		#endregion
	}
}
