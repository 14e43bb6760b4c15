// Match Vowels and Consonants: a letter comes down; its button sends it to the box of its forklift.
// The signs of each kind sit on the buttons, so `look` shows which button is which.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class MatchVowAndConsScene {
		public static MonoBehaviour Build() {
			MatchVowAndCons game = Obj("MatchVowAndCons").AddComponent<MatchVowAndCons>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.starAndPoints = Points();
			game.goodEffectPrefab = Effect("goodEffect");

			// The letter starts at y 7, above the play area.
			game.element = Obj("letter", null, 0, 7).transform;
			// Vowels and consonants are separate sequences under one letter, both hidden at the
			// start.
			game.elementSprites = new[] {
				Seq("vowels", game.element, 0, 0, "a", "e", "i", "o", "u"),
				Seq("consonants", game.element, 0, 0, "b", "c", "d", "f", "g", "m", "p", "s")
			};
			foreach (ObjectSequence kind in game.elementSprites) kind.gameObject.SetActive(false);

			Transform left = Button("leftButton", -3), right = Button("rightButton", 3);
			game.buttons = new[] { left.gameObject, right.gameObject };
			// Index 0 of vowSigns is on the left button and index 0 of consSigns on the right.
			game.vowSigns = new[] { Obj("vowelSign", left), Obj("vowelSign", right) };
			game.consSigns = new[] { Obj("consonantSign", right), Obj("consonantSign", left) };
			// Only the first sign of each kind shows, so at the start left means vowel and right
			// consonant.
			game.vowSigns[1].SetActive(false);
			game.consSigns[1].SetActive(false);

			// The vowel forklift stands on the left at x -7, the consonant one on the right at x
			// 7.
			game.forkLifts = new[] { Obj("vowelForklift", null, -7, -2.5f).transform, Obj("consonantForklift", null, 7, -2.5f).transform };
			game.forkLiftTexts = new Transform[2];
			game.boxes = new GameObject[2];
			for (int i = 0; i < 2; i++) {
				game.forkLiftTexts[i] = Obj("text", game.forkLifts[i], 0, -0.5f).transform;
				game.boxes[i] = Obj("box", game.forkLifts[i], 0, 1);
			}
			// Each side's waypoints lead from its button's area, at x ±3, down to its forklift, at
			// x ±7.
			game.leftWaypointObjects = new[] { Obj("leftWaypoint", null, -3, 1).transform, Obj("leftWaypoint", null, -7, -1.5f).transform };
			game.rightWaypointObjects = new[] { Obj("rightWaypoint", null, 3, 1).transform, Obj("rightWaypoint", null, 7, -1.5f).transform };
			return game;
		}

		private static Transform Button(string name, float x) {
			GameObject button = Seq(name, null, x, -4, "up", "down").gameObject;
			Box(button, 2, 1);
			return button.transform;
		}
	}
}
