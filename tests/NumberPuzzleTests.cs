/*
 * Plays NumberPuzzle in two stages. First, cubes are clicked by the parity of their last digit.
 * Then puzzle pieces are placed on the cells whose names match theirs. Console output is captured
 * to check that no bad click is logged while the pieces are placed.
 */
using System;
using System.IO;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class NumberPuzzleTests {
	private static bool Shown(GameObject cube, string child) { return cube.transform.Find(child).gameObject.activeSelf; }

	private static int Units(GameObject cube) {
		Transform units = cube.transform.Find("units");
		int digit = 0;
		while (!units.GetChild(digit).gameObject.activeSelf) digit++;
		return digit;
	}

	private static int Hearts() {
		Transform lifes = GameObject.Find("lives").transform;
		int shown = 0;
		for (int i = 0; i < lifes.childCount; i++) shown += lifes.GetChild(i).gameObject.activeSelf ? 1 : 0;
		return shown;
	}

	// an unclicked cube on screen whose last digit has that parity (-1: any)
	private static GameObject Fresh(int parity) {
		// On screen here means x over -9. A cube showing its piece or wrong mark has already been
		// clicked.
		return Engine.roots.Find(go => go.name == "cube(Clone)" && go.transform.position.x > -9 && !Shown(go, "piece") && !Shown(go, "wrong") && (parity < 0 || Units(go) % 2 == parity));
	}

	// Clicks cubes until count of them were good (or wrong); the parity the voice asks is learnt from the first click.
	private static void PlayCubes(bool wrong, int count) {
		int parity = -1;
		while (count > 0 && !Player.over) {
			// Before the parity is known, any cube is taken. After that, wanted cubes match it, or
			// take the other parity when playing wrong.
			GameObject cube = Fresh(parity < 0 || !wrong ? parity : 1 - parity);
			if (cube == null) {
				Player.Wait(0.25f);
				continue;
			}
			int hearts = Hearts();
			Player.Click(cube.transform.position.x, cube.transform.position.y);
			bool lost = Hearts() < hearts;
			// Units 3 with no heart lost gives parity 1. Units 4 that cost a heart gives (4 + 1) %
			// 2 = 1 as well.
			if (parity < 0) parity = (Units(cube) + (lost ? 1 : 0)) % 2;
			if (lost == wrong) count--;
			// A lost heart must mark the cube wrong, unless no hearts are left.
			if (lost) Assert.True(Shown(cube, "wrong") || Hearts() == 0);
		}
	}

	[Fact]
	public void BothLevelsPlayedToTheEndAndAWrongCellRefused() {
		NumberPuzzle game = (NumberPuzzle)Player.Start("NumberPuzzle");
		PlayCubes(false, 16);
		Player.Wait(1.1f);
		Assert.NotNull(GameObject.Find("level2"));
		Assert.Null(GameObject.Find("lives"));
		// Sixteen good cubes at 6 points each give 96.
		Assert.Equal(96, game.points);
		ObjectSequence first = game.pieces[0];
		Vector3 start = first.transform.position;
		Player.Click(first.CurrentChild.name);
		// A piece clicked onto a cell that isn't its own must stay where it started.
		Player.Click(first.CurrentChild.name == "part_0_0" ? "cell_0_1" : "cell_0_0");
		Player.Wait(1);
		Assert.Equal(start, first.transform.position);
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		foreach (ObjectSequence piece in game.pieces) {
			string part = piece.CurrentChild.name;
			if (piece != first) {
				// a placed piece is no longer chosen: a cell clicked before the next piece is no wrong placement
				Player.Click(part.Replace("part", "cell"));
				Player.Click(part);
			}
			Player.Click(part.Replace("part", "cell"));
			Player.Wait(1.1f);
		}
		Assert.DoesNotContain("BAD CLICK", log.ToString());
		Assert.Equal(GameObject.Find("cell_0_0").transform.position, GameObject.Find("part_0_0").transform.position);
		Player.Wait(1.5f);
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		// Placing all the pieces adds 10 to the 96 from the cubes.
		Assert.Equal(106, game.points);
	}

	[Fact]
	public void EachWrongCubeCostsALifeAndTheLastEndsTheGame() {
		NumberPuzzle game = (NumberPuzzle)Player.Start("NumberPuzzle");
		PlayCubes(true, 1);
		Assert.Equal(2, Hearts());
		Assert.False(game.gameIsDead);
		PlayCubes(true, 2);
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}
}
