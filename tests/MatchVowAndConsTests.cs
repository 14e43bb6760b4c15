/*
 * Plays MatchVowAndCons by waiting until the letter sits at height 0 and telling its kind from
 * whether a "vowels" object exists. It then clicks the button that carries that kind's sign. The
 * first test also checks that the vowel sign has moved to the right button by the end.
 */
using UnityEngine;
using Xunit;

public class MatchVowAndConsTests {
	private static Transform Letter() { return GameObject.Find("letter").transform; }

	private static string Kind() { return GameObject.Find("vowels") != null ? "vowel" : "consonant"; }

	// the sign of each kind sits on its button
	private static string ButtonOf(string kind) { return GameObject.Find(kind + "Sign").transform.parent.name; }

	private static void WaitForLetter() {
		while (Letter().position.y != 0 && !Player.over && Time.time < 200) Player.Wait(0.1f);
	}

	[Fact]
	public void EveryLetterGoesToTheBoxOfItsKindBeforeAndAfterTheSwap() {
		MatchVowAndCons game = (MatchVowAndCons)Player.Start("MatchVowAndCons");
		Transform vowelForklift = GameObject.Find("vowelForklift").transform;
		Assert.Equal("leftButton", ButtonOf("vowel"));
		int letters = 0;
		for (WaitForLetter(); !Player.over; WaitForLetter()) {
			string kind = Kind();
			Player.Click(ButtonOf(kind));
			Player.Wait(1.1f);
			letters++;
			Assert.Equal(10 * letters, game.points);
			// The letter must end up at the box of its own kind's forklift.
			Assert.Equal(GameObject.Find(kind + "Forklift").transform.Find("box").position, Letter().position);
		}
		Assert.Equal(12, letters);
		Assert.Equal("rightButton", ButtonOf("vowel"));
		Assert.True(vowelForklift.position.x > 0);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void AWrongButtonDropsTheLetterWithoutPoints() {
		MatchVowAndCons game = (MatchVowAndCons)Player.Start("MatchVowAndCons");
		WaitForLetter();
		string good = ButtonOf(Kind());
		// After a wrong button, the later right click must not save the letter, which falls to
		// about y -7.67 with no points.
		Player.Click(good == "leftButton" ? "rightButton" : "leftButton");
		Player.Click(good);
		Player.Wait(1);
		Assert.Equal(-7.67f, Letter().position.y, 2);
		Assert.Equal(0, game.points);
	}
}
