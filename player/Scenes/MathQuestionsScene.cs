// Math Questions: a question, three answers to pick from (the first is right), then its number on a calculator.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class MathQuestionsScene {
		// question|right answer|wrong|wrong|number
		private static readonly string[][] data = {
			new[] { "6 apples and 3 more|6+3|6-3|6x3|9", "8 birds, 5 fly away|8-5|8+5|8x5|3", "4 boxes of 5 pens|4x5|4+5|5-4|20", "7 cats and 7 dogs|7+7|7-7|7x7|14" },
			new[] { "9 pears, 4 eaten|9-4|9+4|9x4|5", "3 rows of 6 chairs|3x6|3+6|6-3|18", "12 eggs and 5 more|12+5|12-5|12x5|17", "10 kites, 2 lost|10-2|10+2|10x2|8" }
		};

		public static MonoBehaviour Build() {
			MathQuestions game = Obj("MathQuestions").AddComponent<MathQuestions>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX", 0.1f);
			game.goodEffectPrefab = Effect("goodEffect");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.sets = new GameObject[data.Length];
			game.questions = new ObjectSequence[data.Length];
			game.questionAnswers = new MultiDimensionalSpriteArray[data.Length * 4];
			game.correctAnswers = new int[data.Length * 4];
			for (int s = 0; s < data.Length; s++) {
				game.sets[s] = Obj("set" + (s + 1));
				// Splitting gives five fields: question, right answer, two wrong answers and the
				// number.
				string[][] parts = System.Array.ConvertAll(data[s], q => q.Split('|'));
				// Each set holds four question texts in one sequence.
				game.questions[s] = Seq("questions", game.sets[s].transform, 0, 3, System.Array.ConvertAll(parts, p => p[0]));
				for (int q = 0; q < 4; q++) {
					Transform question = game.questions[s].children[q].transform;
					// Answers are stored flat at s * 4 + q: set 1, question 2 is index 6.
					game.questionAnswers[s * 4 + q] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[3] };
					// The three choices at x -3, 0 and 3 each list the same three answers, right
					// first.
					for (int i = 0; i < 3; i++) game.questionAnswers[s * 4 + q].elements[i] = Seq("choice" + (i + 1), question, i * 3 - 3, -3, parts[q][1], parts[q][2], parts[q][3]);
					// "6 apples and 3 more" stores 9.
					game.correctAnswers[s * 4 + q] = int.Parse(parts[q][4]);
				}
				game.sets[s].SetActive(false);
			}
			game.buttons = new GameObject[3];
			// The answer buttons line up at x -3, 0 and 3 along y 0.
			for (int i = 0; i < 3; i++) game.buttons[i] = Button("answer" + (i + 1), null, i * 3 - 3, 0);
			game.calculator = Obj("calculator", null, 0, -3);
			game.numberButtons = new GameObject[10];
			// Number keys n0 to n9 run from x -6 to 3.9 in steps of 1.1, with back and ok after
			// them at 5.2 and 6.4.
			for (int i = 0; i < 10; i++) game.numberButtons[i] = Button("n" + i, game.calculator.transform, i * 1.1f - 6, 0);
			game.backButton = Button("back", game.calculator.transform, 5.2f, 0);
			game.okButton = Button("ok", game.calculator.transform, 6.4f, 0);
			// Index 0 is the units digit at x 4.6, index 1 the tens at x 4.
			game.numbers = new[] { Digit("units", game.calculator.transform, 4.6f, 1.5f), Digit("tens", game.calculator.transform, 4, 1.5f) };
			foreach (ObjectSequence digit in game.numbers) digit.gameObject.SetActive(false);
			game.calculator.SetActive(false);
			return game;
		}

		private static GameObject Button(string name, Transform parent, float x, float y) {
			GameObject button = Seq(name, parent, x, y, "normal", "pressed").gameObject;
			Box(button);
			return button;
		}
	}
}
