/*
 * Plays the tea bag multiplication game by clicking digit keys for the product of the numbers
 * shown by the "height" and "width" sequences. Active counts a parent's active children and is
 * used for both tea bags and lives. Shown parses the number from the current child's name.
 */
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class TeaBagMultiplierTests {
	private static int Active(string name) {
		Transform parent = GameObject.Find(name).transform;
		int n = 0;
		for (int i = 0; i < parent.childCount; i++) n += parent.GetChild(i).gameObject.activeSelf ? 1 : 0;
		return n;
	}

	private static int Shown(string name) { return int.Parse(GameObject.Find(name).GetComponent<ObjectSequence>().CurrentChild.name); }

	private static int Product() { return Shown("height") * Shown("width"); }

	private static void Type(int n) {
		// Example: 24 clicks key2 then key4.
		foreach (char digit in n.ToString()) Player.Click("key" + digit);
	}

	[Fact]
	public void EveryProductTypedEndsGood() {
		TeaBagMultiplier game = (TeaBagMultiplier)Player.Start("TeaBagMultiplier");
		for (int i = 1; i <= 10; i++) {
			// The number of active tea bags is expected to equal the product.
			Assert.Equal(Product(), Active("teaBags"));
			Type(Product());
			if (i == 1) {
				// In the first round, an extra 9 is typed and then removed with del, so the answer
				// sent is still the product.
				Player.Click("key9");
				Player.Click("del");
			}
			Player.Click("ok");
			// Each right answer is expected to add 11 points, giving 110 after ten rounds.
			Assert.Equal(11 * i, game.points);
			Player.Wait(0.6f);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		// No life is lost over the ten rounds, so all 3 remain.
		Assert.Equal(3, Active("lives"));
	}

	[Fact]
	public void WrongProductCostsALifeAndOkWaitsForANewDigit() {
		TeaBagMultiplier game = (TeaBagMultiplier)Player.Start("TeaBagMultiplier");
		// One more than the product is always wrong; for 3*4 it types 13.
		int wrong = Product() + 1;
		Type(wrong);
		Player.Click("ok");
		// A second ok with no new digit is not expected to cost another life, so 2 lives remain.
		Player.Click("ok");
		Assert.Equal(2, Active("lives"));
		// One del per typed digit clears the entry.
		foreach (char digit in wrong.ToString()) Player.Click("del");
		Type(Product());
		Player.Click("ok");
		// A right answer after a wrong one still scores 11.
		Assert.Equal(11, game.points);
	}
}
