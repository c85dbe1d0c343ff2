/// <summary>
/// The kinds of evaluation and the handler shapes for loading and reactivating a licence.
/// </summary>
public partial class LicenseManager {
	/// <summary>
	/// How Evaluation_Time is counted: in days since the first start, or in minutes of running.
	/// </summary>
	public enum EvaluationType {
		Trial_Days,
		Runtime_Minutes
	}

	public delegate void LoadLicenseEventHandler(byte[] license);

	public delegate bool ReactivateLicenseEventHandler(string code);
}
