/*
 * Plays the DoubleTrouble levels with arrow keys, W/D keys and on-screen buttons, waiting 0.4
 * seconds per move. The tests check points, lives, level changes and replay. Suri's position is
 * read from the name of the cell it is parented to, cell_3_0 at the start.
 */
using UnityEngine;
using Xunit;

public class DoubleTroubleTests {
	private static string SuriCell() { return GameObject.Find("suri").transform.parent.name; }

	private static void Move(KeyCode key) {
		Player.Key(key);
		Player.Wait(0.4f);
	}

	private static void Moves(params KeyCode[] keys) {
		foreach (KeyCode key in keys) Move(key);
	}

	[Fact]
	public void BothLevelsPlayedWithKeysAndButtonsEndGood() {
		DoubleTroubleLevelManager game = (DoubleTroubleLevelManager)Player.Start("DoubleTroubleLevelManager");
		Move(KeyCode.RightArrow);
		Assert.Null(GameObject.Find("star1"));
		// The first step right removes star1 and brings the points to 60.
		Assert.Equal(60, game.points);
		Moves(KeyCode.RightArrow, KeyCode.W, KeyCode.UpArrow, KeyCode.D, KeyCode.UpArrow);
		Player.Wait(2);
		Assert.NotNull(GameObject.Find("level2(Clone)"));
		foreach (string button in new[] { "right", "down", "down", "right", "down", "right" }) {
			Player.Click(button);
			Player.Wait(0.4f);
		}
		Player.Wait(2);
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		Assert.Equal(240, game.points);
	}

	[Fact]
	public void ObstacleAndWallCostALifeAndPutSuriBackUntilNoneIsLeft() {
		DoubleTroubleLevelManager game = (DoubleTroubleLevelManager)Player.Start("DoubleTroubleLevelManager");
		Move(KeyCode.UpArrow);
		// Running into the obstacle removes suri for a moment. A second later it is back at
		// cell_3_0 with one life fewer and obstacle1 gone.
		Assert.Null(GameObject.Find("suri"));
		Player.Wait(1);
		Assert.Equal(2, game.lifeHUD.lifes);
		Assert.Null(GameObject.Find("obstacle1"));
		Assert.Equal("cell_3_0", SuriCell());
		Moves(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow);
		Player.Wait(1);
		// The second route ends against a wall, which costs another life and again puts suri back
		// at the start.
		Assert.Equal(1, game.lifeHUD.lifes);
		Assert.Equal("cell_3_0", SuriCell());
		Moves(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow);
		// Only the 0.4-second wait inside Move passes before the game is expected to be dead.
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}

	[Fact]
	public void AButtonHeldIntoAnObstacleComesBackUpOnRelease() {
		Player.Start("DoubleTroubleLevelManager");
		Player.Press("up");
		// Holding "up" for 0.3 seconds moves into an obstacle while pressed. After release, the
		// button's normal image must be showing again.
		Player.Wait(0.3f);
		Player.Release();
		Assert.True(GameObject.Find("up").transform.Find("normal").gameObject.activeSelf);
	}

	[Fact]
	public void ReplayBringsTheLevelBackWithItsStartPoints() {
		DoubleTroubleLevelManager game = (DoubleTroubleLevelManager)Player.Start("DoubleTroubleLevelManager");
		Moves(KeyCode.RightArrow, KeyCode.UpArrow);
		Assert.Equal(60, game.points);
		Player.Click("replay");
		Assert.Equal(0, game.points);
		// Both the game's points and starAndPoints' own count must go back to 0.
		Assert.Equal(0, game.starAndPoints.points);
		Assert.NotNull(GameObject.Find("star1"));
		Assert.Equal("cell_3_0", SuriCell());
	}
}
