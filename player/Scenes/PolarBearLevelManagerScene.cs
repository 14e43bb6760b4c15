// Polar Bear: two levels of a 4 x 4 ice grid; the bear's number counts its steps down, pickups change it.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class PolarBearLevelManagerScene {
		public static MonoBehaviour Build() {
			PolarBearLevelManager game = Obj("PolarBearLevelManager").AddComponent<PolarBearLevelManager>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.replayButton = Obj("replay", null, 7, 4);
			Box(game.replayButton);
			// Level 1 starts the bear at (3, 0) with 6, and level 2 starts it at (0, 0) with 12;
			// both end at (3, 3).
			game.levels = new[] {
				Level(game, "level1", 3, 0, 6, new[] { 3, 2, 3 }, new[] { 1, 3, 2 }, new[] { 2, 0, 1, 1 }, 0, 3),
				Level(game, "level2", 0, 0, 12, new[] { 2, 2, 2 }, new[] { 1, 1, 4 }, new[] { 0, 1, 2, 0 }, 3, 3)
			};
			return game;
		}

		// pickups are (row, col, value), obstacles (row, col) pairs
		private static PolarBearGame Level(PolarBearLevelManager game, string name, int row, int col, int number, int[] plus, int[] minus, int[] obstacles, int endRow, int endCol) {
			GameObject root = Obj(name);
			PolarBearGame level = root.AddComponent<PolarBearGame>();
			level.mainScript = game;
			level.goodEffectPrefab = Effect("goodEffect");
			level.grid = Obj("grid", root.transform).AddComponent<GridRep>();
			level.grid.rows = level.grid.cols = 4;
			for (int r = 0; r < 4; r++) {
				// Column c gives x c * 1.5 - 2.25 and row r gives y 2.25 - r * 1.5, so the grid
				// spans -2.25 to 2.25 both ways with row 0 at the top.
				for (int c = 0; c < 4; c++) Box(Seq("cell_" + r + "_" + c, level.grid.transform, c * 1.5f - 2.25f, 2.25f - r * 1.5f, "ice1", "ice2", "ice3").gameObject);
			}
			level.bear = Piece(Obj("bear", root.transform), row, col);
			level.bearCoords = level.bear.GetComponent<GridCoordonates>();
			level.bearIdle = Obj("idle", level.bear.transform);
			// Happy, sad and walk start hidden; idle is left as made.
			level.bearHappy = State("happy", level.bear);
			level.bearSad = State("sad", level.bear);
			level.bearWalk = State("walk", level.bear);
			level.bearNumbers = new[] { Digit("tens", level.bear.transform, -0.2f, 0.5f), Digit("ones", level.bear.transform, 0.2f, 0.5f) };
			// Level 2's 12 shows tens 1 and ones 2; level 1's 6 sets tens to 0 and hides that
			// digit, since 6 is below 10.
			level.bearNumbers[0].setCurrentChildIndex(number / 10);
			level.bearNumbers[0].gameObject.SetActive(number >= 10);
			level.bearNumbers[1].setCurrentChildIndex(number % 10);
			// Each level has one plus and one minus pickup, each wrapped in a one-element array.
			level.goodPickups = new[] { Pickup("plus", root, plus) };
			level.badPickups = new[] { Pickup("minus", root, minus) };
			// Each obstacle takes one (row, col) pair, so level 1's {2, 0, 1, 1} gives obstacles
			// at (2, 0) and (1, 1); an odd last value would be dropped.
			level.obstacles = new GameObject[obstacles.Length / 2];
			for (int i = 0; i < level.obstacles.Length; i++) level.obstacles[i] = Piece(Obj("obstacle" + (i + 1), root.transform), obstacles[2 * i], obstacles[2 * i + 1]);
			level.endObject = Piece(Obj("end", root.transform), endRow, endCol);
			root.SetActive(false);
			return level;
		}

		private static GameObject State(string name, GameObject bear) {
			GameObject state = Obj(name, bear.transform);
			state.SetActive(false);
			return state;
		}

		private static GameObject Pickup(string name, GameObject root, int[] at) {
			ObjectSequence value = Digit(name, root.transform, 0, 0);
			// The third value picks the digit shown: level 1's plus {3, 2, 3} shows 3 at row 3,
			// column 2.
			value.setCurrentChildIndex(at[2]);
			return Piece(value.gameObject, at[0], at[1]);
		}

		private static GameObject Piece(GameObject piece, int row, int col) {
			GridCoordonates coords = piece.AddComponent<GridCoordonates>();
			// xCoord holds the row and yCoord the column.
			coords.xCoord = row;
			coords.yCoord = col;
			return piece;
		}
	}
}
