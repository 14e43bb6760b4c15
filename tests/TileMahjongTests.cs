/*
 * Plays the tile matching game. game is an instance field, so xUnit's new instance per test starts
 * a fresh game for each test. Open lists active layer-1 tiles plus active layer-0 tiles at a
 * position no layer-1 tile holds. Shown names a tile by its active face and that face's first
 * active child. Match and Mismatch click two open tiles with equal or different Shown values.
 * PlayLevel clears a level by repeating Match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TileMahjongTests {
	private TileMahjongLevelManager game = (TileMahjongLevelManager)Player.Start("TileMahjongLevelManager");

	// the tiles shown and not lying under a tile of layer 1
	private List<GameObject> Open() {
		List<GameObject> open = game.currentLevel.tiles1.Where(t => t.activeSelf).ToList();
		// Covering is judged by exact position equality with an open layer-1 tile.
		open.AddRange(game.currentLevel.tiles0.Where(t => t.activeSelf && !open.Exists(o => o.transform.position == t.transform.position)));
		return open;
	}

	// "pictures:apple" or "words:cat": its face and what the face shows, a word in lower case
	private static string Shown(GameObject tile) {
		// If child 0 is active, face 0 is used; otherwise child 1 is used.
		Transform face = tile.transform.GetChild(tile.transform.GetChild(0).gameObject.activeSelf ? 0 : 1);
		// The loop has no bound and throws if no child of the face is active.
		for (int i = 0; ; i++) {
			if (face.GetChild(i).gameObject.activeSelf) return face.name + ":" + face.GetChild(i).name.ToLower();
		}
	}

	private static int Hearts() {
		Transform hud = GameObject.Find("lives").transform;
		return Enumerable.Range(0, hud.childCount).Count(i => hud.GetChild(i).gameObject.activeSelf);
	}

	private void Match() {
		List<GameObject> open = Open();
		// a is the first open tile whose Shown value occurs exactly twice among open tiles, so the
		// Last call yields its one partner, never a itself.
		GameObject a = open.First(t => open.Count(o => Shown(o) == Shown(t)) == 2), b = open.Last(t => Shown(t) == Shown(a));
		Player.Click(a.name);
		// Child 2 of the tile is expected to show the selection after the first click.
		Assert.True(a.transform.GetChild(2).gameObject.activeSelf);
		Player.Click(b.name);
		// A right pair hides both tiles.
		Assert.False(a.activeSelf || b.activeSelf);
	}

	private void PlayLevel() {
		// Some tiles start covered, so fewer tiles are open than exist.
		Assert.True(Open().Count < game.currentLevel.tiles0.Length + game.currentLevel.tiles1.Length);
		while (Open().Count > 0) Match();
		// The 1.2 s wait lets the next level or the end follow.
		Player.Wait(1.2f);
	}

	private void Mismatch(Func<GameObject, GameObject, bool> kind) {
		List<GameObject> open = Open();
		// kind narrows the pair; Shown()[0] is the first letter of the face name, so "pictures"
		// and "words" faces differ there.
		GameObject a = open.First(t => open.Exists(o => Shown(o) != Shown(t) && kind(o, t)));
		GameObject b = open.First(o => Shown(o) != Shown(a) && kind(o, a));
		Player.Click(a.name);
		Player.Click(b.name);
		Assert.True(a.activeSelf && b.activeSelf);
	}

	[Fact]
	public void BothLevelsClearedFreeingCoveredTilesEndGood() {
		// cell_0_0 and cell_0_2 are expected to mirror each other about x 0.
		Assert.Equal(-GameObject.Find("cell_0_2").transform.position.x, GameObject.Find("cell_0_0").transform.position.x);
		PlayLevel();
		Assert.Equal("level2(Clone)", game.currentLevel.name);
		PlayLevel();
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		// Both levels cleared are expected to give 50 points.
		Assert.Equal(50, game.points);
	}

	[Fact]
	public void WrongPairsCostALifeEachUntilNoneIsLeft() {
		// The three wrong pairs use mixed faces, the same face with different content, and any
		// pair; each costs a life, and the third loses the game.
		Mismatch((a, b) => Shown(a)[0] != Shown(b)[0]);
		Assert.Equal(2, Hearts());
		Mismatch((a, b) => Shown(a)[0] == Shown(b)[0]);
		Assert.Equal(1, Hearts());
		Mismatch((a, b) => true);
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}

	[Fact]
	public void ReplayRestoresTheLevelAndItsPoints() {
		PlayLevel();
		Match();
		// After level 1, one more match is expected to raise the star display's points to 25.
		Assert.Equal(25, game.starAndPoints.points);
		Player.Click("replay");
		// Replay is expected to return to the 20 points held when the level began, a star fill of
		// 0.2, and all 12 tiles.
		Assert.Equal(20, game.points);
		Assert.Equal(20, game.starAndPoints.points);
		Assert.Equal(0.2f, game.starAndPoints.starFill, 3);
		Assert.Equal(12, game.currentLevel.tiles0.Concat(game.currentLevel.tiles1).Count(t => t.activeSelf));
	}
}
