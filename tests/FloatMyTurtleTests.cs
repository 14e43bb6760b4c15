/*
 * Plays FloatMyTurtle by pressing or releasing the fan so the turtle follows a falling m or n,
 * either the one missing from the current word or the other. The game tests then check points,
 * hearts and the end. The last two tests build the random rules directly and trace how blocks are
 * added, counted, removed and reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FloatMyTurtleTests {
	/// <summary>
	/// The missing letter is the name of the first child of the word's current child.
	/// </summary>
	private static string Missing(FloatMyTurtleGame game) { return game.turtle.word.CurrentChild.transform.GetChild(0).name; }

	// the falling letter that can still be caught
	private static Transform Falling(bool wanted, FloatMyTurtleGame game) {
		foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>()) {
			// A letter counts only while its collider is enabled and it has no parent. Wanted
			// chooses whether its name must equal the missing letter or differ from it.
			if (box.enabled && box.transform.parent == null && (box.name == "m" || box.name == "n") && (box.name == Missing(game)) == wanted) return box.transform;
		}
		return null;
	}

	// holding the mouse pushes the turtle right, letting go lets it drift left; the turtle rests out of the letters' way
	private static void Play(FloatMyTurtleGame game, bool wanted, int lifes) {
		// Stops once lives drop to the given count, the game dies or 9000 steps pass. Each step is
		// a single press or release.
		for (int i = 0; i < 9000 && !game.gameIsDead && game.lifeHUD.lifes > lifes; i++) {
			Transform letter = Falling(wanted, game);
			if (letter != null && game.turtle.transform.position.x < letter.position.x) Player.Press("fan"); else Player.Release();
		}
	}

	[Fact]
	public void CatchingTheMissingLettersFillsTheWordsToAGoodEnd() {
		FloatMyTurtleGame game = (FloatMyTurtleGame)Player.Start("FloatMyTurtleGame");
		Play(game, true, 0);
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		Assert.Equal(64, game.points);
		Assert.Equal(game.points, game.starAndPoints.points);
		Assert.NotNull(GameObject.Find("heart3"));
		Assert.False(game.turtle.word.CurrentChild.transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void AWrongLetterCostsALifeAndTheLastLifeEndsTheGame() {
		FloatMyTurtleGame game = (FloatMyTurtleGame)Player.Start("FloatMyTurtleGame");
		Play(game, false, 2);
		Assert.Null(GameObject.Find("heart3"));
		Assert.NotNull(GameObject.Find("sadHead"));
		Assert.Equal(0, game.points);
		Play(game, false, 0);
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}

	[Fact]
	public void LetterRuleBlocksARepeatAsItsBadLuckGrows() {
		// Adding 0 once leaves it free and adding it twice blocks it, while 1 stays free until it
		// too is added twice.
		LetterRandomRule rule = new LetterRandomRule(0, 1, 1);
		rule.addBlock(0);
		Assert.False(rule.IsBlocked(0));
		rule.addBlock(0);
		Assert.True(rule.IsBlocked(0));
		Assert.False(rule.IsBlocked(1));
		rule.addBlock(1);
		Assert.False(rule.IsBlocked(1));
		rule.addBlock(1);
		// Reset must clear the blocks and the last block, which the asserts below read back as -1
		// and an unlimited count.
		rule.Reset();
		Assert.Equal(-1, rule.getLastBlock());
		Assert.False(rule.IsBlocked(1));
		Assert.True(rule.hasNumbersLeft());
		Assert.Equal(int.MaxValue, rule.getNumbersLeft());
	}

	[Fact]
	public void WordRuleAsksEachWordOnceAndTurnsFromALetterThatCameTwice() {
		// The words are m, n, m at indexes 0 to 2. Blocking 0 leaves 2 to ask. After 2 is also
		// asked, index 1 (the n) is free while 0 stays blocked. Asking 1 then leaves none and
		// makes 1 the last block.
		WordRandomRule rule = new WordRandomRule(0, 2, new List<string> { "m", "n", "m" }, 1);
		rule.addBlock(0);
		Assert.True(rule.IsBlocked(0));
		Assert.False(rule.IsBlocked(2));
		Assert.Equal(2, rule.getNumbersLeft());
		rule.addBlock(2);
		Assert.True(rule.IsBlocked(0));
		Assert.False(rule.IsBlocked(1));
		rule.addBlock(1);
		Assert.True(rule.IsBlocked(0));
		Assert.False(rule.hasNumbersLeft());
		Assert.Equal(1, rule.getLastBlock());
		// removeBlock frees index 1 again, so one number is left.
		rule.removeBlock(1);
		Assert.False(rule.IsBlocked(1));
		Assert.Equal(1, rule.getNumbersLeft());
		rule.Reset();
		Assert.False(rule.IsBlocked(2));
		Assert.Equal(3, rule.getNumbersLeft());
		// Here the words are m, m, n, m. Asking 2, 0 and 1 makes two m's come in a row.
		rule = new WordRandomRule(0, 3, new List<string> { "m", "m", "n", "m" }, 1);
		rule.addBlock(2);
		rule.addBlock(0);
		rule.addBlock(1);
		// only an m is left to ask: it is not blocked for being an m
		Assert.False(rule.IsBlocked(3));
	}
}
