/*
 * Plays MathQuestions. The shown question is the one whose first answer element is active in the
 * hierarchy. The right answer is the element whose sequence stands at child 0. After picking it,
 * the test types the correct number on a calculator and presses ok.
 */
using UnityEngine;
using Xunit;

public class MathQuestionsTests {
	/// <summary>
	/// The field is static so the static helpers can reach the game, and each test sets it right
	/// after Start.
	/// </summary>
	private static MathQuestions game;

	// The shown question's answers; its right one is child 0 of an answer sequence.
	private static int Question() {
		return System.Array.FindIndex(game.questionAnswers, a => a.elements[0].gameObject.activeInHierarchy);
	}

	private static string Answer(bool right) {
		int b = System.Array.FindIndex(game.questionAnswers[Question()].elements, e => (e.CurrentChildIndex == 0) == right);
		// Element b is clicked as answer b+1, so element 0 is "answer1".
		return "answer" + (b + 1);
	}

	private static void Type(int n) {
		// Types each decimal digit in turn, so 42 clicks n4 then n2.
		foreach (char digit in n.ToString()) Player.Click("n" + digit);
	}

	private static int Lives() {
		Transform lives = GameObject.Find("lives").transform;
		int n = 0;
		for (int i = 0; i < lives.childCount; i++) n += lives.GetChild(i).gameObject.activeSelf ? 1 : 0;
		return n;
	}

	[Fact]
	public void EveryQuestionAnsweredAndCalculatedEndsGood() {
		game = (MathQuestions)Player.Start("MathQuestions");
		for (int i = 1; i <= 4; i++) {
			Player.Click(Answer(true));
			Assert.NotNull(GameObject.Find("calculator"));
			// Typing n1 and erasing it with back must leave the real answer to be typed in full.
			Player.Click("n1");
			Player.Click("back");
			Type(game.correctAnswers[Question()]);
			Player.Click("ok");
			Assert.Equal(20 * i, game.points);
			Player.Wait(0.6f);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		Assert.Equal(3, Lives());
	}

	[Fact]
	public void WrongAnswerAndWrongNumberEachCostALife() {
		game = (MathQuestions)Player.Start("MathQuestions");
		string wrong = Answer(false);
		Player.Click(wrong);
		Player.Click(wrong);
		Assert.Equal(2, Lives());
		Player.Click(Answer(true));
		Type(game.correctAnswers[Question()] + 1);
		Player.Click("ok");
		// The second ok after the wrong number must not cost another life: one wrong answer and
		// one wrong number leave one.
		Player.Click("ok");
		Assert.Equal(1, Lives());
		Assert.Null(GameObject.Find("units"));
		Type(game.correctAnswers[Question()]);
		Player.Click("ok");
		Assert.Equal(20, game.points);
	}
}
