/*
 * These xUnit tests drive AnimalPuzzleGame through Player. Each animal is assembled by clicking
 * its back half and then its front half, and the sum or difference shown on the digit displays is
 * typed on the key buttons and checked. The tests verify points, lives and what the answer display
 * shows.
 */
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class AnimalPuzzleGameTests {
	private static AnimalPuzzleGame game;

	private static string[] Halves() {
		return game.animalPieces.Where(p => p.gameObject.activeSelf).Select(p => p.CurrentChild.name).ToArray();
	}

	/// <summary>
	/// The animal's name is the part of a half's name before the first underscore.
	/// </summary>
	private static string Animal(string half) { return half.Split('_')[0]; }

	private static void Assemble(string animal) {
		Player.Click(animal + "_back");
		Player.Click(animal + "_front");
		Player.Wait(1.6f);
	}

	private static string Shown(string name) {
		GameObject digit = GameObject.Find(name);
		// GameObject.Find sees only active objects, so a hidden digit reads as an underscore.
		return digit == null ? "_" : digit.GetComponent<ObjectSequence>().CurrentChild.name;
	}

	/// <summary>
	/// The three displays are read left to right, so "first" is parsed as a number only when all
	/// three of its digits are shown.
	/// </summary>
	private static string Number(string group) { return Shown(group + "0") + Shown(group + "1") + Shown(group + "2"); }

	private static int Result() {
		int a = int.Parse(Number("first")), b = int.Parse(Number("second"));
		bool minus = GameObject.Find("minus") != null;
		int result = minus ? a - b : a + b;
		// the addition behind the operation never carries
		string x = (minus ? result : a).ToString(), y = b.ToString();
		// Both strings are indexed three places, so both are expected to be three digits long. For
		// example, 312 and 145 give digit sums 4, 5 and 7.
		for (int i = 0; i < 3; i++) Assert.True(x[i] + y[i] - 2 * '0' < 10, a + (minus ? "-" : "+") + b);
		return result;
	}

	private static void Answer(int number) {
		foreach (char digit in number.ToString()) Player.Click("key" + digit);
		Player.Click("check");
		Player.Wait(0.6f);
	}

	[Fact]
	public void EveryAnimalAndItsOperationScoreUntilDie() {
		game = (AnimalPuzzleGame)Player.Start("AnimalPuzzleGame");
		for (int i = 1; i <= 3; i++) {
			Assemble(Animal(Halves()[0]));
			// Assembling animal i brings the points to 24, 74 and then 124, and each right answer
			// tops them up to i times 50.
			Assert.Equal(i * 50 - 26, game.points);
			Answer(Result());
		}
		Assert.Empty(Halves());
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		Assert.Equal(150, game.points);
	}

	[Fact]
	public void AWrongHalfAndAWrongResultEachCostALife() {
		game = (AnimalPuzzleGame)Player.Start("AnimalPuzzleGame");
		string first = Halves()[0];
		Player.Click(first);
		Player.Click(Halves().First(h => Animal(h) != Animal(first)));
		Assert.Null(GameObject.Find("heart3"));
		// After a mismatched pair, all six halves of the three animals are still shown.
		Assert.Equal(6, Halves().Length);
		Assemble(Animal(first));
		Answer(Result() + 1);
		Assert.Null(GameObject.Find("heart2"));
		// A wrong answer costs heart2 and clears the answer display.
		Assert.Equal("___", Number("answer"));
		Answer(Result());
		Assert.Equal(50, game.points);
		Assert.NotNull(GameObject.Find("heart1"));
	}

	[Fact]
	public void TypedDigitsShowRightAlignedAndBackspaceTakesTheLastBack() {
		game = (AnimalPuzzleGame)Player.Start("AnimalPuzzleGame");
		Assemble(Animal(Halves()[0]));
		Result();
		foreach (string key in new[] { "key0", "key4", "key7" }) Player.Click(key);
		// After keys 0, 4 and 7 only two places are filled, and backspace drops the 7 and shifts
		// the 4 to the right.
		Assert.Equal("_47", Number("answer"));
		Player.Click("backspace");
		Assert.Equal("__4", Number("answer"));
	}
}
