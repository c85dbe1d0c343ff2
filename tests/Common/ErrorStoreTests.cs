/*
 * Exercises the error and user-log tables through the static Log API, against the database that
 * new DB() opens. Each test starts with the Errors table emptied. Rows are written with WriteError
 * or ErrorItem.Save, read back with GetItems, and removed with DeleteItems and Delete.
 */
using System;
using System.Collections.Generic;
using MelvaTec;
using NUnit.Framework;

namespace Tests.Common {
	[TestFixture]
	public class ErrorStoreTests {
		[SetUp]
		public void EmptyTheStore() {
			new DB().ExecuteNonQuery("DELETE FROM Errors");
		}

		/// <summary>
		/// Throws and catches so that the exception carries a real stack trace naming this method,
		/// which the first test looks for, plus an inner exception.
		/// </summary>
		private static Exception Thrown(string message) {
			try {
				throw new InvalidOperationException(message, new ArgumentException("inner cause"));
			} catch (Exception e) {
				return e;
			}
		}

		[Test]
		public void WriteErrorStoresARowThatGetItemsReturns() {
			Log.WriteError(Thrown("outer"), "failed {0}", 7);

			List<Log.ErrorItem> items = Log.ErrorItem.GetItems();
			Assert.That(items, Has.Count.EqualTo(1));
			// The format string and its argument are combined before storing, so "failed {0}" with
			// 7 becomes "failed 7".
			Assert.That(items[0].Message, Is.EqualTo("failed 7"));
			Assert.That(items[0].ExceptionType, Is.EqualTo(typeof(InvalidOperationException).FullName));
			Assert.That(items[0].ExceptionMessage, Is.EqualTo("outer"));
			StringAssert.Contains("Thrown", items[0].StackTrace);
			StringAssert.Contains("inner cause", items[0].InnerExceptions);
			Assert.That(Log.GetErrorCount(), Is.EqualTo(1));
		}

		[Test]
		public void OldestTimeThrowsOnAnEmptyStore() {
			Assert.Throws<InvalidOperationException>(() => Log.GetOldestErrorTime());
		}

		[Test]
		public void DeleteItemsRemovesTheOldestAndDeleteOne() {
			DateTime start = DateTime.Now.AddHours(-3);
			for (int i = 0; i < 3; i++) {
				Log.ErrorItem item = new Log.ErrorItem(Thrown("e" + i), "m" + i);
				item.Time = start.AddHours(i);
				item.Save();
			}
			Assert.That(Log.GetOldestErrorTime(), Is.EqualTo(start).Within(TimeSpan.FromSeconds(1)));

			// The three rows are an hour apart, starting three hours ago, so deleting two removes
			// the e0 and e1 rows and leaves only m2.
			Log.ErrorItem.DeleteItems(2);
			List<Log.ErrorItem> left = Log.ErrorItem.GetItems();
			Assert.That(left.ConvertAll(e => e.Message), Is.EqualTo(new[] { "m2" }));

			Log.ErrorItem.Delete(left[0]);
			Assert.That(Log.GetErrorCount(), Is.EqualTo(0));
		}

		[Test]
		public void UserLogsComeNewestFirstAndCanExcludeAUser() {
			new DB().ExecuteNonQuery("DELETE FROM Logs");
			Log.SaveLog("alice", "first");
			// The pause gives the second row a later time, so the newest-first order is certain.
			System.Threading.Thread.Sleep(20);
			Log.SaveLog("bob", "second");

			List<Log.UserLog> all = Log.UserLog.GetAll();
			Assert.That(all.ConvertAll(l => l.Log), Is.EqualTo(new[] { "second", "first" }));
			Assert.That(Log.UserLog.GetAllExcludeUser("bob").ConvertAll(l => l.User), Is.EqualTo(new[] { "alice" }));
		}
	}
}
