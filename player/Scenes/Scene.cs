// What the scene builders share: plain objects, colliders, sequences, prefabs, the HUD, sounds and effects.
using UnityEngine;
using EduUtils.Visual;
using EduUtils.GameUtil;

namespace Scenes {

	public static class Scene {
		private static GameObject prefabs;

		/// <summary>
		/// With worldPositionStays false, x and y are local to the parent; a null parent leaves the
		/// object at the scene root. z is always 0.
		/// </summary>
		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y);
			return go;
		}

		/// <summary>
		/// A trigger box reports overlaps but does not push rigidbodies.
		/// </summary>
		public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false) {
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(w, h);
			box.isTrigger = trigger;
			return box;
		}

		public static Rigidbody2D Body(GameObject go, bool kinematic) {
			Rigidbody2D body = go.AddComponent<Rigidbody2D>();
			body.isKinematic = kinematic;
			return body;
		}

		// An ObjectSequence whose children are named as given, the first one shown.
		public static ObjectSequence Seq(string name, Transform parent, float x, float y, params string[] children) {
			// The children are made after the component, so setCurrentChildIndex(0) shows the
			// first child and hides the rest.
			ObjectSequence seq = Obj(name, parent, x, y).AddComponent<ObjectSequence>();
			seq.children = new GameObject[children.Length];
			for (int i = 0; i < children.Length; i++) seq.children[i] = Obj(children[i], seq.transform);
			seq.setCurrentChildIndex(0);
			return seq;
		}

		// a grid of rows x cols cells named cell_ROW_COL, 1.5 apart, about the parent's centre
		public static GridRep Grid(string name, Transform parent, int rows, int cols) {
			GridRep grid = Obj(name, parent).AddComponent<GridRep>();
			grid.rows = rows;
			grid.cols = cols;
			for (int r = 0; r < rows; r++) {
				// Cells are added row by row, matching GridRep's row * cols + col lookup. For 2
				// rows and 4 cols: x is -2.25, -0.75, 0.75, 2.25 and y is 0.75 then -0.75.
				for (int c = 0; c < cols; c++) Obj("cell_" + r + "_" + c, grid.transform, c * 1.5f - (cols - 1) * 0.75f, (rows - 1) * 0.75f - r * 1.5f);
			}
			return grid;
		}

		// the up, down, left and right buttons, each shown normal or pressed
		public static GameObject[] Arrows(Transform parent) {
			string[] directions = { "up", "down", "left", "right" };
			GameObject[] buttons = new GameObject[4];
			for (int i = 0; i < 4; i++) {
				// The buttons sit at y -4, with x 5, 6.2, 7.4 and 8.6. The tests click them by
				// these names.
				buttons[i] = Seq(directions[i], parent, 5 + i * 1.2f, -4, "normal", "pressed").gameObject;
				Box(buttons[i]);
			}
			return buttons;
		}

		public static ObjectSequence Digit(string name, Transform parent, float x, float y) {
			// A child's index equals its digit, so setCurrentChildIndex(d) shows d.
			return Seq(name, parent, x, y, "0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
		}

		// A prefab is kept out of the scene, under an inactive holder; its copies are active.
		public static T Prefab<T>(T component) where T : Component {
			// The holder is made once and reused. If it has been destroyed, Unity's == null is
			// true and a new one is made.
			if (prefabs == null) {
				prefabs = new GameObject("prefabs");
				prefabs.SetActive(false);
			}
			// Under the inactive holder the prefab's scripts do not run. Its own activeSelf stays
			// true, so a copy made at the root is active.
			component.transform.SetParent(prefabs.transform, false);
			return component;
		}

		public static ParticleSystemCleaner Effect(string name, float seconds = 0.5f) {
			GameObject go = new GameObject(name);
			go.AddComponent<ParticleSystem>().duration = seconds;
			return Prefab(go.AddComponent<ParticleSystemCleaner>());
		}

		public static StarAndPoints Points() { return Obj("starAndPoints", null, -6, 4).AddComponent<StarAndPoints>(); }

		public static LifeHUD Lives() {
			LifeHUD lives = Obj("lives", null, 6, 4).AddComponent<LifeHUD>();
			// The hearts are heart1 to heart3, at x 0.6, 1.2 and 1.8. The tests find them by these
			// names.
			for (int i = 1; i <= 3; i++) Obj("heart" + i, lives.transform, i * 0.6f);
			return lives;
		}

		public static AudioClip Clip(string name, float seconds = 0.5f) {
			// The length is in samples, mono at 44100 per second: 0.5 s gives 22050.
			return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		}
	}
}
