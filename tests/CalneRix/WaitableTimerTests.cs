/*
 * Checks a timer that raises Tick once a set clock time is reached. A past target fires at once
 * and clears IsWaiting, and each WaitFor call replaces the target set before it.
 */
using System;
using System.Threading;
using MelvaTec;
using NUnit.Framework;

namespace Tests.CalneRix {
	[TestFixture]
	public class WaitableTimerTests {
		[Test]
		public void APastTimeFiresAtOnceAndArmingAgainReplacesTheTarget() {
			using (WaitableTimer timer = new WaitableTimer())
			using (AutoResetEvent ticked = new AutoResetEvent(false)) {
				timer.Tick += delegate { ticked.Set(); };
				timer.WaitFor(DateTime.Now.AddHours(1));
				Assert.That(timer.IsWaiting, Is.True);
				timer.WaitFor(DateTime.Now.AddMinutes(-5));
				Assert.That(ticked.WaitOne(2000), Is.True);
				Assert.That(timer.IsWaiting, Is.False);

				// A target 600 ms ahead lets the last assertion confirm that Tick did not come
				// before that time.
				DateTime soon = DateTime.Now.AddMilliseconds(600);
				timer.WaitFor(soon);
				Assert.That(timer.TargetTime, Is.EqualTo(soon));
				Assert.That(ticked.WaitOne(3000), Is.True);
				Assert.That(DateTime.Now, Is.GreaterThanOrEqualTo(soon));
			}
		}
	}
}
