/*
 * Plays the shooting game by clicking forms whose sequence child name does or does not contain the
 * shown word's child name. The static frame counter counts simulated frames at 60 per second; Wait
 * and each shot advance it, and each test resets it to 1. Shoot uses frame to avoid clicking at
 * the start or in the last 60 frames of each 600-frame cycle, where the word may change before the
 * hit lands.
 */
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class ShootFormsTests {
	private static int frame;

	private static void Wait(int frames) {
		Player.Wait(frames / 60f);
		frame += frames;
	}

	// Clicks a form farther than 2 from the gun, of the word shown or not, unless the word changes before the hit.
	private static bool Shoot(ShootForms game, bool right) {
		Vector3 gun = game.gun.transform.position;
		foreach (GameObject form in Engine.roots.FindAll(go => go.name == "CorpuriGeometrice(Clone)")) {
			Vector3 at = form.transform.position;
			bool shown = form.GetComponent<ObjectSequence>().CurrentChild.name.Contains(game.word.CurrentChild.name);
			// Example: frame 1205 gives 1205 % 600 = 5, so the click goes ahead; frame 1150 gives
			// 550, so it is skipped, as is any frame that is an exact multiple of 600.
			if (shown == right && (at - gun).magnitude > 2 && frame % 600 > 0 && frame % 600 < 540) {
				Player.Click(at.x, at.y);
				// The click is counted as 2 frames.
				frame += 2;
				return true;
			}
		}
		return false;
	}

	[Fact]
	public void ShootingTheFormsOfTheShownWordEndsGoodAtTheEndOfTime() {
		ShootForms game = (ShootForms)Player.Start("ShootForms");
		frame = 1;
		int shots = 0;
		while (!Player.over) {
			if (Shoot(game, true)) shots++;
			Wait(30);
			// Each right hit is expected to add 5 points, checked after every 30-frame wait.
			Assert.Equal(shots * 5, game.points);
		}
		// The game should end at the end of time, after 3600 frames, which is 60 s at 60 frames
		// per second.
		Assert.True(frame >= 3600);
		Assert.NotNull(GameObject.Find("heart3"));
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void AFormOfAnotherWordCostsALife() {
		ShootForms game = (ShootForms)Player.Start("ShootForms");
		frame = 1;
		while (!Shoot(game, false)) Wait(10);
		// Before this wait, the test retries every 10 frames until some form of another word can
		// be clicked.
		Wait(30);
		// The wrong hit removes heart3 and leaves heart2, with no points scored.
		Assert.Null(GameObject.Find("heart3"));
		Assert.NotNull(GameObject.Find("heart2"));
		Assert.Equal(0, game.points);
	}
}
