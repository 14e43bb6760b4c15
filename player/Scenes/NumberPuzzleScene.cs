// Number Puzzle: cubes with numbers cross the screen; the good ones give the 16 parts of a picture,
// which level 2 puts back on its 4 x 4 grid.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class NumberPuzzleScene {
		public static MonoBehaviour Build() {
			NumberPuzzle game = Obj("NumberPuzzle").AddComponent<NumberPuzzle>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			// Index 0 is the "even" clip and index 1 the "odd" one.
			game.speechFX = new[] { Clip("even", 1.5f), Clip("odd", 1.5f) };
			game.reListenButton = Obj("relisten", null, -7.5f, -4);
			Box(game.reListenButton);
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.goodEffectPrefabs = new ParticleSystemCleaner[4];
			for (int i = 0; i < 4; i++) game.goodEffectPrefabs[i] = Effect("goodEffect" + i);
			game.endEffectPrefab = Effect("endEffect", 1);

			// level1 is levels[0] and holds the box; level2 is levels[1] and holds the pieces and
			// the grid.
			GameObject level1 = Obj("level1"), level2 = Obj("level2");
			game.levels = new[] { level1, level2 };
			game.boxPosition = Obj("box", level1.transform, 6, -3.5f).transform;
			game.pieces = new ObjectSequence[16];
			game.gridCells = new GameObject[16];
			for (int i = 0; i < 16; i++) {
				// Piece i sits at column i % 4 and row i / 4, 1.2 apart: i = 5 gives x -7.5 + 1.2
				// = -6.3 and y 2 - 1.2 = 0.8.
				game.pieces[i] = Parts("piece" + i, level2.transform, -7.5f + i % 4 * 1.2f, 2 - i / 4 * 1.2f);
				Box(game.pieces[i].gameObject);
				// Cells are 1.5 apart starting from x 1, so i = 5 is "cell_1_1" at (2.5, 0.5);
				// boxes of 1.4 leave gaps of 0.1 between cells.
				game.gridCells[i] = Obj("cell_" + i / 4 + "_" + i % 4, level2.transform, 1 + i % 4 * 1.5f, 2 - i / 4 * 1.5f);
				Box(game.gridCells[i], 1.4f, 1.4f);
			}
			// level2 is hidden only after everything under it has been built.
			level2.SetActive(false);

			// The cube prefab holds hundreds, tens and units digits 0.4 apart, four backgrounds,
			// and a piece and a "wrong" child that start hidden.
			GameObject cube = Obj("cube");
			Box(cube, 1.5f, 1.5f);
			Digit("hundreds", cube.transform, -0.4f, 0);
			Digit("tens", cube.transform, 0, 0);
			Digit("units", cube.transform, 0.4f, 0);
			Sprites(Seq("bg", cube.transform, 0, 0, "bg0", "bg1", "bg2", "bg3"));
			Parts("piece", cube.transform, 0, 0).gameObject.SetActive(false);
			Obj("wrong", cube.transform).SetActive(false);
			game.cubePrefab = Prefab(cube.transform).gameObject;
			return game;
		}

		// the 16 parts of the picture, part_row_col
		private static ObjectSequence Parts(string name, Transform parent, float x, float y) {
			// i = 6 gives "part_1_2"; the order matches the order of the pieces and the cells.
			string[] parts = new string[16];
			for (int i = 0; i < 16; i++) parts[i] = "part_" + i / 4 + "_" + i % 4;
			return Sprites(Seq(name, parent, x, y, parts));
		}

		/// <summary>
		/// Gives each child a SpriteRenderer and returns the same sequence, so the call can wrap
		/// Seq.
		/// </summary>
		private static ObjectSequence Sprites(ObjectSequence seq) {
			foreach (GameObject child in seq.children) child.AddComponent<SpriteRenderer>();
			return seq;
		}
	}
}
