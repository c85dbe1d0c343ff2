using System;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec.Forms;

namespace MelvaTec {
	/// <summary>
	/// Checks the licence and the trial at start. The state comes from LicenseManager alone: a
	/// licence counts only once LicenseManager says Licensed, and an enabled evaluation or
	/// expiration lock that has run out stops the program.
	/// </summary>
	public class LicensingModule : IModule {
		public LicensingModule() {
		}

		/// <summary>
		/// End of the licence or the trial. A day-counted trial ends its remaining days from
		/// today.
		/// </summary>
		public DateTime ExpirationDate {
			get {
				if (!LicenseManager.Licensed && LicenseManager.Evaluation_Lock_Enabled && LicenseManager.Evaluation_Type == LicenseManager.EvaluationType.Trial_Days) {
					return DateTime.Today.AddDays(LicenseManager.Evaluation_Time - LicenseManager.Evaluation_Time_Current);
				}
				return LicenseManager.Expiration_Date;
			}
		}

		/// <summary>
		/// True while unlicensed with an evaluation or expiration lock in force.
		/// </summary>
		public bool IsTrial {
			get { return !LicenseManager.Licensed && (LicenseManager.Evaluation_Lock_Enabled || LicenseManager.Expiration_Date_Lock_Enable); }
		}

		/// <summary>
		/// True when a lock in force has run out: the evaluation time is used up or the
		/// expiration date has passed.
		/// </summary>
		public bool IsExpired {
			get {
				if (LicenseManager.Licensed) {
					return false;
				}
				if (LicenseManager.Evaluation_Lock_Enabled && LicenseManager.Evaluation_Time_Current >= LicenseManager.Evaluation_Time) {
					return true;
				}
				return LicenseManager.Expiration_Date_Lock_Enable && LicenseManager.Expiration_Date <= DateTime.Now;
			}
		}

		/// <summary>
		/// Whether the program may run: licensed, or not expired.
		/// </summary>
		public bool CanRun {
			get { return LicenseManager.Licensed || !IsExpired; }
		}

		/// <summary>
		/// An expired program asks for a licence file; a running trial says how long it has
		/// left.
		/// </summary>
		public void Initialise() {
			// The splash stays on top of every window, so it goes before either dialog (an expired
			// program is a trial too) is shown.
			if (IsTrial) {
				SplashScreen.HideSplash();
			}
			if (IsExpired) {
				ShowRegistrationForm(true);
			} else if (IsTrial) {
				using (TrialPopup popup = new TrialPopup()) {
					popup.Mode = TrialMode.Trial;
					popup.ShowDialog(MainForm.Current);
				}
			}
		}

		public void Shutdown() {
		}

		/// <summary>
		/// (Not used)
		/// </summary>
		public Control GetConfig() {
			return null;
		}

		/// <summary>
		/// Lets the user choose a licence file and hands it to LicenseManager; tells the user when
		/// the file is missing or not accepted.
		/// </summary>
		public void ShowRegistrationForm() {
			ShowRegistrationForm(false);
		}

		private void ShowRegistrationForm(bool isEvaluationComplete) {
			using (RegistrationForm form = new RegistrationForm()) {
				form.IsEvaluationComplete = isEvaluationComplete;
				if (form.ShowDialog(MainForm.Current) == DialogResult.OK) {
					if (!File.Exists(form.LicensePath)) {
						MessageBoxEx.Show("The licence file " + form.LicensePath + " does not exist.", "Register");
						return;
					}
					LicenseManager.LoadLicense(form.LicensePath);
					if (!LicenseManager.Licensed) {
						MessageBoxEx.Show("The licence was not accepted.", "Register");
					}
				}
			}
		}
	}
}
