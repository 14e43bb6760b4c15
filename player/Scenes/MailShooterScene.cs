// Mail Shooter: a swinging cannon shoots the letter at eight numbered mailboxes on an arc; walls give it back.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class MailShooterScene {
		private static readonly string[] places = { "hundreds", "tens", "units" };

		public static MonoBehaviour Build() {
			MailShooter game = Obj("MailShooter").AddComponent<MailShooter>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.shootFX = Clip("shootFX");
			game.explosionFX = Clip("explosionFX");
			game.goodEffectPrefab = Effect("goodEffect");
			game.badEffectPrefab = Effect("badEffect");
			game.explosionEffectPrefab = Effect("explosionEffect");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();

			game.cannon = Obj("cannon", null, 0, -4);
			game.cannonArrow = Obj("arrow", game.cannon.transform, 0, 1.5f);
			game.openedLetter = Obj("openedLetter", null, 0, -4);
			game.flyingLetter = Obj("letter", null, 0, -4);
			Box(game.flyingLetter, 0.4f, 0.4f);
			// A gravity scale of 0 keeps the letter from falling while it flies.
			Body(game.flyingLetter, false).gravityScale = 0;
			// Three digits under the cannon show its number.
			game.cannonNumbers = Digits(Obj("cannonNumber", null, 0, -5).transform);

			// the boxes 15 degrees apart on an arc of radius 7 round the cannon, box 0 on the left
			game.mailBoxes = new ObjectSequence[8];
			game.mailBoxNumbers = new GameObject[8];
			for (int i = 0; i < 8; i++) {
				// Angles run from -52.5° to 52.5° in steps of 15: box 0 sits at about (-5.55,
				// 0.26), box 4 at about (0.91, 2.94), the row symmetric about the cannon's x 0.
				float angle = (15 * i - 52.5f) * Mathf.Deg2Rad, x = 7 * Mathf.Sin(angle), y = -4 + 7 * Mathf.Cos(angle);
				game.mailBoxes[i] = Seq("mailbox" + i, null, x, y, "red", "blue", "yellow");
				game.mailBoxNumbers[i] = Obj("number" + i, null, x, y);
				// The number object carries the trigger box; the mailbox sequence gets none here.
				Box(game.mailBoxNumbers[i], 0.8f, 0.8f, true);
				Digits(game.mailBoxNumbers[i].transform);
			}
			// Side walls stand at x ±9.5, 12 high, and the top wall at y 5.5, 20 wide, all
			// triggers.
			game.walls = new[] { Wall("wallLeft", -9.5f, 0, 1, 12), Wall("wallRight", 9.5f, 0, 1, 12), Wall("wallTop", 0, 5.5f, 20, 1) };

			GameObject bee = Obj("bee");
			Box(bee, 1, 0.6f);
			game.beePrefab = Prefab(bee.transform).gameObject;
			// Bees spawn at x -8 or 8 on y 0.
			game.beeSpawnPoints = new[] { Obj("beeSpawnLeft", null, -8, 0).transform, Obj("beeSpawnRight", null, 8, 0).transform };
			return game;
		}

		private static ObjectSequence[] Digits(Transform number) {
			ObjectSequence[] digits = new ObjectSequence[3];
			// Digit i gets x of (i - 1) * 0.3, so hundreds, tens and units sit at -0.3, 0 and 0.3.
			for (int i = 0; i < 3; i++) digits[i] = Digit(places[i], number, (i - 1) * 0.3f, 0);
			return digits;
		}

		private static GameObject Wall(string name, float x, float y, float w, float h) {
			GameObject wall = Obj(name, null, x, y);
			Box(wall, w, h, true);
			return wall;
		}
	}
}
