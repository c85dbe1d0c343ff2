/*
 * Exercises stored recording plans. The first test saves a plan twice, finds it in LoadAll by
 * Equals, compares it field by field and through HasChanged, then deletes it. The second test
 * loads a second copy of one plan, showing that a status set through one copy reaches the other
 * only through storage and RefreshStatus.
 */
using System;
using System.Collections.Generic;
using CalneRix;
using NorveRa;
using NUnit.Framework;

namespace Tests.CalneRix {
	[TestFixture]
	public class PlannedRecordingTests {
		/// <summary>
		/// Each call makes a plan with a new Id, and its Target includes that Id in "N" form, so
		/// each plan gets its own file name; every other field is a fixed value.
		/// </summary>
		private static PlannedRecording NewPlan() {
			PlannedRecording plan = new PlannedRecording();
			plan.Target = "/tmp/plan" + plan.Id.ToString("N");
			plan.TuningInfo = new TuningInfo(530000, 8);
			plan.PmtPid = 4301;
			plan.StartTime = new DateTime(2030, 1, 2, 20, 0, 0);
			plan.StopTime = plan.StartTime.AddMinutes(90);
			plan.FileType = RecordingFileType.StreamBuffer;
			plan.Shutdown = ShutdownType.Hibernate;
			plan.ExtensionProperties["Channel"] = "Stand-in Films";
			return plan;
		}

		[Test]
		public void ASavedPlanLoadsBackWithItsPropertiesAndEqualsTheOriginalByItsId() {
			PlannedRecording plan = NewPlan();
			plan.Save();
			Assert.That(plan.IsDirty, Is.False);
			plan.ExtensionProperties["Channel"] = "Stand-in Sport";
			plan.IsCancelled = true;
			plan.Save();

			// The loaded plan is a different object, so it is found by Equals; the asserts below
			// show that it carries the values of the second save, not the first.
			PlannedRecording loaded = PlannedRecording.LoadAll().Find(p => p.Equals(plan));
			Assert.That(loaded, Is.Not.Null);
			Assert.That(loaded.HasChanged(plan), Is.False);
			Assert.That(loaded.ExtensionProperties["Channel"], Is.EqualTo("Stand-in Sport"));
			// A key that was never set reads as null rather than throwing.
			Assert.That(loaded.ExtensionProperties["Missing"], Is.Null);
			Assert.That(new object[] { loaded.TuningInfo, loaded.StopTime, loaded.FileType, loaded.Shutdown, loaded.IsCancelled },
				Is.EqualTo(new object[] { plan.TuningInfo, plan.StopTime, plan.FileType, plan.Shutdown, true }));
			// List.Contains calls Equals, so the loaded copy counts as the original.
			Assert.That(new List<PlannedRecording> { loaded }.Contains(plan), Is.True);

			loaded.StopTime = loaded.StopTime.AddMinutes(5);
			Assert.That(loaded.HasChanged(plan), Is.True);
			// A fresh NewPlan has the same field values apart from its Id and Target, yet it is
			// not equal, so equality goes by the Id.
			Assert.That(loaded.Equals(NewPlan()), Is.False);

			plan.Delete();
			Assert.That(PlannedRecording.LoadAll().Contains(plan), Is.False);
		}

		/// <summary>
		/// The service and a card helper hold different copies: what one sets the other reads after
		/// RefreshStatus. A plan that ended normally or was stopped is stored as Success.
		/// </summary>
		[Test]
		public void AStatusSetOnOneCopyIsReadByAnotherAndAFinishedPlanCountsAsSuccess() {
			PlannedRecording service = NewPlan();
			service.Save();
			PlannedRecording helper = PlannedRecording.LoadAll().Find(p => p.Equals(service));

			helper.SetStatus(RecordingStatus.NoData);
			Assert.That(service.Status, Is.EqualTo(RecordingStatus.Normal));
			service.RefreshStatus();
			Assert.That(service.Status, Is.EqualTo(RecordingStatus.NoData));

			helper.SetStatus(RecordingStatus.Stopped);
			service.Save();
			service.RefreshStatus();
			Assert.That(service.Status, Is.EqualTo(RecordingStatus.Success));
			service.Delete();
		}
	}
}
