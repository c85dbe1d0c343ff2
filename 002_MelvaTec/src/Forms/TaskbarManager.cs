namespace MelvaTec.Forms {
	/// <summary>
	/// The progress shown for the program's window: in the main window's status bar.
	/// </summary>
	public class TaskbarManager {
		private static readonly TaskbarManager instance = new TaskbarManager();

		private TaskbarManager() {
		}

		public static TaskbarManager Instance {
			get { return instance; }
		}
	}
}
