/*
 * Plays FrogJumper. JumpAt waits up to 600 frames until the frog's x passes a test, then presses
 * space and waits two seconds. The first test crosses both levels, uses a sign and solves the
 * level-two symbol questions with one deliberate wrong match. The second test misses a jump.
 */
using System;
using UnityEngine;
using Xunit;

public class FrogJumperLevelManagerTests {
	private static Transform Frog() { return GameObject.Find("frog").transform; }

	// jumps once the frog, riding a moving platform, is where the test wants it
	private static void JumpAt(Func<float, bool> x) {
		for (int i = 0; i < 600 && !x(Frog().position.x); i++) Player.Wait(1 / 60f);
		Player.Key(KeyCode.Space);
		Player.Wait(2);
	}

	[Fact]
	public void BothLevelsPlayedWithASignAndAWrongMatchEndGood() {
		FrogJumperLevelManager game = (FrogJumperLevelManager)Player.Start("FrogJumperLevelManager");
		// Jumping near x 0 lands on platform2, removes signs1 and gives 15 points.
		JumpAt(x => Mathf.Abs(x) < 0.5f);
		Assert.Equal("platform2", Frog().parent.name);
		Assert.Null(GameObject.Find("signs1"));
		Assert.Equal(15, game.points);
		Player.Click("close");
		Assert.Equal("platform2", Frog().parent.name);
		// After the sign is closed, clicking platform2 moves the frog on to platform3.
		Player.Click("platform2");
		Player.Wait(2);
		Assert.Equal("platform3", Frog().parent.name);
		JumpAt(x => Mathf.Abs(x) < 0.5f);
		Player.Wait(1);
		Assert.Equal(30, game.points);
		FrogTextCorrecter level = game.levels[1].GetComponent<FrogTextCorrecter>();
		for (int n = 0; n < 2; n++) {
			// Each round takes the active question. Each of its children pairs with the bottom
			// symbol whose name its own name contains.
			Transform question = Array.Find(level.questions, q => q.activeSelf).transform;
			string bottom = null;
			for (int i = 0; i < question.childCount; i++) {
				string name = question.GetChild(i).name;
				bottom = Array.Find(level.bottomSymbols, b => name.Contains(b.name)).name;
				// Only on the very first pair is a wrong bottom symbol matched, costing a life but
				// no points.
				if (n + i == 0) {
					Player.Click(name);
					Player.Click(Array.Find(level.bottomSymbols, b => !name.Contains(b.name)).name);
					Assert.Equal(2, game.lifeHUD.lifes);
					Assert.Equal(30, game.points);
				}
				// i + n sets the click order: even sums click the question child first, and odd
				// sums click the bottom symbol first.
				Player.Click((i + n) % 2 == 0 ? name : bottom);
				Player.Click((i + n) % 2 == 0 ? bottom : name);
				Assert.True(question.GetChild(i).Find("done").gameObject.activeSelf);
			}
			// the last pair made either way, its bottom symbol clicked again while the next question waits
			Player.Click(bottom);
			Player.Wait(3.5f);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		Assert.Equal(90, game.points);
	}

	[Fact]
	public void AMissedJumpFallsAndEndsTheGameBad() {
		FrogJumperLevelManager game = (FrogJumperLevelManager)Player.Start("FrogJumperLevelManager");
		JumpAt(x => x > 3.9f);
		// Jumping at x over 3.9 misses, so the frog is left with no platform parent.
		Assert.Null(Frog().parent);
		Player.Wait(2);
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}
}
