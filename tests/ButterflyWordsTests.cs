/*
 * Plays ButterflyWords by reading which side holds the rightly spelt word and then clicking either
 * its bubble or its butterfly. Each test then checks points, hearts and which butterflies are
 * replaced after an answer.
 */
using UnityEngine;
using Xunit;

public class ButterflyWordsTests {
	// the side whose word is spelt right: its word is at an even place of its sequence
	private static int RightSide(ButterflyWords game) { return game.texts[0].CurrentChildIndex % 2 == 0 ? 0 : 1; }

	private static GameObject Butterfly(int side) {
		// side * 8 - 4 maps side 0 to x -4 and side 1 to x 4.
		return Engine.roots.Find(go => go.name == "Butterfly(Clone)" && go.transform.position.x == side * 8 - 4);
	}

	private static bool WaitForWords() {
		while (!Player.over && GameObject.Find("plain") == null) Player.Wait(0.1f);
		return !Player.over;
	}

	private static int Hearts() {
		Transform lifes = GameObject.Find("lives").transform;
		int shown = 0;
		for (int i = 0; i < lifes.childCount; i++) shown += lifes.GetChild(i).gameObject.activeSelf ? 1 : 0;
		return shown;
	}

	[Fact]
	public void TwelveRightWordsClickedOnButterfliesAndBubblesEndGood() {
		ButterflyWords game = (ButterflyWords)Player.Start("ButterflyWords");
		int rounds = 0, side = 0;
		GameObject[] last = null;
		while (WaitForWords()) {
			if (last != null) {
				// After a right answer, the chosen side's butterfly must still be the same object
				// and the other one must be gone.
				Assert.True(Butterfly(side) == last[side]);
				Assert.True(last[1 - side] == null);
			}
			side = RightSide(game);
			last = new[] { Butterfly(0), Butterfly(1) };
			// Even rounds click the bubble and odd rounds the butterfly, so both ways of answering
			// are scored.
			if (rounds % 2 == 0) Player.Click(side == 0 ? "leftBubble" : "rightBubble");
			else Player.Click(last[side].transform.position.x, last[side].transform.position.y);
			rounds++;
			Assert.Equal(10 * rounds, game.points);
			Player.Wait(1);
		}
		Assert.Equal(12, rounds);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void EachWrongWordCostsALifeAndBothButterfliesAreReplaced() {
		ButterflyWords game = (ButterflyWords)Player.Start("ButterflyWords");
		// Hearts starts at 2 because the first wrong click should leave two. The loop stops when
		// WaitForWords reports that play is over.
		for (int hearts = 2; WaitForWords(); hearts--) {
			int wrong = 1 - RightSide(game);
			GameObject[] shown = { Butterfly(0), Butterfly(1) };
			Player.Click(wrong == 0 ? "leftBubble" : "rightBubble");
			Assert.Equal(hearts, Hearts());
			Assert.Equal(0, game.points);
			Player.Wait(2.6f);
			// Two and a half seconds after a wrong click, both old butterflies should be
			// destroyed, except after the last heart.
			Assert.True(hearts == 0 || shown[0] == null && shown[1] == null);
		}
		Assert.Equal(0, game.result);
	}
}
