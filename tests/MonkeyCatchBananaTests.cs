/*
 * Plays MonkeyCatchBanana by stepping the monkey under falling bananas or rocks, using the yellow
 * bar's y scale as progress.
 */
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class MonkeyCatchBananaTests {
	private static float Bar(MonkeyCatchBanana game) { return game.yellowBar.localScale.y; }
	private static float MonkeyX(MonkeyCatchBanana game) { return game.monkey.transform.position.x; }

	// steps under the lowest rock or banana still above the monkey's head until the bar changes
	private static void Catch(MonkeyCatchBanana game, string kind) {
		float bar = Bar(game);
		// Above the head here means above y -2.5. The monkey steps when the target is more than
		// 0.25 away and otherwise waits 0.02 seconds, for at most 3000 steps.
		for (int i = 0; i < 3000 && !game.gameIsDead && Bar(game) == bar; i++) {
			Transform target = null;
			foreach (ObjectSequence o in Object.FindObjectsOfType<ObjectSequence>()) {
				float y = o.transform.position.y;
				if (o.CurrentChild.name == kind && y > -2.5f && (target == null || y < target.position.y)) target = o.transform;
			}
			float dx = target == null ? 0 : target.position.x - MonkeyX(game);
			if (dx > 0.25f) Player.Key(KeyCode.RightArrow); else if (dx < -0.25f) Player.Key(KeyCode.LeftArrow); else Player.Wait(0.02f);
		}
	}

	[Fact]
	public void FiveBananasCaughtFillTheBarToAGoodEnd() {
		MonkeyCatchBanana game = (MonkeyCatchBanana)Player.Start("MonkeyCatchBanana");
		// Up to 30 catches are tried, and the bar should end full at 1.
		for (int i = 0; i < 30 && !game.gameIsDead; i++) Catch(game, "banana");
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		Assert.Equal(1, Bar(game));
	}

	[Fact]
	public void KeysAndButtonsStepHalfAUnitAndARockTakesTheBarBack() {
		MonkeyCatchBanana game = (MonkeyCatchBanana)Player.Start("MonkeyCatchBanana");
		Player.Key(KeyCode.D);
		Player.Wait(0.2f);
		Player.Click("right");
		Player.Wait(0.2f);
		// Two right steps from 0, one by key and one by button, should give x 1, half a unit each.
		Assert.Equal(1, MonkeyX(game), 3);
		Player.Key(KeyCode.A);
		Player.Wait(0.2f);
		Player.Click("left");
		Player.Wait(0.2f);
		Assert.Equal(0, MonkeyX(game), 3);
		Catch(game, "banana");
		float before;
		// Rocks are chased until one makes the bar drop. It must drop by 0.2, and the banana
		// caught first keeps the bar above its start.
		do {
			before = Bar(game);
			Catch(game, "rock");
		} while (Bar(game) > before);
		Assert.Equal(before - 0.2f, Bar(game), 3);
	}
}
