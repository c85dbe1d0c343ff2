/*
 * Holds licence and evaluation state as static fields behind plain get/set properties, with
 * defaults set by the static constructor. Nothing here checks or enforces those values. Four
 * operations (invalidate, check a confirmation code, load, reactivate) only forward to handlers
 * subscribed through matching events. Without a subscriber they return an empty string or false,
 * or do nothing.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds the licence and evaluation state of the program
/// </summary>
public partial class LicenseManager {
	private static bool licensed;
	private static bool eva_lock;
	private static bool date_lock;
	private static bool uses_lock;
	private static bool instances_lock;
	private static bool hardware_lock;
	private static int eva_time;
	private static int eva_time_current;
	private static string hid;
	private static string lhid;
	private static int uses;
	private static int instances;
	private static int uses_current;
	private static EvaluationType eva_type;
	private static DateTime license_exp_date;
	private static SortedList key_n_value;
	private static byte[] lic;
	private static InvalidateLicenseEventHandler invalidateLicenseHandler;
	private static CheckConfirmationCodeEventHandler checkConfirmationCodeHandler;
	private static LoadLicenseEventHandler loadLicenseHandler;
	private static ReactivateLicenseEventHandler reactivateLicenseHandler;

	/// <summary>
	/// The private constructor prevents instances, since every member is static.
	/// </summary>
	private LicenseManager() {
	}

	/// <summary>
	/// Defaults are: not licensed, all locks off, one use, zero instances and a trial-days
	/// evaluation, with an empty key list and licence.
	/// </summary>
	static LicenseManager() {
		licensed = false;
		eva_lock = false;
		date_lock = false;
		uses_lock = false;
		instances_lock = false;
		hardware_lock = false;
		eva_time = 0;
		eva_time_current = 0;
		hid = "####-####-####-####-####";
		lhid = "####-####-####-####-####";
		uses = 1;
		instances = 0;
		uses_current = 1;
		eva_type = EvaluationType.Trial_Days;
		// The default expiry is the moment the type is first initialised.
		license_exp_date = DateTime.Now;
		key_n_value = new SortedList();
		lic = new byte[0];
	}

	public static event InvalidateLicenseEventHandler InvalidateLicenseEvent {
		// Synchronized on a static accessor locks the type itself, so concurrent subscribes and
		// unsubscribes cannot lose a handler when delegates are combined.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { invalidateLicenseHandler += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { invalidateLicenseHandler -= value; }
	}

	public static string InvalidateLicense() {
		if (invalidateLicenseHandler != null) {
			// With several subscribers, the multicast call returns only the last handler's string.
			return invalidateLicenseHandler();
		}
		return "";
	}

	public static event CheckConfirmationCodeEventHandler CheckConfirmationCodeEvent {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { checkConfirmationCodeHandler += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { checkConfirmationCodeHandler -= value; }
	}

	public static bool CheckConfirmationCode(string harwareID, string confirmationCode) {
		// The && makes the result false when nobody has subscribed; with several handlers, only
		// the last one's answer counts.
		return checkConfirmationCodeHandler != null && checkConfirmationCodeHandler(harwareID, confirmationCode);
	}

	public static event LoadLicenseEventHandler LoadLicenseEvent {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { loadLicenseHandler += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { loadLicenseHandler -= value; }
	}

	public static void LoadLicense(byte[] license) {
		if (loadLicenseHandler != null) {
			loadLicenseHandler(license);
		}
	}

	public static event ReactivateLicenseEventHandler ReactivateLicenseEvent {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { reactivateLicenseHandler += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { reactivateLicenseHandler -= value; }
	}

	public static bool ReactivateLicense(string code) {
		return reactivateLicenseHandler != null && reactivateLicenseHandler(code);
	}

	/// <summary>
	/// The handler is checked first, so the file is not opened when nobody would receive its bytes.
	/// </summary>
	public static void LoadLicense(string filename) {
		if (loadLicenseHandler != null) {
			FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
			// The buffer is sized to the whole file, which is read in a single call.
			byte[] data = new byte[stream.Length];
			stream.Read(data, 0, data.Length);
			stream.Close();
			// Passes the bytes to the array overload, which checks the handler again before
			// calling it.
			LoadLicense(data);
		}
	}

	public static bool Licensed {
		get { return licensed; }
		set { licensed = value; }
	}

	public static string HardwareID {
		get { return hid; }
		set { hid = value; }
	}

	public static string License_HardwareID {
		get { return lhid; }
		set { lhid = value; }
	}

	public static bool Evaluation_Lock_Enabled {
		get { return eva_lock; }
		set { eva_lock = value; }
	}

	public static bool Expiration_Date_Lock_Enable {
		get { return date_lock; }
		set { date_lock = value; }
	}

	public static bool Number_Of_Uses_Lock_Enable {
		get { return uses_lock; }
		set { uses_lock = value; }
	}

	public static bool Number_Of_Instances_Lock_Enable {
		get { return instances_lock; }
		set { instances_lock = value; }
	}

	public static bool Hardware_Lock_Enabled {
		get { return hardware_lock; }
		set { hardware_lock = value; }
	}

	public static int Evaluation_Time {
		get { return eva_time; }
		set { eva_time = value; }
	}

	public static int Evaluation_Time_Current {
		get { return eva_time_current; }
		set { eva_time_current = value; }
	}

	public static int Number_Of_Uses_Current {
		get { return uses_current; }
		set { uses_current = value; }
	}

	public static int Number_Of_Uses {
		get { return uses; }
		set { uses = value; }
	}

	public static int Number_Of_Instances {
		get { return instances; }
		set { instances = value; }
	}

	public static EvaluationType Evaluation_Type {
		get { return eva_type; }
		set { eva_type = value; }
	}

	/// <summary>
	/// Returns the stored array itself, so changing its bytes changes the held licence.
	/// </summary>
	public static byte[] License {
		get { return lic; }
		set { lic = value; }
	}

	public static DateTime Expiration_Date {
		get { return license_exp_date; }
		set { license_exp_date = value; }
	}

	/// <summary>
	/// The list is shared by reference; entries a caller adds go straight into the held state.
	/// </summary>
	public static SortedList KeyValueList {
		get { return key_n_value; }
		set { key_n_value = value; }
	}

	public delegate bool CheckConfirmationCodeEventHandler(string harwareID, string confirmationCode);

	public delegate string InvalidateLicenseEventHandler();
}
