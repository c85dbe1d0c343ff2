using System;
using System.Collections.Generic;
using System.Xml;
using MelvaTec;
using NorveRa;
using NUnit.Framework;

namespace Tests.NorveRa {
	[TestFixture]
	public class CardTests {
		[Test]
		public void DetectCardsListsTheTunerFilesCardsTypedFromTheirNames() {
			XmlNodeList expected = Air.Read().SelectNodes("/tuners/card");
			List<TVCard> cards = TVCard.DetectCards();
			Assert.That(cards.Count, Is.EqualTo(expected.Count));
			for (int i = 0; i < cards.Count; i++) {
				Assert.That(cards[i].Name, Is.EqualTo(((XmlElement)expected[i]).GetAttribute("name")));
				Assert.That(cards[i].DevicePath, Is.EqualTo(((XmlElement)expected[i]).GetAttribute("devicePath")));
				Assert.That(cards[i].Type, Is.EqualTo(CardType.DVBT));
			}
		}

		[Test]
		public void SavedCardsComeBackInPriorityOrderRenumbered() {
			List<TVCard> cards = TVCard.DetectCards();
			DB db = new DB();
			foreach (TVCard card in cards)
				db.ExecuteNonQuery("DELETE FROM CaptureCards WHERE DevicePath = ?", card.DevicePath);
			cards[0].Priority = 9;
			cards[0].Save();
			// Priority 4 ranks ahead of 9, so this card loads first as priority 0 and the other as
			// 1.
			cards[1].Priority = 4;
			cards[1].Enabled = false;
			cards[1].Save();
			// Saving a second time must update the row, not add one, as the count below checks.
			cards[1].Enabled = true;
			cards[1].Save();

			List<TVCard> loaded = TVCard.LoadAll();
			Assert.That(loaded[0], Is.EqualTo(cards[1]));
			Assert.That(loaded[1], Is.EqualTo(cards[0]));
			Assert.That(new short[] { loaded[0].Priority, loaded[1].Priority }, Is.EqualTo(new short[] { 0, 1 }));
			Assert.That(loaded[0].Enabled, Is.True);
			Assert.That(Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*) FROM CaptureCards WHERE DevicePath = ?", cards[1].DevicePath)), Is.EqualTo(1));
		}
	}
}
