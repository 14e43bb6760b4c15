// Word Color: sixteen labels in pairs of words, one of each pair coloured; colour the other with its pair or a pencil.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class WordColorGameScene {
		public static MonoBehaviour Build() {
			WordColorGame game = Obj("WordColorGame").AddComponent<WordColorGame>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			// This field takes the effect's GameObject rather than the effect component.
			game.goodEffectPrefab = Effect("goodEffect").gameObject;
			game.labelSelectedBg = Obj("labelSelected");
			game.labelSelectedBg.SetActive(false);
			string[] colors = { "red", "green", "blue", "yellow" };
			game.words = new LabeledWord[16];
			for (int i = 0; i < 16; i++) {
				// Column i % 4 gives x from -3.75 to 3.75 and row i / 4 gives y from 2.25 down to
				// -2.25: i = 6 is "label_1_2" at (1.25, 0.75).
				GameObject label = Obj("label_" + i / 4 + "_" + i % 4, null, i % 4 * 2.5f - 3.75f, 2.25f - i / 4 * 1.5f);
				Box(label, 2, 1);
				game.words[i] = label.AddComponent<LabeledWord>();
				// Child 0 is blank, so colour k of colors is child k + 1.
				game.words[i].colorSprite = Seq("color", label.transform, 0, 0, "blank", "red", "green", "blue", "yellow");
				// Each word comes lower case then upper case, at indices 2k and 2k + 1.
				game.words[i].wordSprite = Seq("word", label.transform, 0, 0, "cat", "CAT", "dog", "DOG", "sun", "SUN", "hat", "HAT",
					"cup", "CUP", "pen", "PEN", "box", "BOX", "fox", "FOX");
			}
			game.colors = new ObjectSequence[colors.Length];
			for (int i = 0; i < colors.Length; i++) {
				// The pencils sit 1.5 apart at y -4, with x running from -2.25 to 2.25.
				game.colors[i] = Seq("pencil_" + colors[i], null, i * 1.5f - 2.25f, -4, "normal", "pressed");
				Box(game.colors[i].gameObject);
			}
			return game;
		}
	}
}
