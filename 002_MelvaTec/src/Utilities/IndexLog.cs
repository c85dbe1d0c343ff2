namespace MelvaTec.Utilities {
	/// <summary>
	/// The log of how long gathering and indexing the guide data take.
	/// </summary>
	public class IndexLog {
		public void InfoFormat(string format, params object[] args) {
			Log.WriteLine(format, args);
		}
	}
}
