/*
 * Checks that a SubmitErrors value set on one ErrorHandlingModule, including false and null, is
 * what a new instance reads.
 */
using MelvaTec.Modules;
using NUnit.Framework;

namespace Tests.MelvaTec {
	public class ProgramRegistryTests {
		[Test]
		public void SubmitErrorsKeepsYesNoAndAskEachTime() {
			ErrorHandlingModule errors = new ErrorHandlingModule();
			errors.SubmitErrors = false;
			Assert.AreEqual(false, new ErrorHandlingModule().SubmitErrors);
			errors.SubmitErrors = null;
			Assert.IsNull(new ErrorHandlingModule().SubmitErrors);
		}
	}
}
