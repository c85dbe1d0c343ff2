// Stand-in for DevComponents DotNetBar's DevComponents.Editors.ComboItem: only created by the code.
namespace DevComponents.Editors {
	public class ComboItem {
	}
}
