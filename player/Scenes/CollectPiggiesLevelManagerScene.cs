// Collect Piggies: two levels of a 4 x 4 ice grid; the piggy slides until a crate or the edge stops it.
using UnityEngine;
using static Scenes.Scene;

namespace Scenes {

	public static class CollectPiggiesLevelManagerScene {
		public static MonoBehaviour Build() {
			CollectPiggiesLevelManager game = Obj("CollectPiggiesLevelManager").AddComponent<CollectPiggiesLevelManager>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.clickFX = Clip("clickFX");
			game.replayButton = Obj("replay", null, 7, 4);
			Box(game.replayButton);
			// Level 1: piggy at row 3, column 0, pigs at (0, 2) and (3, 2), a crate at (1, 1) and
			// the star at (2, 3); level 2 likewise with its own cells.
			game.levels = new[] {
				Level(game, "level1", 3, 0, new[] { 0, 2, 3, 2 }, new[] { 1, 1 }, 2, 3),
				Level(game, "level2", 3, 2, new[] { 2, 0, 2, 3 }, new[] { 1, 2 }, 0, 0)
			};
			return game;
		}

		// pigs and crates are (row, col) pairs
		private static CollectPiggies Level(CollectPiggiesLevelManager game, string name, int row, int col, int[] pigs, int[] crates, int starRow, int starCol) {
			GameObject root = Obj(name);
			CollectPiggies level = root.AddComponent<CollectPiggies>();
			level.mainScript = game;
			level.goodEffectPrefab = Effect("goodEffect");
			level.starEffectPrefab = Effect("starEffect");
			// Every level has its own 4 x 4 grid under its root.
			level.grid = Grid("grid", root.transform, 4, 4);
			level.piggy = Piece("piggy", root, row, col);
			Box(level.piggy, 0.5f, 0.5f);
			level.piggyAnimator = level.piggy.AddComponent<Animator>();
			Body(level.piggy, true);
			level.pigsToCollect = Pieces("pig", root, pigs, true);
			level.crates = Pieces("crate", root, crates, false);
			// The star cell is passed as a single pair, so each level has exactly one star.
			level.stars = Pieces("star", root, new[] { starRow, starCol }, true);
			level.buttons = Arrows(root.transform);
			// Every level root starts inactive.
			root.SetActive(false);
			return level;
		}

		private static GameObject Piece(string name, GameObject root, int row, int col) {
			GameObject piece = Obj(name, root.transform);
			GridCoords coords = piece.AddComponent<GridCoords>();
			// The row goes into x and the column into y.
			coords.x = row;
			coords.y = col;
			return piece;
		}

		private static GameObject[] Pieces(string name, GameObject root, int[] cells, bool trigger) {
			// Each piece takes one (row, col) pair, so the count is half the values; integer
			// division drops an odd trailing value.
			GameObject[] pieces = new GameObject[cells.Length / 2];
			for (int i = 0; i < pieces.Length; i++) {
				pieces[i] = Piece(name + (i + 1), root, cells[2 * i], cells[2 * i + 1]);
				// Pigs and stars get trigger boxes; crates get no box here.
				if (trigger) Box(pieces[i], 0.5f, 0.5f, true);
			}
			return pieces;
		}
	}
}
