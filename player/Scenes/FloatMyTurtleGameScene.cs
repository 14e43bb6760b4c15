// Float My Turtle: holding the mouse runs the fan and pushes the turtle right; it catches the falling
// letter that its word misses.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class FloatMyTurtleGameScene {
		public static MonoBehaviour Build() {
			FloatMyTurtleGame game = Obj("FloatMyTurtleGame").AddComponent<FloatMyTurtleGame>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.fanFX = Clip("fanFX", 2);
			// Four words to ask, a letter spawned every 3 seconds, and two fall phases: to y -4 at
			// speed 2.5, then to y -6 at speed 0.5.
			game.toAsk = 4;
			game.letterSpawnRate = 3;
			game.firstTargetY = -4;
			game.firstFallSpeed = 2.5f;
			game.secondTargetY = -6;
			game.secondFallSpeed = 0.5f;
			game.goodEffectPrefab = Effect("goodEffect");
			game.badEffectPrefab = Effect("badEffect");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();

			GameObject turtle = Obj("turtle", null, -4, -2.5f);
			Box(turtle, 2, 1);
			Body(turtle, true);
			game.turtle = turtle.AddComponent<TurtleControler>();
			game.turtle.moveSpeed = 4;
			game.turtle.minX = -4.5f;
			game.turtle.maxX = 4.5f;
			game.turtle.heads = new GameObject[3];
			string[] heads = { "head", "happyHead", "sadHead" };
			// The three heads share one spot, (1, 0.3) from the turtle.
			for (int i = 0; i < 3; i++) game.turtle.heads[i] = Obj(heads[i], turtle.transform, 1, 0.3f);
			// words and missing pair up by index: "_ar" misses "m", "lu_a" misses "n".
			string[] words = { "_ar", "lu_a", "la_a", "_or" }, missing = { "m", "n", "m", "n" };
			game.turtle.word = Seq("word", turtle.transform, 0, 1, words);
			// Each word gets a child named its missing letter.
			for (int i = 0; i < words.Length; i++) Obj(missing[i], game.turtle.word.children[i].transform);

			game.fan = Obj("fan", null, -6.5f, -2.5f).AddComponent<TurtleFanControler>();
			game.fan.mainScript = game;
			game.fan.animControler = game.fan.gameObject.AddComponent<Animator>();
			game.fan.effect = Obj("wind", game.fan.transform, 1, 0).AddComponent<ParticleSystem>();

			GameObject spawns = Obj("spawns");
			game.spawnPositions = new Transform[3];
			// Spawn i sits at x i * 2 - 1.5: -1.5, 0.5 and 2.5, all at y 5.
			for (int i = 0; i < 3; i++) game.spawnPositions[i] = Obj("spawn" + (i + 1), spawns.transform, i * 2 - 1.5f, 5).transform;
			// Only the letters m and n are built, the two that the missing list uses.
			game.letters = new[] { Letter("m"), Letter("n") };
			return game;
		}

		private static GameObject Letter(string name) {
			// A letter is a 0.5 trigger box made into a prefab.
			return Prefab(Box(Obj(name), 0.5f, 0.5f, true)).gameObject;
		}
	}
}
