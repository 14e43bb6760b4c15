// Tile Mahjong: two levels of tiles on two layers; a pair is the same picture twice or two words that go together.
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	/// <summary>
	/// Build puts the TileMahjongLevelManager on its own root object and gives it sound clips (the
	/// background one 30 seconds long), the points and lives HUD and a replay button, then builds
	/// its two levels.
	/// </summary>
	public static class TileMahjongLevelManagerScene {
		public static MonoBehaviour Build() {
			TileMahjongLevelManager game = Obj("TileMahjongLevelManager").AddComponent<TileMahjongLevelManager>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.replayButton = Obj("replay", null, 7, 4);
			// The collider makes the replay button a mouse target, and it gives Player.Where the
			// point to click when the button is named.
			Box(game.replayButton);
			// a pair: its kind (p picture, w word), then the layer, row and col of each of its two tiles
			game.levels = new[] {
				Level(game, "level1", 3, "p100012", "w101010", "p000002", "w001011"),
				Level(game, "level2", 4, "p101000", "w102003", "p111112", "w010013", "p001012", "w002011")
			};
			return game;
		}

		/// <summary>
		/// Each level gets two grids of 2 rows by cols cells with the same positions, so layer 0's
		/// cells place tiles of both layers. For each pair it builds the tile at position 4 first,
		/// then the tile at position 1. Only the position-1 tile's TilePair is set, and it points
		/// at the controller of the position-4 tile.
		/// </summary>
		private static TileMahjong Level(TileMahjongLevelManager game, string name, int cols, params string[] pairs) {
			GameObject root = Obj(name);
			TileMahjong level = root.AddComponent<TileMahjong>();
			level.mainScript = game;
			level.goodEffectPrefab = Effect("goodEffect");
			level.gridLayer0 = Grid("layer0", root.transform, 2, cols);
			level.gridLayer1 = Grid("layer1", root.transform, 2, cols);
			List<GameObject>[] tiles = { new List<GameObject>(), new List<GameObject>() };
			foreach (string pair in pairs) {
				TileController second = Tile(root, level.gridLayer0, pairs, pair, 4, tiles);
				Tile(root, level.gridLayer0, pairs, pair, 1, tiles).GetComponent<TilePair>().tilePair = second;
			}
			// Tiles fall into these arrays by their layer digit, in pair order, with each pair's
			// position-4 tile before its position-1 tile.
			level.tiles0 = tiles[0].ToArray();
			level.tiles1 = tiles[1].ToArray();
			level.tileLayer0Sequences = Array.ConvertAll(level.tiles0, t => t.GetComponent<ObjectSequence>());
			level.tileLayer1Sequences = Array.ConvertAll(level.tiles1, t => t.GetComponent<ObjectSequence>());
			level.tileLayer0Controllers = Array.ConvertAll(level.tiles0, t => t.GetComponent<TileController>());
			level.tileLayer1Controllers = Array.ConvertAll(level.tiles1, t => t.GetComponent<TileController>());
			// The level is left inactive, so none of its objects are drawn or found by
			// GameObject.Find until it is activated.
			root.SetActive(false);
			return level;
		}

		// the tile whose layer, row and col are at pair[at], on its cell of the grid
		private static TileController Tile(GameObject root, GridRep grid, string[] pairs, string pair, int at, List<GameObject>[] tiles) {
			// Each digit becomes a number by subtracting '0', so layer, row and col are single
			// digits. For example, "w101010" at 1 gives cell "101" (layer 1, row 0, col 1), and at
			// 4 gives "010" (layer 0, row 1, col 0).
			string cell = pair.Substring(at, 3);
			int layer = cell[0] - '0', row = cell[1] - '0', col = cell[2] - '0';
			Vector3 place = grid[row][col].transform.localPosition;
			// The name tile_ plus the cell is what a click command or test uses to reach this
			// tile.
			GameObject tile = Obj("tile_" + cell, root.transform, place.x, place.y);
			ObjectSequence face = tile.AddComponent<ObjectSequence>();
			face.children = new[] {
				Seq("pictures", tile.transform, 0, 0, "apple", "pear", "plum", "fig").gameObject,
				Seq("words", tile.transform, 0, 0, "cat", "CAT", "dog", "DOG", "sun", "SUN").gameObject
			};
			face.setCurrentChildIndex(0);
			Obj("highlight", tile.transform).SetActive(false);
			// A collider 1.4 wide is smaller than the 1.5 spacing between cells, so neighbouring
			// tiles' colliders do not overlap.
			Box(tile, 1.4f, 1.4f);
			TileController controller = tile.AddComponent<TileController>();
			controller.x = row;
			controller.y = col;
			controller.symbol = pair[0] == 'p' ? 0 : 1;
			controller.layer = layer;
			// A layer-0 tile can be clicked only if no pair puts a layer-1 tile on the same row
			// and col. For example, "p000002" has cell "000", and "p100012" holds "100", so that
			// layer-0 tile starts out not clickable.
			controller.clickable = layer == 1 || !Array.Exists(pairs, p => p.Substring(1, 3) == "1" + cell.Substring(1) || p.Substring(4) == "1" + cell.Substring(1));
			tile.AddComponent<TilePair>();
			tiles[layer].Add(tile);
			return controller;
		}
	}
}
