/*
 * Plays the word colour game by colouring blank labels. game is an instance field, so each xUnit
 * test starts a fresh game. Shown gives the name of a sequence's first active child. Pair finds a
 * blank label and the other label with the same word in any case. Hearts counts the active
 * children of "lives".
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class WordColorGameTests {
	private WordColorGame game = (WordColorGame)Player.Start("WordColorGame");

	private static string Shown(ObjectSequence seq) {
		// The loop has no bound and throws if no child is active.
		for (int i = 0; ; i++) {
			if (seq.transform.GetChild(i).gameObject.activeSelf) return seq.transform.GetChild(i).name;
		}
	}

	// an uncoloured label and its coloured pair, the same word in the other case
	private LabeledWord[] Pair() {
		LabeledWord blank = game.words.First(w => Shown(w.colorSprite) == "blank");
		// Both words are lowered before comparing, so "Cat" and "cat" pair up.
		return new[] { blank, game.words.First(w => w != blank && Shown(w.wordSprite).ToLower() == Shown(blank.wordSprite).ToLower()) };
	}

	private static int Hearts() {
		Transform hud = GameObject.Find("lives").transform;
		return Enumerable.Range(0, hud.childCount).Count(i => hud.GetChild(i).gameObject.activeSelf);
	}

	[Fact]
	public void EightLabelsColouredByTheirPairOrAPencilEndGood() {
		for (int n = 0; n < 8; n++) {
			LabeledWord[] pair = Pair();
			Assert.NotEqual("blank", Shown(pair[1].colorSprite));
			Player.Click(pair[0].name);
			// Even rounds click the pair label, and odd rounds click the pencil named by the
			// pair's colour, such as "pencil_red".
			Player.Click(n % 2 == 0 ? pair[1].name : "pencil_" + Shown(pair[1].colorSprite));
			Assert.Equal(Shown(pair[1].colorSprite), Shown(pair[0].colorSprite));
			Player.Wait(1.5f);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		// The 8 labels are expected to give 136 points, 17 each.
		Assert.Equal(136, game.points);
	}

	[Fact]
	public void AWrongPencilCostsALifeUntilNoneIsLeft() {
		// lifes is the number of hearts expected after each wrong pencil: 2, then 1, then 0.
		for (int lifes = 2; lifes >= 0; lifes--) {
			LabeledWord[] pair = Pair();
			Player.Click(pair[0].name);
			// The test picks whichever of red and green differs from the pair's colour.
			Player.Click(new[] { "pencil_red", "pencil_green" }.First(p => p != "pencil_" + Shown(pair[1].colorSprite)));
			Assert.Equal("blank", Shown(pair[0].colorSprite));
			Assert.Equal(lifes, Hearts());
			Player.Wait(1.5f);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}
}
