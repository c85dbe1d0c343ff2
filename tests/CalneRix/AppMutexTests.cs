/*
 * Checks that AppMutex holds a name once: GetMutex gives null while the name is held, IsRunning
 * reports the hold, and Dispose frees the name for a new GetMutex.
 */
using MelvaTec;
using NUnit.Framework;

namespace Tests.CalneRix {
	[TestFixture]
	public class AppMutexTests {
		[Test]
		public void ANameIsHeldOnceUntilItsMutexIsDisposed() {
			Assert.That(AppMutex.IsRunning("AppMutexTest"), Is.False);
			AppMutex mutex = AppMutex.GetMutex("AppMutexTest");
			Assert.That(mutex, Is.Not.Null);
			Assert.That(AppMutex.GetMutex("AppMutexTest"), Is.Null);
			Assert.That(AppMutex.IsRunning("AppMutexTest"), Is.True);
			mutex.Dispose();
			Assert.That(AppMutex.IsRunning("AppMutexTest"), Is.False);
			using (AppMutex again = AppMutex.GetMutex("AppMutexTest"))
				Assert.That(again, Is.Not.Null);
		}
	}
}
