// Kitchen Stuff Ordering: each round three bottles of one kind in random sizes; swap them into rising order, then OK.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class KitchenStuffOrderingScene {
		public static MonoBehaviour Build() {
			KitchenStuffOrdering game = Obj("KitchenStuffOrdering").AddComponent<KitchenStuffOrdering>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.goodEffectPrefab = Effect("goodEffect");
			// Five kinds of container, each built with four sizes.
			string[] kinds = { "cup", "glass", "pot", "jar", "bottle" };
			game.bottlePrefabs = new GameObject[kinds.Length];
			for (int i = 0; i < kinds.Length; i++) {
				ObjectSequence bottle = Seq(kinds[i], null, 0, 0, "size1", "size2", "size3", "size4");
				// Every size child gets its own SpriteRenderer.
				foreach (GameObject size in bottle.children) size.AddComponent<SpriteRenderer>();
				Box(bottle.gameObject, 2, 3);
				game.bottlePrefabs[i] = Prefab(bottle).gameObject;
			}
			game.bottlePositions = new Transform[3];
			// The three places sit at x -3, 0 and 3 along y -1.
			for (int i = 0; i < 3; i++) game.bottlePositions[i] = Obj("place" + (i + 1), null, i * 3 - 3, -1).transform;
			game.okButton = Obj("ok", null, 6, -3);
			Box(game.okButton);
			return game;
		}
	}
}
