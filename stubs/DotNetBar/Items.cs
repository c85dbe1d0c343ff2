// Stand-in for DevComponents DotNetBar's items (BaseItem, SubItemsCollection, ButtonItem, Office2007StartButton,
// RibbonTabItem, ItemContainer, LabelItem, TextBoxItem, ComboBoxItem, ControlContainerItem, QatCustomizeItem): each item shows itself as
// a real WinForms control (ItemViews.cs) inside the bar, ribbon, container or popup that holds it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	/// <summary>
	/// An item of a bar, ribbon, container or menu. Its control is made on first use and follows
	/// the item's state; the collection holding it is told of every change so it lays out again.
	/// </summary>
	public class BaseItem : Component {
		private readonly SubItemsCollection subItems = new SubItemsCollection();
		private string text = "";
		private bool visible = true;
		private bool enabled = true;
		private bool stretch;
		private Control view;

		/// <summary>The collection this item was last added to.</summary>
		internal SubItemsCollection Owner;

		public string Name { get; set; }

		public object Tag { get; set; }

		public eDotNetBarStyle Style { get; set; }

		public string Text {
			get { return text; }
			set {
				text = value ?? "";
				Changed();
			}
		}

		public bool Visible {
			get { return visible; }
			set {
				visible = value;
				Changed();
			}
		}

		public bool Enabled {
			get { return enabled; }
			set {
				enabled = value;
				Changed();
			}
		}

		/// <summary>A stretched item takes the room its bar has to spare.</summary>
		public bool Stretch {
			get { return stretch; }
			set {
				stretch = value;
				Changed();
			}
		}

		public SubItemsCollection SubItems {
			get { return subItems; }
		}

		public event EventHandler Click;

		public event EventHandler DoubleClick;

		public void Refresh() {
			if (view != null) {
				view.Refresh();
			}
		}

		/// <summary>The control showing this item, or null for items that show nothing.</summary>
		internal Control View {
			get {
				if (view == null) {
					view = CreateView();
					if (view != null) {
						UpdateView(view);
					}
				}
				return view;
			}
		}

		internal virtual Control CreateView() {
			return null;
		}

		internal virtual void UpdateView(Control control) {
			control.Enabled = enabled;
			control.Invalidate();
		}

		/// <summary>Keeps the text typed into the item's own control without touching the control.</summary>
		internal void SetTypedText(string value) {
			text = value ?? "";
		}

		internal void Changed() {
			if (view != null) {
				UpdateView(view);
			}
			if (Owner != null) {
				Owner.NotifyChanged();
			}
		}

		internal virtual void OnViewClick(Control control) {
		}

		internal void OnClick() {
			if (Click != null) {
				Click(this, EventArgs.Empty);
			}
		}

		internal void OnDoubleClick() {
			if (DoubleClick != null) {
				DoubleClick(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// The ordered items of a bar, ribbon or item. An item may be removed and added again.
	/// </summary>
	public class SubItemsCollection : CollectionBase {
		/// <summary>Raised when an item is added or removed, or an item in it changes.</summary>
		internal event EventHandler Changed;

		public BaseItem this[string name] {
			get {
				foreach (BaseItem item in InnerList) {
					if (item.Name == name) {
						return item;
					}
				}
				throw new ArgumentException("No item is named " + name, "name");
			}
		}

		public int Add(BaseItem item) {
			return List.Add(item);
		}

		public void AddRange(BaseItem[] items) {
			foreach (BaseItem item in items) {
				Add(item);
			}
		}

		public void Insert(int index, BaseItem item) {
			List.Insert(index, item);
		}

		internal void NotifyChanged() {
			if (Changed != null) {
				Changed(this, EventArgs.Empty);
			}
		}

		protected override void OnInsertComplete(int index, object value) {
			((BaseItem)value).Owner = this;
			NotifyChanged();
		}

		protected override void OnRemoveComplete(int index, object value) {
			NotifyChanged();
		}

		protected override void OnClearComplete() {
			NotifyChanged();
		}
	}

	/// <summary>
	/// A clickable button. With sub-items a click opens them in a popup instead.
	/// </summary>
	public class ButtonItem : BaseItem {
		private bool isChecked;
		private Image image;
		private ItemPopup popup;

		public eButtonStyle ButtonStyle { get; set; }

		public bool CheckOnClick { get; set; }

		public bool Checked {
			get { return isChecked; }
			set {
				isChecked = value;
				OnCheckedChanged();
			}
		}

		public Image Image {
			get { return image; }
			set {
				image = value;
				Changed();
			}
		}

		/// <summary>Raised each time before the sub-items are shown.</summary>
		public event PopupOpenEventHandler PopupOpen;

		/// <summary>The sub-items by name, as the code looks up the debug menu's buttons (DebugModule).</summary>
		public SubItemsCollection Tags {
			get { return SubItems; }
		}

		internal void SetChecked(bool value) {
			isChecked = value;
		}

		internal virtual void OnCheckedChanged() {
			Changed();
		}

		internal override Control CreateView() {
			return new ItemButton(this);
		}

		internal override void OnViewClick(Control control) {
			if (SubItems.Count > 0) {
				TogglePopup(control);
				return;
			}
			ItemPopup.CloseAll();
			if (CheckOnClick) {
				Checked = !Checked;
			}
			OnClick();
		}

		private void TogglePopup(Control control) {
			if (popup != null && popup.Visible) {
				popup.CloseWithChildren();
				return;
			}
			if (PopupOpen != null) {
				PopupOpen(this, new PopupOpenEventArgs());
			}
			if (popup == null) {
				popup = new ItemPopup(SubItems);
			}
			popup.Open(control);
		}
	}

	/// <summary>The application (File) button of a ribbon; its sub-items are the application menu.</summary>
	public class Office2007StartButton : ButtonItem {
		public bool AutoExpandOnClick { get; set; }

		public bool CanCustomize { get; set; }
	}

	/// <summary>A ribbon tab: checking it shows its Panel and hides the other tabs' panels.</summary>
	public class RibbonTabItem : ButtonItem {
		private RibbonPanel panel;

		public RibbonPanel Panel {
			get { return panel; }
			set {
				panel = value;
				Changed();
			}
		}

		internal override void OnCheckedChanged() {
			if (Checked && Owner != null) {
				foreach (BaseItem item in Owner) {
					RibbonTabItem tab = item as RibbonTabItem;
					if (tab != null && tab != this) {
						tab.SetChecked(false);
						tab.Changed();
					}
				}
			}
			Changed();
		}

		internal override void OnViewClick(Control control) {
			ItemPopup.CloseAll();
			Checked = true;
			OnClick();
		}
	}

	/// <summary>Lays out its sub-items in a row or (Vertical) a column.</summary>
	public class ItemContainer : BaseItem {
		private eOrientation layoutOrientation;
		private eHorizontalItemsAlignment horizontalItemAlignment;

		public eOrientation LayoutOrientation {
			get { return layoutOrientation; }
			set {
				layoutOrientation = value;
				Changed();
			}
		}

		public eHorizontalItemsAlignment HorizontalItemAlignment {
			get { return horizontalItemAlignment; }
			set {
				horizontalItemAlignment = value;
				Changed();
			}
		}

		internal override Control CreateView() {
			return new ItemStrip(SubItems, layoutOrientation == eOrientation.Vertical);
		}

		internal override void UpdateView(Control control) {
			ItemStrip strip = (ItemStrip)control;
			strip.Vertical = layoutOrientation == eOrientation.Vertical;
			strip.AlignRight = horizontalItemAlignment == eHorizontalItemsAlignment.Right;
			base.UpdateView(control);
			strip.FitSize();
		}
	}

	/// <summary>Plain text.</summary>
	public class LabelItem : BaseItem {
		internal override Control CreateView() {
			return new ItemButton(this);
		}
	}

	/// <summary>An editable text field; Text is what the user typed, and pressing Enter in it raises Click.</summary>
	public class TextBoxItem : BaseItem {
		internal override Control CreateView() {
			ItemTextBox box = new ItemTextBox();
			box.Text = Text;
			box.TextChanged += delegate { SetTypedText(box.Text); };
			box.KeyDown += delegate(object sender, KeyEventArgs e) {
				if (e.KeyCode == Keys.Enter) {
					e.SuppressKeyPress = true;
					ItemPopup.CloseAll();
					OnClick();
				}
			};
			return box;
		}

		internal override void UpdateView(Control control) {
			if (control.Text != Text) {
				control.Text = Text;
			}
			base.UpdateView(control);
		}
	}

	/// <summary>A drop-down list of items; LostFocus is raised when its list loses the focus.</summary>
	public class ComboBoxItem : BaseItem {
		private readonly ItemComboBox combo = new ItemComboBox();

		public ComboBoxItem() {
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.LostFocus += delegate(object sender, EventArgs e) {
				if (LostFocus != null) {
					LostFocus(this, e);
				}
			};
		}

		public ComboBox.ObjectCollection Items {
			get { return combo.Items; }
		}

		public object SelectedItem {
			get { return combo.SelectedItem; }
			set { combo.SelectedItem = value; }
		}

		public event EventHandler LostFocus;

		internal override Control CreateView() {
			return combo;
		}
	}

	/// <summary>Hosts a control of the code's own among the items.</summary>
	public class ControlContainerItem : BaseItem {
		public Control Control { get; set; }

		internal override Control CreateView() {
			return Control;
		}
	}

	/// <summary>The quick-access toolbar's customise button; shows nothing here.</summary>
	public class QatCustomizeItem : BaseItem {
	}
}
