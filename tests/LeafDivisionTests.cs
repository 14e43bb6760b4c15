/*
 * Plays LeafDivision by reading numbers off active digit objects and clicking the leaf that shows
 * the hidden term of result : divisor = quotient. The tests check points, lives, the stopwatch and
 * how LeafNumber.setNumber shows digits.
 */
using UnityEngine;
using Xunit;

public class LeafDivisionTests {
	private static readonly string[] leaves = { "leaf1", "leaf2", "leaf3" };

	// The number a leaf shows, -1 when it shows none.
	private static int Shown(string name) {
		Transform leaf = GameObject.Find(name).transform;
		string shown = "";
		foreach (string place in new[] { "tens", "units" }) {
			Transform digit = leaf.Find(place);
			// A digit counts only while both its place and its child are active. Names are
			// appended tens first, so tens 4 and units 2 read 42.
			for (int i = 0; i < digit.childCount; i++) {
				if (digit.gameObject.activeSelf && digit.GetChild(i).gameObject.activeSelf) shown += digit.GetChild(i).name;
			}
		}
		return shown == "" ? -1 : int.Parse(shown);
	}

	// result : divisor = quotient, one of them hidden
	private static string Leaf(bool right) {
		int result = Shown("result"), divisor = Shown("divisor"), quotient = Shown("quotient");
		// With divisor 3 and quotient 4, a hidden result is 12. With result 12 and quotient 4, a
		// hidden divisor is 3. Otherwise the quotient is result / divisor.
		int hidden = result < 0 ? divisor * quotient : divisor < 0 ? result / quotient : result / divisor;
		return System.Array.Find(leaves, leaf => (Shown(leaf) == hidden) == right);
	}

	private static int Lives() {
		Transform lives = GameObject.Find("lives").transform;
		int n = 0;
		for (int i = 0; i < lives.childCount; i++) n += lives.GetChild(i).gameObject.activeSelf ? 1 : 0;
		return n;
	}

	[Fact]
	public void EveryQuestionAnsweredEndsGood() {
		LeafDivision game = (LeafDivision)Player.Start("LeafDivision");
		for (int i = 1; i <= 4; i++) {
			Player.Click(Leaf(true));
			// After a right click, all three terms are shown, so the product is positive.
			Assert.True(Shown("result") * Shown("divisor") * Shown("quotient") > 0);
			Assert.Equal(50 * i, game.points);
			Player.Wait(1);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		Assert.Equal(3, Lives());
	}

	[Fact]
	public void WrongLeafCostsALifeOnce() {
		LeafDivision game = (LeafDivision)Player.Start("LeafDivision");
		string wrong = Leaf(false);
		Player.Click(wrong);
		// Clicking the same wrong leaf twice may cost only one life.
		Player.Click(wrong);
		Assert.Equal(2, Lives());
		Assert.Equal(0, game.points);
	}

	[Fact]
	public void StopwatchRunningOutMovesOnAndEndsWithoutPoints() {
		LeafDivision game = (LeafDivision)Player.Start("LeafDivision");
		// Just over 15 seconds lets the stopwatch run out, so the right click that follows gives
		// no points and the game moves on to its second question.
		Player.Wait(15.1f);
		Player.Click(Leaf(true));
		Assert.Equal(0, game.points);
		Player.Wait(1);
		Assert.Equal(2, game.asked);
		Player.Wait(3 * 16);
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}

	[Fact]
	public void SetNumberShowsTwoDigitsOneOrNoneAndRefusesOver99() {
		LeafDivision game = (LeafDivision)Player.Start("LeafDivision");
		LeafNumber leaf = game.variants[0];
		leaf.setNumber(42);
		Assert.Equal(42, Shown("leaf1"));
		leaf.setNumber(7);
		Assert.Equal(7, Shown("leaf1"));
		leaf.setNumber(0);
		// Zero hides both digits, so Shown reads -1.
		Assert.Equal(-1, Shown("leaf1"));
		Assert.Throws<System.Exception>(() => leaf.setNumber(100));
	}
}
