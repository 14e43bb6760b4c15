// Monkey Catch Banana: rocks and bananas fall; the monkey steps left and right to catch the bananas.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class MonkeyCatchBananaScene {
		public static MonoBehaviour Build() {
			MonkeyCatchBanana game = Obj("MonkeyCatchBanana").AddComponent<MonkeyCatchBanana>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.numberOfBananaToWin = 5;
			game.goodEffectPrefab = Effect("goodEffect");
			game.badEffectPrefab = Effect("badEffect");
			// Rock and banana are the two children of one sequence, so one prefab carries both
			// looks of a falling item.
			ObjectSequence falling = Seq("fallingObject", null, 0, 0, "rock", "banana");
			Box(falling.gameObject, 0.6f, 0.6f, true);
			game.fallinObjectPrefab = Prefab(falling).gameObject;
			game.monkey = Obj("monkey", null, 0, -3.5f);
			Box(game.monkey);
			Body(game.monkey, true);
			game.monkeyAnimator = game.monkey.AddComponent<Animator>();
			game.yellowBar = Obj("yellowBar", Obj("bar", null, -8, -2).transform).transform;
			// A y scale of 0 gives the yellow bar no height at the start; it sits under "bar",
			// placed at x -8, y -2.
			game.yellowBar.localScale = new Vector3(1, 0, 1);
			// Index 0 is the left button at x -7.5 and index 1 the right one at x 7.5, mirrored
			// about the centre.
			game.buttons = new[] { Button("left", -7.5f), Button("right", 7.5f) };
			return game;
		}

		/// <summary>
		/// Both buttons share y -4.5 and a default box; only the name and x differ.
		/// </summary>
		private static GameObject Button(string name, float x) {
			GameObject button = Obj(name, null, x, -4.5f);
			Box(button);
			return button;
		}
	}
}
