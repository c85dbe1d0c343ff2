/*
 * Checks how LicensingModule reads the static LicenseManager fields for trial days, expiry date
 * and license state. Those fields are shared by the whole process, so the TearDown puts them back
 * to unlicensed and unlocked after each test.
 */
using System;
using MelvaTec;
using NUnit.Framework;

namespace Tests.MelvaTec {
	[NonParallelizable]
	public class LicensingTests {
		[TearDown]
		public void ResetState() {
			LicenseManager.Licensed = false;
			LicenseManager.Evaluation_Lock_Enabled = false;
			LicenseManager.Expiration_Date_Lock_Enable = false;
			LicenseManager.Evaluation_Time = 0;
			LicenseManager.Evaluation_Time_Current = 0;
		}

		[Test]
		public void UsedUpTrialStopsTheProgramUntilLicensed() {
			LicensingModule licensing = new LicensingModule();
			LicenseManager.Evaluation_Lock_Enabled = true;
			LicenseManager.Evaluation_Time = 30;
			LicenseManager.Evaluation_Time_Current = 12;
			Assert.IsTrue(licensing.IsTrial);
			Assert.IsTrue(licensing.CanRun);
			// 30 trial days with 12 used leaves 18, so the expiry date is today plus 18.
			Assert.AreEqual(DateTime.Today.AddDays(18), licensing.ExpirationDate);

			LicenseManager.Evaluation_Time_Current = 30;
			// Used days equal to the trial days means the trial is used up.
			Assert.IsFalse(licensing.CanRun);

			LicenseManager.Licensed = true;
			// A license lets the program run even with the trial used up.
			Assert.IsTrue(licensing.CanRun);
		}

		[Test]
		public void PassedExpirationDateStopsTheProgram() {
			LicensingModule licensing = new LicensingModule();
			LicenseManager.Expiration_Date_Lock_Enable = true;
			LicenseManager.Expiration_Date = DateTime.Now.AddMinutes(-1);
			Assert.IsFalse(licensing.CanRun);
		}

		[Test]
		public void ALicenceFileWithoutTheLicensingRuntimeLicensesNothing() {
			LicenseManager.LoadLicense(new byte[] { 1, 2, 3 });
			Assert.IsFalse(LicenseManager.Licensed);
		}
	}
}
