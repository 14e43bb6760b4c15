// Whack-a-Mole with Carrot: moles of two colours come up; a click feeds the first carrot to a mole of its colour.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class WhackAMoleWithCarrotScene {
		public static MonoBehaviour Build() {
			WhackAMoleWithCarrot game = Obj("SCRIPT").AddComponent<WhackAMoleWithCarrot>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.gameTime = 15;
			game.redEffectPrefab = Effect("redEffect");
			game.yellowEffectPrefab = Effect("yellowEffect");
			GameObject carrots = Obj("carrots", null, 9.5f, 3.5f);
			game.carrots = new ObjectSequence[3];
			for (int i = 0; i < 3; i++) {
				// The three carrots sit 1.5 apart going down from (9.5, 3.5), each scaled to 0.7.
				game.carrots[i] = Seq("carrot" + (i + 1), carrots.transform, 0, -1.5f * i, "red", "yellow");
				game.carrots[i].transform.localScale = new Vector3(0.7f, 0.7f, 1);
			}

			ObjectSequence mole = Seq("mole", null, 0, 0, "red", "yellow");
			// Each colour child of the mole gets its own Animator; red and yellow come in the same
			// order as the carrots' children.
			foreach (GameObject colour in mole.children) colour.AddComponent<Animator>();
			MoleController controller = mole.gameObject.AddComponent<MoleController>();
			// The "carrotsWanted" sequence, with children "1" and "2", sits 0.9 above the mole's
			// centre.
			controller.moleNr = Seq("carrotsWanted", mole.transform, 0, 0.9f, "1", "2");
			Box(mole.gameObject, 1.5f, 1.5f);
			game.molePrefab = Prefab(mole).gameObject;

			game.scoreFrame = Obj("scoreFrame", null, 0, 0);
			// frameNumbers[0] is the units digit at +0.4 and frameNumbers[1] the tens digit at
			// -0.4; the frame starts hidden.
			game.frameNumbers = new[] { Digit("units", game.scoreFrame.transform, 0.4f, 0), Digit("tens", game.scoreFrame.transform, -0.4f, 0) };
			game.scoreFrame.SetActive(false);
			return game;
		}
	}
}
