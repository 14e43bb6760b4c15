// Bird Game: the bird flies right through seeds; a fall costs a life, reaching endGameX ends the game.
using UnityEngine;
using EduUtils.Characters;
using static Scenes.Scene;

namespace Scenes {

	public static class BirdGameScene {
		public static MonoBehaviour Build() {
			BirdGame game = Obj("BirdGame").AddComponent<BirdGame>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.hitFloorEffectPrefab = Effect("hitFloorEffect");
			game.goodEffectPrefab = Effect("goodEffect");
			// The nine seeds end at x 38, so all of them lie before endGameX.
			game.endGameX = 40;
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			GameObject camera = Obj("Main Camera");
			camera.transform.position = new Vector3(0, 0, -10);
			camera.AddComponent<Camera>();
			game.follower = camera.transform;
			// The points and lives HUD become children of the camera, so they move with it while
			// it follows the bird.
			game.starAndPoints.transform.parent = game.lifeHUD.transform.parent = camera.transform;
			game.mainChar = Obj("bird", null, 0, game.yDefault).AddComponent<FlappyChar>();
			Box(game.mainChar.gameObject);
			Body(game.mainChar.gameObject, true);
			// The ground is 60 wide centred at x 20, reaching from -10 to 50, past endGameX.
			Box(Obj("ground", null, 20, -5.5f), 60, 1);
			GameObject seeds = Obj("seeds");
			for (int i = 0; i < 9; i++) {
				// Seed i sits at x 6 + 4i and y (i % 3 - 1) * 1.5, cycling -1.5, 0, 1.5: seed1 at
				// (6, -1.5), seed9 at (38, 1.5).
				GameObject seed = Obj("seed" + (i + 1), seeds.transform, 6 + i * 4, (i % 3 - 1) * 1.5f);
				Box(Obj("grain", seed.transform), 1, 1, true);
			}
			return game;
		}
	}
}
