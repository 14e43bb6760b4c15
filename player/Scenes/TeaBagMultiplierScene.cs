// Tea Bag Multiplier: width x height tea bags shown; the product is typed on a keypad and checked with OK.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class TeaBagMultiplierScene {
		public static MonoBehaviour Build() {
			TeaBagMultiplier game = Obj("TeaBagMultiplier").AddComponent<TeaBagMultiplier>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX", 0.1f);
			game.goodEffectPrefab = Effect("goodEffect");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			GameObject bags = Obj("teaBags", null, -6, -3);
			game.teaBags = new MultiDimensionalGameObjectArray[9];
			for (int col = 0; col < 9; col++) {
				// teaBags[col].elements[row] forms a 9 by 9 block, 0.6 apart across and 0.7 apart
				// upward from "teaBags" at (-6, -3).
				game.teaBags[col] = new MultiDimensionalGameObjectArray { elements = new GameObject[9] };
				for (int row = 0; row < 9; row++) game.teaBags[col].elements[row] = Obj("bag_" + col + "_" + row, bags.transform, col * 0.6f, row * 0.7f);
			}
			game.heightNumber = Digit("height", null, -6.5f, 0);
			game.widthNumber = Digit("width", null, -3.5f, -4);
			// Units, tens and hundreds run right to left at x 3.6, 3 and 2.4, and all start
			// hidden.
			game.totalNumbers = new[] { Total("units", 3.6f), Total("tens", 3), Total("hundreds", 2.4f) };
			game.buttons = new GameObject[10];
			// buttons[i] is key (i + 1) % 10, so keys 1 to 9 fill three rows of three and i = 9 is
			// key0 at (2, -2.1), on the same row as del and ok.
			for (int i = 0; i < 10; i++) game.buttons[i] = Button("key" + (i + 1) % 10, 2 + i % 3 * 1.2f, 1.5f - i / 3 * 1.2f);
			game.delButton = Button("del", 3.2f, -2.1f);
			game.okButton = Button("ok", 4.4f, -2.1f);
			return game;
		}

		private static ObjectSequence Total(string name, float x) {
			ObjectSequence digit = Digit(name, null, x, 3);
			digit.gameObject.SetActive(false);
			return digit;
		}

		private static GameObject Button(string name, float x, float y) {
			// Each button has a "normal" child and a "pressed" child.
			GameObject button = Seq(name, null, x, y, "normal", "pressed").gameObject;
			Box(button);
			return button;
		}
	}
}
