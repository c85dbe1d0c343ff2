/*
 * Checks that SerialiseToString gives one token without spaces or quotes that Parse reads back as
 * equal, with the same hash, that bandwidth counts in equality, and that Parse rejects a bare
 * frequency.
 */
using System;
using NorveRa;
using NUnit.Framework;

namespace Tests.NorveRa {
	[TestFixture]
	public class TuningInfoTests {
		[Test]
		public void ASerialisedTuningIsOneTokenThatReadsBackEqual() {
			TuningInfo tuning = new TuningInfo(506000, 8);
			string text = tuning.SerialiseToString();
			Assert.That(text, Does.Not.Contain(" ").And.Not.Contain("\""));
			TuningInfo copy = TuningInfo.Parse(text);
			Assert.That(copy, Is.EqualTo(tuning));
			Assert.That(copy.GetHashCode(), Is.EqualTo(tuning.GetHashCode()));
			Assert.That(new TuningInfo(506000, 7), Is.Not.EqualTo(tuning));
		}

		[Test]
		public void ParseRejectsWhatSerialiseToStringDoesNotWrite() {
			Assert.Throws<FormatException>(() => TuningInfo.Parse("506000"));
		}
	}
}
