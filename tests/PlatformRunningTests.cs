/*
 * Watches suri run the PlatformRunning course, waiting frame by frame until its x passes each
 * mark. The tests check jumps, platform clicks, barrels and checkpoint effects. Effects counts
 * checkpointEffect clones in the text that Player.Look returns.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlatformRunningTests {
	private static Transform suri;

	private static void RunTo(float x) {
		// Up to 1200 frames, which is 20 seconds at 60 per second.
		for (int i = 0; i < 1200 && suri.position.x < x; i++) Player.Wait(1 / 60f);
	}

	private static int Effects() { return Regex.Matches(Player.Look(), @"checkpointEffect\(Clone\)").Count; }

	[Fact]
	public void CoursePlayedPastJumpsBarrelsAndCheckpoints() {
		Player.Start("PlatformRunning");
		suri = GameObject.Find("suri").transform;
		RunTo(-2);
		Assert.Null(GameObject.Find("barrel1"));
		RunTo(2);
		Assert.Equal(1, Effects());
		RunTo(6);
		// A space jump at x 6 lands back at y -1 after 1.2 seconds. Clicking platform1 then lifts
		// suri above 0.
		Player.Key(KeyCode.Space);
		Player.Wait(1.2f);
		Assert.Equal(-1, suri.position.y, 2);
		Player.Click("platform1");
		Player.Wait(0.3f);
		Assert.True(suri.position.y > 0);
		RunTo(14);
		Assert.Equal(-3, suri.position.y, 2);
		Player.Key(KeyCode.Space);
		Player.Wait(1.2f);
		Assert.Equal(-1, suri.position.y, 2);
		Player.Key(KeyCode.Space);
		Player.Wait(0.3f);
		Assert.Equal(-1, suri.position.y, 2);
		RunTo(22);
		Player.Key(KeyCode.Space);
		Player.Wait(0.3f);
		Assert.True(suri.position.y > -2);
		RunTo(28);
		Assert.Null(GameObject.Find("barrel2"));
		RunTo(31);
		Assert.Equal(1, Effects());
	}

	[Fact]
	public void ACheckpointPassedTwicePlaysItsEffectOnce() {
		Player.Start("PlatformRunning");
		suri = GameObject.Find("suri").transform;
		// Jumping right after the first effect appears lands suri within two units of checkpoint1,
		// so it passes it again without starting a second effect.
		for (int i = 0; i < 600 && Effects() == 0; i++) Player.Wait(1 / 60f);
		Player.Key(KeyCode.Space);
		Player.Wait(0.6f);
		Assert.True(suri.position.y > -1.5f);
		Player.Wait(0.8f);
		Assert.Equal(-3, suri.position.y, 2);
		Assert.InRange(suri.position.x - GameObject.Find("checkpoint1").transform.position.x, -2, 2);
		Assert.Equal(1, Effects());
	}
}
