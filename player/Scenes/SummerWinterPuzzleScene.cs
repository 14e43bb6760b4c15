// Summer Winter Puzzle: 24 animals on a 4 x 6 grid, 12 of summer and 12 of winter; the winter ones go to x 2 and 3.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class SummerWinterPuzzleScene {
		private static readonly string[] animals = {
			"lion", "zebra", "giraffe", "camel", "parrot", "monkey", "hippo", "flamingo", "cheetah", "crocodile", "kangaroo", "elephant",
			"polarBear", "penguin", "seal", "walrus", "arcticFox", "reindeer", "snowyOwl", "husky", "yak", "lynx", "moose", "orca"
		};

		public static MonoBehaviour Build() {
			SummerWinterPuzzle game = Obj("SummerWinterPuzzle").AddComponent<SummerWinterPuzzle>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.clickFX = Clip("clickFX");
			game.goodEffectPrefab = Effect("goodEffect");
			game.starAndPoints = Points();
			game.timerGreenBarTransform = Obj("timerBar", null, -6, 4).transform;
			// An x scale of 0 makes the timer bar start empty.
			game.timerGreenBarTransform.localScale = new Vector3(0, 1, 1);
			game.elements = new GameObject[24];
			game.elementSequences = new ObjectSequence[24];
			for (int i = 0; i < 24; i++) {
				// Column i % 4 gives x from -2.25 to 2.25 and row i / 4 gives y from -3 up to 3,
				// with row 0 at the bottom: i = 9 lands at (-0.75, -0.6).
				GameObject element = game.elements[i] = Obj("element" + i, null, i % 4 * 1.5f - 2.25f, i / 4 * 1.2f - 3);
				Box(element, 1.2f, 1);
				ElementController coords = element.AddComponent<ElementController>();
				// xCoord holds the column (0 to 3) and yCoord the row (0 to 5).
				coords.xCoord = i % 4;
				coords.yCoord = i / 4;
				// The yellow and blue children start hidden.
				Obj("yellow", element.transform).SetActive(false);
				Obj("blue", element.transform).SetActive(false);
				// Every element gets a sequence of all 24 animals, one child for each.
				game.elementSequences[i] = Seq("animal", element.transform, 0, 0, animals);
			}
			return game;
		}
	}
}
