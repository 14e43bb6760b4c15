/*
 * Plays the BirdGame scene through the Player helpers. One test flaps toward each seed until the
 * game ends, and the other lets the bird fall through all three lives.
 */
using UnityEngine;
using Xunit;

public class BirdGameTests {
	[Fact]
	public void FlappingThroughTheSeedsToEndGameXEndsGood() {
		BirdGame game = (BirdGame)Player.Start("BirdGame");
		Transform bird = game.mainChar.transform, seeds = GameObject.Find("seeds").transform;
		// The 3000-step cap bounds the loop if the game never dies.
		for (int i = 0; i < 3000 && !game.gameIsDead; i++) {
			float y = seeds.childCount > 0 ? seeds.GetChild(0).position.y : 0;
			// The bird flaps only when it is more than half a unit below the next seed. For
			// example, a bird at 1.2 and a seed at 2 gives 1.2 < 1.5, so space is pressed.
			if (bird.position.y < y - 0.5f) Player.Key(KeyCode.Space); else Player.Wait(1 / 60f);
		}
		Assert.Equal(0, seeds.childCount);
		Assert.Equal(54, game.points);
		Assert.Equal(3, game.lifeHUD.lifes);
		Assert.True(bird.position.x >= game.endGameX);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void FallsCostLivesUntilNoneAreLeft() {
		BirdGame game = (BirdGame)Player.Start("BirdGame");
		GameObject bird = game.mainChar.gameObject;
		Player.Wait(1.7f);
		Assert.False(bird.activeSelf);
		Assert.Equal(2, game.lifeHUD.lifes);
		for (int i = 0; i < 60 && !bird.activeSelf; i++) Player.Wait(1 / 60f);
		Assert.Equal(game.yDefault, bird.transform.position.y);
		Player.Wait(4);
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.lifeHUD.lifes);
		Assert.Equal(0, game.result);
	}
}
