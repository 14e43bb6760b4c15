// Animal Puzzle: six halves of three animals on the board; each animal put together asks a sum or a difference.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class AnimalPuzzleGameScene {
		private static readonly string[] animals = { "cat", "dog", "cow", "pig", "hen", "duck", "goat", "horse", "sheep", "fox", "bear", "lion", "frog", "owl", "rabbit" };

		public static MonoBehaviour Build() {
			AnimalPuzzleGame game = Obj("AnimalPuzzleGame").AddComponent<AnimalPuzzleGame>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.animalPieces = new ObjectSequence[6];
			for (int i = 0; i < 6; i++) {
				// Piece i gets x of i * 2 - 5, so the six pieces sit at -5, -3, -1, 1, 3 and 5
				// along y -3.5.
				game.animalPieces[i] = Halves("piece" + i, i * 2 - 5, -3.5f);
				foreach (GameObject half in game.animalPieces[i].children) Box(half, 1.5f, 1.5f);
			}
			game.grayBox = Obj("grayBox", null, -3, 2);
			Box(game.grayBox, 4, 3);
			// Both assembled sequences sit at (-3, 2), the same point as grayBox and goodEffect.
			game.assambledPieces = new[] { Halves("assembled0", -3, 2), Halves("assembled1", -3, 2) };
			game.goodEffect = Obj("goodEffect", null, -3, 2).AddComponent<ParticleSystem>();
			game.animalCalc = Calculator(game);
			return game;
		}

		// a front and a back for each of the 15 animals
		private static ObjectSequence Halves(string name, float x, float y) {
			// Thirty entries, two for each of the 15 animals; adding an animal needs this count
			// raised with it.
			string[] halves = new string[30];
			// i / 2 picks the animal and i % 2 the half: index 0 is "cat_front", 1 "cat_back", 29
			// "rabbit_back".
			for (int i = 0; i < 30; i++) halves[i] = animals[i / 2] + (i % 2 == 0 ? "_front" : "_back");
			return Seq(name, null, x, y, halves);
		}

		private static AnimalCalculator Calculator(AnimalPuzzleGame game) {
			GameObject root = Obj("calculator", null, 3, 1);
			AnimalCalculator calc = root.AddComponent<AnimalCalculator>();
			calc.mainScript = game;
			// The animal sequence uses the same list order as Halves, so animal k goes with halves
			// 2k and 2k + 1.
			calc.animal = Seq("animal", root.transform, -1, 2, animals);
			calc.firstNumberGroup = Digits("first", root, 2);
			calc.sign = Seq("sign", root.transform, 1, 1.2f, "plus", "minus");
			calc.secondNumberGroup = Digits("second", root, 1.2f);
			calc.thirddNumberGroup = Digits("answer", root, 0.2f);
			calc.goodIncon = Obj("good", root.transform, 3.5f, 0.2f);
			calc.badIcon = Obj("bad", root.transform, 3.5f, 0.2f);
			calc.numberButtons = new GameObject[10];
			// Key i sits in column i % 5 and row i / 5: keys 0 to 4 on the top row, 5 to 9 below;
			// key 7 is column 2, row 1, at (1.6, -1.8).
			for (int i = 0; i < 10; i++) calc.numberButtons[i] = Button("key" + i, root, i % 5, i / 5);
			// Backspace and check take column 5, just right of the digit keys.
			calc.backSpace = Button("backspace", root, 5, 0);
			calc.checkButton = Button("check", root, 5, 1);
			root.SetActive(false);
			return calc;
		}

		private static ObjectSequence[] Digits(string name, GameObject root, float y) {
			ObjectSequence[] group = new ObjectSequence[3];
			// The three digits of a group sit 0.6 apart from x 2: at 2, 2.6 and 3.2.
			for (int i = 0; i < 3; i++) group[i] = Digit(name + i, root.transform, 2 + i * 0.6f, y);
			return group;
		}

		private static GameObject Button(string name, GameObject root, int col, int row) {
			// Columns step 0.8 to the right and rows 0.8 down from y -1.
			GameObject button = Obj(name, root.transform, col * 0.8f, -1 - row * 0.8f);
			Box(button, 0.7f, 0.7f);
			return button;
		}
	}
}
