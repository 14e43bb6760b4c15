/*
 * Plays the CollectPiggies levels with arrow keys and on-screen buttons, waiting 0.6 seconds after
 * each move. The tests check that pigs are eaten, that a level ends only with no pig left, and
 * that replay restores the start. The piggy's cell is the name of its parent object.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CollectPiggiesTests {
	private static string PiggyCell() { return GameObject.Find("piggy").transform.parent.name; }

	private static void Move(KeyCode key) {
		Player.Key(key);
		Player.Wait(0.6f);
	}

	[Fact]
	public void BothLevelsPlayedWithKeysAndButtonsEndGood() {
		CollectPiggiesLevelManager game = (CollectPiggiesLevelManager)Player.Start("CollectPiggiesLevelManager");
		Move(KeyCode.RightArrow);
		Move(KeyCode.UpArrow);
		Move(KeyCode.LeftArrow);
		Assert.Null(GameObject.Find("pig1"));
		Assert.Null(GameObject.Find("pig2"));
		Move(KeyCode.RightArrow);
		Move(KeyCode.DownArrow);
		// After the last pig and the star, one more second lets level2 be created.
		Player.Wait(1);
		Assert.NotNull(GameObject.Find("level2(Clone)"));
		foreach (string button in new[] { "up", "right", "left", "up" }) {
			Player.Click(button);
			Player.Wait(0.6f);
		}
		Player.Wait(1);
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void StarRefusesToEndTheLevelWhileAPigIsLeft() {
		Player.Start("CollectPiggiesLevelManager");
		Move(KeyCode.RightArrow);
		Move(KeyCode.UpArrow);
		Assert.Equal("cell_0_3", PiggyCell());
		Assert.NotNull(GameObject.Find("star1"));
		Player.Wait(2);
		// Two seconds on, level1 must still be loaded because a pig was left.
		Assert.NotNull(GameObject.Find("level1(Clone)"));
	}

	[Fact]
	public void ReplayPutsTheLevelBackAtItsStart() {
		Player.Start("CollectPiggiesLevelManager");
		Move(KeyCode.RightArrow);
		Assert.Null(GameObject.Find("pig2"));
		Player.Click("replay");
		// Replay takes effect at once: the piggy is back at cell_3_0 without any wait.
		Assert.Equal("cell_3_0", PiggyCell());
		Assert.NotNull(GameObject.Find("pig2"));
		Move(KeyCode.UpArrow);
		Assert.Equal("cell_0_0", PiggyCell());
	}
}
