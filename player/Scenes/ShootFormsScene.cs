// Shoot Forms: forms fly from six spawn points at the gun; shoot those of the word shown, walls take stray bullets.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class ShootFormsScene {
		private static readonly string[] words = { "sphere", "cube", "cone" };
		/// <summary>
		/// Each form name starts with its word, three forms per word, grouped in the same order as
		/// words.
		/// </summary>
		private static readonly string[] forms = {
			"sphere_ball", "sphere_globe", "sphere_orange", "cube_dice", "cube_box", "cube_gift", "cone_hat", "cone_icecream", "cone_funnel"
		};

		public static MonoBehaviour Build() {
			// This scene makes its own camera with EDUCam, which none of the other scenes here do.
			GameObject cam = Obj("Main Camera");
			cam.AddComponent<Camera>();
			cam.AddComponent<EDUCam>();
			ShootForms game = Obj("ShootForms").AddComponent<ShootForms>();
			game.formMoveSpeedForTimeCalc = 0.5f;
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.goodEffectPrefab = Effect("goodEffect");
			game.badEffectPrefab = Effect("badEffect");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			// The word sequence has one child per entry of words, in that order, and each child
			// gets a SpriteRenderer next.
			game.word = Seq("word", null, 0, 5, words);
			foreach (GameObject w in game.word.children) w.AddComponent<SpriteRenderer>();

			ObjectSequence form = Seq("CorpuriGeometrice", null, 0, 0, forms);
			form.gameObject.AddComponent<FormController>();
			Box(form.gameObject, 0.5f, 0.5f);
			game.formPrefab = Prefab(Body(form.gameObject, true)).gameObject;
			GameObject bullet = Obj("bullet");
			Box(bullet, 0.2f, 0.2f, true);
			game.bulletPrefab = Prefab(Body(bullet, true)).gameObject;

			game.gun = Obj("gun", null, 0, -4.5f);
			Box(game.gun, 2, 2, true);
			game.gunBulletSpawnPoint = Obj("bulletSpawn", game.gun.transform, 0, 1).transform;
			game.gunDirection = Obj("direction", game.gun.transform, 0, 30).transform;
			// spawn points 24 degrees apart on a circle round the gun, so no form stands in the way of a shot at another
			game.formSpawnPoints = new Transform[6];
			for (int i = 0; i < 6; i++) {
				// i * 24 - 60 gives -60, -36, -12, 12, 36 and 60 degrees from straight up,
				// symmetric about the vertical.
				float angle = (i * 24 - 60) * Mathf.Deg2Rad;
				// The points lie on a radius of 9 around the gun at (0, -4.5): i = 0 lands near
				// (-7.79, 0) and i = 2 near (-1.87, 4.30).
				game.formSpawnPoints[i] = Obj("spawn" + (i + 1), null, 9 * Mathf.Sin(angle), -4.5f + 9 * Mathf.Cos(angle)).transform;
			}
			// Side walls 12 high at x ±10 and top and bottom walls 21 wide at y ±6 overlap at the
			// corners, closing the screen all round.
			game.walls = new[] { Wall("WallLeft", -10, 0, 1, 12), Wall("WallRight", 10, 0, 1, 12), Wall("WallTop", 0, 6, 21, 1), Wall("WallBottom", 0, -6, 21, 1) };
			return game;
		}

		private static GameObject Wall(string name, float x, float y, float w, float h) {
			GameObject wall = Obj(name, null, x, y);
			Box(wall, w, h, true);
			return wall;
		}
	}
}
