// Snail Grid: two levels of a 4 x 4 grid; the snail leaves a trail, eats every cabbage, then goes home.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class SnailGridLevelManagerScene {
		public static MonoBehaviour Build() {
			SnailGridLevelManager game = Obj("SnailGridLevelManager").AddComponent<SnailGridLevelManager>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.replayButton = Obj("replay", null, 7, 4);
			Box(game.replayButton);
			// Level 1 puts the snail at (3, 0), rocks at (3, 1) and (1, 0), cabbages at (2, 0) and
			// (1, 2), and home at (3, 2).
			game.levels = new[] {
				Level(game, "level1", new[] { 3, 0 }, new[] { 3, 1, 1, 0 }, new[] { 2, 0, 1, 2 }, new[] { 3, 2 }),
				Level(game, "level2", new[] { 0, 0 }, new[] { 1, 0, 2, 1 }, new[] { 0, 1, 1, 2 }, new[] { 2, 2 })
			};
			return game;
		}

		// cells are (row, col) pairs
		private static SnailGridLevel Level(SnailGridLevelManager game, string name, int[] snail, int[] rocks, int[] cabbages, int[] home) {
			GameObject root = Obj(name);
			SnailGridLevel level = root.AddComponent<SnailGridLevel>();
			level.mainScript = game;
			level.goodEffectPrefab = Effect("goodEffect");
			level.badEffectPrefab = Effect("badEffect");
			level.grid = Grid("grid", root.transform, 4, 4);
			// The loop reads children 0 to 15 of the grid, so Grid must make at least 16 cells;
			// each cell gets a box and a hidden "trail" child.
			for (int i = 0; i < 16; i++) {
				Transform cell = level.grid.transform.GetChild(i);
				Box(cell.gameObject);
				Obj("trail", cell).SetActive(false);
			}
			// A single pair gives a one-element array, so [0] takes the only piece.
			level.snail = Pieces("snail", root, snail)[0];
			level.snailAnimator = level.snail.AddComponent<Animator>();
			// Pieces has already added the SnailGridCoord that this lookup finds.
			level.snailCoord = level.snail.GetComponent<SnailGridCoord>();
			level.badRocks = Pieces("badRock", root, rocks);
			level.cabbages = Pieces("cabbage", root, cabbages);
			level.homePortal = Pieces("home", root, home)[0];
			root.SetActive(false);
			return level;
		}

		private static GameObject[] Pieces(string name, GameObject root, int[] cells) {
			// There is one piece per pair; an odd last value is dropped.
			GameObject[] pieces = new GameObject[cells.Length / 2];
			for (int i = 0; i < pieces.Length; i++) {
				// A number starting at 1 is added only when there are several pieces, giving
				// "badRock1" and "badRock2" but plain "snail" and "home".
				pieces[i] = Obj(pieces.Length > 1 ? name + (i + 1) : name, root.transform);
				SnailGridCoord coord = pieces[i].AddComponent<SnailGridCoord>();
				// x gets the first value of each pair and y the second.
				coord.x = cells[2 * i];
				coord.y = cells[2 * i + 1];
			}
			return pieces;
		}
	}
}
