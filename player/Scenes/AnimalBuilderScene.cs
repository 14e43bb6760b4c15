// Animal Builder: six animals to spell by swapping their syllables, then to build from the parts of their statues.
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class AnimalBuilderScene {
		/// <summary>
		/// Each entry holds the syllables of one animal split by '|'; Build joins them for object
		/// names ("ze|bra" gives "zebra") and makes one syllable object per piece, so "kan|ga|roo"
		/// yields three. The six entries set the length of every per-animal array.
		/// </summary>
		private static readonly string[] words = { "ze|bra", "ti|ger", "pan|da", "mon|key", "e|le|phant", "kan|ga|roo" };
		/// <summary>
		/// Suffixes of the three parts that Parts makes under both a statue and an animal, e.g.
		/// "zebra_tail", "zebra_body" and "zebra_head".
		/// </summary>
		private static readonly string[] parts = { "_tail", "_body", "_head" };

		public static MonoBehaviour Build() {
			AnimalBuilder game = Obj("AnimalBuilder").AddComponent<AnimalBuilder>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.goodEffectPrefab = Effect("goodEffect");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			// One count sizes all five per-animal arrays, so index i in any of them belongs to the
			// same word.
			int n = words.Length;
			game.statues = new GameObject[n];
			game.animals = new GameObject[n];
			game.animalTexts = new GameObject[n];
			game.animalParts = new MultiDimensionalGameObjectArray[n];
			game.animalTextParts = new MultiDimensionalGameObjectArray[n];
			// Collects the parts of all statues in one flat list, three per animal in word order,
			// stored at the end as statueAnimals.
			List<GameObject> statueParts = new List<GameObject>();
			for (int i = 0; i < n; i++) {
				string[] syllables = words[i].Split('|');
				string name = string.Join("", syllables);
				game.statues[i] = Obj(name + "Statue", null, 3, 0);
				foreach (GameObject part in Parts(game.statues[i], name)) {
					Box(part);
					statueParts.Add(part);
				}
				game.statues[i].SetActive(false);
				GameObject animal = game.animals[i] = Obj(name, null, -4, 0);
				game.animalTextParts[i] = new MultiDimensionalGameObjectArray { elements = new GameObject[syllables.Length] };
				for (int j = 0; j < syllables.Length; j++) {
					// Syllable j gets x of j * 1.5 - 1.5: two syllables sit at -1.5 and 0, three
					// at -1.5, 0 and 1.5, all at y 3 under the animal.
					GameObject syllable = game.animalTextParts[i].elements[j] = Obj(syllables[j], animal.transform, j * 1.5f - 1.5f, 3);
					syllable.AddComponent<SpriteRenderer>();
					Box(syllable, 1.2f, 0.8f);
				}
				// The whole word takes the joined name and sits at x 0 above the animal; it starts
				// hidden while the syllables show.
				game.animalTexts[i] = Obj(name, animal.transform, 0, 3);
				game.animalTexts[i].SetActive(false);
				game.animalParts[i] = new MultiDimensionalGameObjectArray { elements = Parts(animal, name) };
				foreach (GameObject part in game.animalParts[i].elements) part.SetActive(false);
				animal.SetActive(false);
			}
			game.statueAnimals = statueParts.ToArray();
			game.buttons = new[] { Button("left", 1), Button("right", 5) };
			game.animalEffectPos = Obj("effectPos", null, -4, 0).transform;
			return game;
		}

		private static GameObject[] Parts(GameObject root, string name) {
			GameObject[] made = new GameObject[parts.Length];
			// Part i gets x of i - 1, so tail, body and head sit at -1, 0 and 1 under their root.
			for (int i = 0; i < parts.Length; i++) made[i] = Obj(name + parts[i], root.transform, i - 1, 0);
			return made;
		}

		private static GameObject Button(string name, float x) {
			ObjectSequence button = Seq(name, null, x, -3, "normal", "pressed");
			Box(button.gameObject);
			button.gameObject.SetActive(false);
			return button.gameObject;
		}
	}
}
