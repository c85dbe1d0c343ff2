using DevComponents.DotNetBar;

namespace MelvaTec.Forms {
	/// <summary>
	/// The TV guide in a window of its own.
	/// </summary>
	public class GuideForm : Office2007Form {
		private static GuideForm current;

		/// <summary>
		/// The open guide window, or null.
		/// </summary>
		public static GuideForm Current {
			get { return current; }
			set { current = value; }
		}
	}
}
