// Stand-in for DevComponents DotNetBar's enumerations: the values the code uses, plus the default value where the
// code relies on one (eOrientation.Horizontal, eHorizontalItemsAlignment.Left, eProgressItemType.Standard = 0).
namespace DevComponents.DotNetBar {
	/// <summary>Colour scheme of a ButtonX; cosmetic here.</summary>
	public enum eButtonColor {
		OrangeWithBackground
	}

	/// <summary>Visual style of items and controls; cosmetic here.</summary>
	public enum eDotNetBarStyle {
		Office2007
	}

	/// <summary>Kind of ProgressBarX. Standard stays 0: ProgressInfo's default is copied to the bar.</summary>
	public enum eProgressItemType {
		Standard,
		Marquee
	}

	/// <summary>Look of a CheckBoxX: a check box, or one of a group of radio buttons.</summary>
	public enum eCheckBoxStyle {
		CheckBox,
		RadioButton
	}

	/// <summary>Direction in which an ItemContainer lays out its items; Horizontal by default.</summary>
	public enum eOrientation {
		Horizontal,
		Vertical
	}

	/// <summary>How a ButtonItem shows its image and text; every button here shows both.</summary>
	public enum eButtonStyle {
		ImageAndText
	}

	/// <summary>Where a horizontal ItemContainer puts its items when it has room to spare.</summary>
	public enum eHorizontalItemsAlignment {
		Left,
		Right
	}

	/// <summary>Kind of Bar; cosmetic here.</summary>
	public enum eBarType {
		StatusBar
	}

	/// <summary>Side a Bar is docked to; its DockSite places it.</summary>
	public enum eDockSide {
		Bottom
	}
}
