// Leaf Division: result : divisor = quotient on three leaves, one hidden; three leaves below to pick it from.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class LeafDivisionScene {
		public static MonoBehaviour Build() {
			// The stopwatch is made before the game so it can be assigned at once.
			Stopwatch stopwatch = Obj("stopwatch", null, 6, 3).AddComponent<Stopwatch>();
			stopwatch.hand = Obj("hand", stopwatch.transform).transform;
			LeafDivision game = Obj("LeafDivision").AddComponent<LeafDivision>();
			game.stopWatch = stopwatch;
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.goodEffectPrefab = Effect("goodEffect").gameObject;
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			// result, divisor and quotient sit at x -3, 0 and 3, with ":" and "=" between them at
			// -1.5 and 1.5.
			game.calcElements = new[] { Leaf("result", -3, 2), Leaf("divisor", 0, 2), Leaf("quotient", 3, 2) };
			Obj(":", null, -1.5f, 2);
			Obj("=", null, 1.5f, 2);
			// The three leaves to pick from lie in a row below, at y -2.
			game.variants = new[] { Leaf("leaf1", -3, -2), Leaf("leaf2", 0, -2), Leaf("leaf3", 3, -2) };
			return game;
		}

		private static LeafNumber Leaf(string name, float x, float y) {
			GameObject go = Obj(name, null, x, y);
			Box(go, 2, 2);
			LeafNumber leaf = go.AddComponent<LeafNumber>();
			// The background shows either a question or a plain leaf.
			leaf.background = Seq("background", go.transform, 0, 0, "question", "leaf");
			// Two digits, tens at -0.3 and units at 0.3.
			leaf.numbers = new[] { Digit("tens", go.transform, -0.3f, 0), Digit("units", go.transform, 0.3f, 0) };
			leaf.highlight = Obj("highlight", go.transform);
			return leaf;
		}
	}
}
