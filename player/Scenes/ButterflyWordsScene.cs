// Butterfly Words: two butterflies come down, each under a bubble with a word; one word is spelt right.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class ButterflyWordsScene {
		public static MonoBehaviour Build() {
			ButterflyWords game = Obj("ButterflyWords").AddComponent<ButterflyWords>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.goodEffectPrefab = Effect("goodEffect");
			game.badEffectPrefab = Effect("badEffect");

			string[] sides = { "left", "right" };
			game.spawnPoints = new Transform[2];
			game.bubbles = new GameObject[2];
			game.texts = new ObjectSequence[2];
			for (int i = 0; i < 2; i++) {
				// x is -4 for the left side and 4 for the right; the spawn sits at y 7 above its
				// bubble at y -0.5.
				float x = i * 8 - 4;
				game.spawnPoints[i] = Obj(sides[i] + "Spawn", null, x, 7).transform;
				// Each bubble has three states: plain, wrong and right.
				game.bubbles[i] = Seq(sides[i] + "Bubble", null, x, -0.5f, "plain", "wrong", "right").gameObject;
				Box(game.bubbles[i], 2.5f, 1.5f);
				// each word spelt right, then spelt wrong
				game.texts[i] = Seq(sides[i] + "Word", game.bubbles[i].transform, 0, 0, "flower", "flawer", "garden", "gardin", "summer", "sumer", "yellow", "yelow", "rabbit", "rabit");
				game.texts[i].gameObject.SetActive(false);
				game.bubbles[i].SetActive(false);
			}

			ObjectSequence butterfly = Seq("Butterfly", null, 0, 0, "blueWings", "redWings", "greenWings", "orangeWings");
			// Each wing colour gets its own Animator.
			foreach (GameObject kind in butterfly.children) kind.AddComponent<Animator>();
			Box(butterfly.gameObject, 1.5f, 1.5f);
			// The butterfly built here becomes a prefab, and only the prefab's object is kept.
			game.butterflyPrefab = Prefab(butterfly).gameObject;
			return game;
		}
	}
}
