// Double Trouble: two levels of a 4 x 4 grid; suri walks one cell a move, picks stars, must miss walls and obstacles.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class DoubleTroubleLevelManagerScene {
		public static MonoBehaviour Build() {
			DoubleTroubleLevelManager game = Obj("DoubleTroubleLevelManager").AddComponent<DoubleTroubleLevelManager>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.replayButton = Obj("replay", null, 7, 4);
			Box(game.replayButton);
			// Level 1: suri starts at (3, 0), stars at (3, 1) and (1, 3), obstacles at (2, 0) and
			// (1, 1), walls between (3, 2)-(3, 3) and (0, 1)-(0, 2), end at (0, 3).
			game.levels = new[] {
				Level(game, "level1", new[] { 3, 0 }, new[] { 3, 1, 1, 3 }, new[] { 2, 0, 1, 1 }, new[] { 3, 2, 3, 3, 0, 1, 0, 2 }, new[] { 0, 3 }),
				Level(game, "level2", new[] { 0, 0 }, new[] { 0, 1, 2, 2 }, new[] { 1, 0, 1, 2 }, new[] { 0, 2, 0, 3, 2, 0, 3, 0 }, new[] { 3, 3 })
			};
			return game;
		}

		// cells are (row, col) pairs; a wall stands between the two cells of each pair of pairs
		private static DoubleTrouble Level(DoubleTroubleLevelManager game, string name, int[] start, int[] stars, int[] obstacles, int[] walls, int[] end) {
			GameObject root = Obj(name);
			DoubleTrouble level = root.AddComponent<DoubleTrouble>();
			level.mainScript = game;
			level.goodEffectPrefab = Effect("goodEffect");
			level.badEffectPrefab = Effect("badEffect");
			level.grid = Grid("grid", root.transform, 4, 4);
			// The start cell picks the grid child by row * 4 + col: (3, 0) gives child 12, (0, 0)
			// child 0.
			GameObject suri = Obj("suri", level.grid.transform.GetChild(start[0] * 4 + start[1]));
			Box(suri, 0.5f, 0.5f);
			Body(suri, true);
			level.suriCoord = suri.AddComponent<SuriCoordonates>();
			level.suriCoord.xCoord = start[0];
			level.suriCoord.yCoord = start[1];
			// suri and the rider on it, 0.2 higher, are kept as a pair with one Animator each.
			level.suris = new[] { suri, Obj("rider", suri.transform, 0, 0.2f) };
			level.suriAnimators = new[] { suri.AddComponent<Animator>(), level.suris[1].AddComponent<Animator>() };
			level.stars = Pieces("star", root, stars, 1, 0.5f);
			level.obstacles = Pieces("obstacle", root, obstacles, 1, 0.5f);
			foreach (GameObject obstacle in level.obstacles) {
				// Each obstacle gets a rock, a log and a bush to show, starting at index 0.
				ObjectSequence seq = obstacle.AddComponent<ObjectSequence>();
				seq.children = new[] { Obj("rock", obstacle.transform), Obj("log", obstacle.transform), Obj("bush", obstacle.transform) };
				seq.setCurrentChildIndex(0);
			}
			// Each wall takes two cells and a thin 0.2 box, set at their midpoint.
			level.walls = Pieces("wall", root, walls, 2, 0.2f);
			// The end piece sits on the end cell, and the exit 1.5 to its right, one cell's width.
			level.ends = new[] { Pieces("end", root, end, 1, 0.5f)[0], Obj("exit", root.transform, Cell(end[0], end[1]).x + 1.5f, Cell(end[0], end[1]).y) };
			level.buttons = Arrows(root.transform);
			root.SetActive(false);
			return level;
		}

		/// <summary>
		/// Cells are 1.5 apart and centred on the origin: (0, 0) gives (-2.25, 2.25), (3, 3) gives
		/// (2.25, -2.25).
		/// </summary>
		private static Vector3 Cell(int r, int c) { return new Vector3(c * 1.5f - 2.25f, 2.25f - r * 1.5f); }

		// each piece is a trigger at the middle of its `cells` cells
		private static GameObject[] Pieces(string name, GameObject root, int[] at, int cells, float size) {
			// Two values a cell and cells cells a piece: the eight wall values with cells 2 make
			// two walls.
			GameObject[] pieces = new GameObject[at.Length / 2 / cells];
			for (int i = 0; i < pieces.Length; i++) {
				Vector3 p = Vector3.zero;
				// Averages the piece's cells: wall (3, 2)-(3, 3) gives ((0.75 + 2.25) / 2, -2.25)
				// = (1.5, -2.25), the edge between those cells.
				for (int k = 0; k < cells; k++) p += Cell(at[2 * (i * cells + k)], at[2 * (i * cells + k) + 1]) / cells;
				pieces[i] = Obj(name + (i + 1), root.transform, p.x, p.y);
				Box(pieces[i], size, size, true);
			}
			return pieces;
		}
	}
}
