/*
 * Plays the mole game by clicking moles at their positions. Colour reads a sequence's current
 * child name, and Carrots joins the three carrot colours. Mole returns the first waiting mole, one
 * whose moleNr is active, that matches or does not match the first carrot's colour. Frame reads
 * the counter shown on frameNumbers.
 */
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class WhackAMoleWithCarrotTests {
	private static string Colour(Component o) { return o.GetComponent<ObjectSequence>().CurrentChild.name; }
	private static string Carrots(WhackAMoleWithCarrot game) { return Colour(game.carrots[0]) + Colour(game.carrots[1]) + Colour(game.carrots[2]); }

	// a mole still waiting for a carrot, of the first carrot's colour or not
	private static MoleController Mole(WhackAMoleWithCarrot game, bool sameColour) {
		foreach (MoleController mole in Object.FindObjectsOfType<MoleController>()) {
			// Returns null when no mole fits.
			if (mole.moleNr.gameObject.activeSelf && (Colour(mole) == Colour(game.carrots[0])) == sameColour) return mole;
		}
		return null;
	}

	private static string Frame(WhackAMoleWithCarrot game) {
		// The tens digit is included only when shown: tens hidden and ones "7" give "7", tens "1"
		// and ones "2" give "12".
		return (game.frameNumbers[1].gameObject.activeSelf ? game.frameNumbers[1].CurrentChild.name : "") + game.frameNumbers[0].CurrentChild.name;
	}

	[Fact]
	public void MolesOfTheFirstCarrotsColourAreFedAndCountedOnTheFrame() {
		WhackAMoleWithCarrot game = (WhackAMoleWithCarrot)Player.Start("WhackAMoleWithCarrot");
		int fed = 0;
		while (!game.gameIsDead) {
			MoleController mole = Mole(game, true);
			// the scene's gameTime is 15 s: no click on its last frames
			if (mole == null || Time.time > 14.5f) {
				// The test polls in 0.1 s steps until a mole fits.
				Player.Wait(0.1f);
				continue;
			}
			// Both values are read before the click, which changes them.
			string next = Colour(game.carrots[1]), wanted = mole.moleNr.CurrentChild.name;
			Player.Click(mole.transform.position.x, mole.transform.position.y);
			fed++;
			// Feeding shifts the carrots, so the second colour becomes the first.
			Assert.Equal(next, Colour(game.carrots[0]));
			// The mole's number is expected to stay shown only when it read "2" before the feed.
			Assert.Equal(wanted == "2", mole.moleNr.gameObject.activeSelf);
		}
		Assert.Equal(1, game.result);
		// The frame is expected to show how many moles were fed.
		Assert.Equal(fed.ToString(), Frame(game));
	}

	[Fact]
	public void AMoleOfTheOtherColourIsFedNothing() {
		WhackAMoleWithCarrot game = (WhackAMoleWithCarrot)Player.Start("WhackAMoleWithCarrot");
		// The test waits up to 140 steps of 0.1 s, 14 s in all, for a waiting mole of another
		// colour.
		for (int i = 0; i < 140 && Mole(game, false) == null; i++) Player.Wait(0.1f);
		MoleController mole = Mole(game, false);
		string carrots = Carrots(game);
		Player.Click(mole.transform.position.x, mole.transform.position.y);
		// The carrots are unchanged and the mole is still waiting.
		Assert.Equal(carrots, Carrots(game));
		Assert.True(mole.moleNr.gameObject.activeSelf);
		// The 20 s wait runs past the end; the game is expected to be won with the frame still at
		// "0".
		Player.Wait(20);
		Assert.Equal(1, game.result);
		Assert.Equal("0", Frame(game));
	}
}
