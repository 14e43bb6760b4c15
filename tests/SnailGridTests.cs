/*
 * Plays the snail grid game with keys and clicks. SnailCell reads the snail's cell from the name
 * of its parent, and Marked treats a cell as part of the trail when the cell's first child is
 * active. Begin starts the game and waits 1.1 s, since the snail can move only after a second.
 * Moves waits 0.4 s per key. The tests cover clearing both levels, crossing the snail's own trail,
 * and home not ending a level while a cabbage is left.
 */
using UnityEngine;
using Xunit;

public class SnailGridTests {
	private static string SnailCell() { return GameObject.Find("snail").transform.parent.name; }

	/// <summary>
	/// GetChild(0) throws if the named cell has no children.
	/// </summary>
	private static bool Marked(string cell) { return GameObject.Find(cell).transform.GetChild(0).gameObject.activeSelf; }

	private static void Moves(params KeyCode[] keys) {
		foreach (KeyCode key in keys) {
			Player.Key(key);
			Player.Wait(0.4f);
		}
	}

	// the snail comes out and may move after a second
	private static SnailGridLevelManager Begin() {
		SnailGridLevelManager game = (SnailGridLevelManager)Player.Start("SnailGridLevelManager");
		Player.Wait(1.1f);
		return game;
	}

	[Fact]
	public void BothLevelsPlayedWithKeysAndClicksEndGood() {
		SnailGridLevelManager game = Begin();
		Moves(KeyCode.RightArrow);
		// One right move is expected to leave the snail on cell_3_0.
		Assert.Equal("cell_3_0", SnailCell());
		Moves(KeyCode.UpArrow);
		// The up move is expected to have eaten cabbage1.
		Assert.Null(GameObject.Find("cabbage1"));
		Player.Click("cell_2_1");
		Player.Wait(0.4f);
		Assert.Equal("cell_2_1", SnailCell());
		Assert.True(Marked("cell_2_1"));
		Moves(KeyCode.W, KeyCode.D, KeyCode.DownArrow, KeyCode.S);
		// Three seconds pass before the second level is looked for.
		Player.Wait(3);
		Assert.NotNull(GameObject.Find("level2(Clone)"));
		Moves(KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.DownArrow);
		Player.Wait(2);
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void CrossingItsOwnTrailResetsTheLevel() {
		Begin();
		// Up, right, right and then left steps back onto a cell already on the trail, ending on
		// cell_2_1.
		Moves(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow);
		Assert.Equal("cell_2_1", SnailCell());
		Assert.Null(GameObject.Find("cabbage1"));
		// After 1.1 s the level is reset: the snail is back on cell_3_0, cabbage1 has returned,
		// and only the start cell is still marked.
		Player.Wait(1.1f);
		Assert.Equal("cell_3_0", SnailCell());
		Assert.NotNull(GameObject.Find("cabbage1"));
		Assert.False(Marked("cell_2_1"));
		Assert.True(Marked("cell_3_0"));
	}

	[Fact]
	public void HomeRefusesToEndTheLevelWhileACabbageIsLeft() {
		Begin();
		Moves(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow);
		Assert.Equal("cell_3_2", SnailCell());
		Assert.NotNull(GameObject.Find("cabbage2"));
		// Even after 3 s on home with cabbage2 uneaten, the first level and the snail are expected
		// to remain.
		Player.Wait(3);
		Assert.NotNull(GameObject.Find("level1(Clone)"));
		Assert.NotNull(GameObject.Find("snail"));
	}
}
