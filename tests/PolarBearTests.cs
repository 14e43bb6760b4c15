/*
 * Drives the polar bear game through Player clicks and key presses, then checks the bear's cell
 * and the number shown by the "tens" and "ones" digit objects. BearCell takes the cell from the
 * name of the bear's parent. Number rebuilds the value from the digit objects. Moves waits 0.4 s
 * after each key so that a move has finished before the next assertion reads the scene.
 */
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class PolarBearTests {
	private static string BearCell() { return GameObject.Find("bear").transform.parent.name; }

	// the bear's number as its shown digits read
	private static int Number() {
		int n = 0;
		foreach (string digit in new[] { "tens", "ones" }) {
			GameObject d = GameObject.Find(digit);
			// A digit object that is not found is skipped, so with only "ones" showing 6 the
			// result is 6; with tens "1" and ones "2" it is 1*10+2 = 12, which is why tens is read
			// first.
			if (d != null) n = n * 10 + int.Parse(d.GetComponent<ObjectSequence>().CurrentChild.name);
		}
		return n;
	}

	private static void Moves(params KeyCode[] keys) {
		foreach (KeyCode key in keys) {
			Player.Key(key);
			Player.Wait(0.4f);
		}
	}

	[Fact]
	public void BothLevelsPlayedWithClicksKeysAndPickupsEndGood() {
		PolarBearLevelManager game = (PolarBearLevelManager)Player.Start("PolarBearLevelManager");
		// The level is expected to start at 6 with the bear on cell_3_0.
		Assert.Equal(6, Number());
		Player.Click("cell_3_1");
		Player.Wait(0.4f);
		Assert.Equal("cell_3_1", BearCell());
		// One move by click is expected to lower the number by one, from 6 to 5.
		Assert.Equal(5, Number());
		Moves(KeyCode.RightArrow);
		Assert.Null(GameObject.Find("plus"));
		// After stepping right, the "plus" object is expected to be gone and the number to rise
		// from 5 to 7.
		Assert.Equal(7, Number());
		Moves(KeyCode.UpArrow, KeyCode.W, KeyCode.D);
		Assert.Equal(2, Number());
		Moves(KeyCode.UpArrow);
		// The extra second lets the second level appear before it is looked up.
		Player.Wait(1);
		Assert.NotNull(GameObject.Find("level2(Clone)"));
		Assert.Equal(12, Number());
		Moves(KeyCode.S, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.RightArrow);
		Player.Wait(1);
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void NumberRunningOutMakesTheBearSadAndRestartsTheLevel() {
		Player.Start("PolarBearLevelManager");
		// Six moves take the number from 6 to 0, ending on cell_2_1.
		Moves(KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow);
		Assert.Equal("cell_2_1", BearCell());
		Assert.Equal(0, Number());
		Assert.NotNull(GameObject.Find("sad"));
		// One second after the number hits 0, the level is expected to reset to 6, with the bear
		// idle on cell_3_0.
		Player.Wait(1);
		Assert.Equal(6, Number());
		Assert.NotNull(GameObject.Find("idle"));
		Assert.Equal("cell_3_0", BearCell());
	}

	[Fact]
	public void ObstacleBlocksTheMove() {
		Player.Start("PolarBearLevelManager");
		// Up from the start cell is blocked, so neither the cell nor the number changes.
		Moves(KeyCode.UpArrow);
		Assert.Equal("cell_3_0", BearCell());
		Assert.Equal(6, Number());
	}
}
