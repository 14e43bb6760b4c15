/*
 * Plays the summer/winter swap puzzle by clicking the ElementController objects of game.elements.
 * Each test sets the static game field before any helper runs, because the helpers read it.
 * Animals splits the 24 elements by sequence index. At finds the animal at a grid coordinate, and
 * Outline reports which selection outline is active. Swap clicks two animals and waits 0.4 s.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SummerWinterPuzzleTests {
	private static SummerWinterPuzzle game;

	private static ElementController[] Animals(bool winter) {
		// An element whose sequence index is 12 or more counts as winter, and 0 to 11 as summer;
		// the bool comparison keeps the side asked for.
		return Enumerable.Range(0, 24).Where(i => game.elementSequences[i].CurrentChildIndex >= 12 == winter)
			.Select(i => game.elements[i].GetComponent<ElementController>()).ToArray();
	}

	private static ElementController At(int x, int y) {
		// Throws if no animal has these coordinates.
		return Animals(false).Concat(Animals(true)).First(e => e.xCoord == x && e.yCoord == y);
	}

	private static string Outline(ElementController e) {
		// Joins the names of the active ones among the first two children, giving "yellow", "blue"
		// or "" when none is active.
		return string.Concat(Enumerable.Range(0, 2).Select(e.transform.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));
	}

	private static void Swap(ElementController a, ElementController b) {
		Player.Click(a.name);
		Player.Click(b.name);
		Player.Wait(0.4f);
	}

	// each winter animal at x 0 or 1 goes up or down column 1 to a summer animal brought to x 2, then swaps with it
	[Fact]
	public void WinterAnimalsSwappedToTheRightScoreAndEndTheGame() {
		game = (SummerWinterPuzzle)Player.Start("SummerWinterPuzzle");
		// left is fixed before any swap, so every scoring swap should add 110 / left with integer
		// division; with 4 animals that is 27 points.
		int left = Animals(true).Count(e => e.xCoord <= 1);
		// The loop ends once no winter animal is left at x 0 or 1; w and s are the same objects
		// across swaps, so their coordinates update.
		for (ElementController w; (w = Animals(true).FirstOrDefault(e => e.xCoord <= 1)) != null; ) {
			ElementController s = Animals(false).First(e => e.xCoord >= 2);
			// A summer animal at x 3 is first swapped with its neighbour at x 2.
			if (s.xCoord == 3) Swap(s, At(2, s.yCoord));
			// A winter animal at x 0 is first moved to x 1.
			if (w.xCoord == 0) Swap(w, At(1, w.yCoord));
			while (Math.Abs(w.yCoord - s.yCoord) > 1) Swap(w, At(1, w.yCoord + Math.Sign(s.yCoord - w.yCoord)));
			// After the row walk, w is in column 1 within one row of s, so the swap below is a
			// legal adjacent one.
			int points = game.points;
			Vector3 from = w.transform.position;
			Swap(w, s);
			Assert.Equal(points + 110 / left, game.points);
			// The summer animal is expected to take exactly the winter animal's old position.
			Assert.Equal(from, s.transform.position);
		}
		Player.Wait(1);
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void AFarAnimalDropsTheChoice() {
		game = (SummerWinterPuzzle)Player.Start("SummerWinterPuzzle");
		ElementController chosen = At(0, 0), far = At(2, 0);
		Player.Click(chosen.name);
		// A chosen winter animal shows a yellow outline, and a summer one shows a blue outline.
		Assert.Equal(Animals(true).Contains(chosen) ? "yellow" : "blue", Outline(chosen));
		Player.Click(far.name);
		// Clicking an animal two columns away clears both outlines and moves nothing.
		Assert.Equal("", Outline(chosen) + Outline(far));
		Assert.Equal(new[] { 0, 2 }, new[] { chosen.xCoord, far.xCoord });
		// After the dropped choice, the far animal can itself be chosen.
		Player.Click(far.name);
		Assert.NotEqual("", Outline(far));
	}

	[Fact]
	public void TheTimerBarRunningOutEndsTheGame() {
		game = (SummerWinterPuzzle)Player.Start("SummerWinterPuzzle");
		// At 119 s the game is still running; 1.1 s later it is over and lost.
		Player.Wait(119);
		Assert.False(game.gameIsDead);
		Player.Wait(1.1f);
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
		// The timer bar is expected to end at an x scale of 1.58, compared to 2 decimals.
		Assert.Equal(1.58f, GameObject.Find("timerBar").transform.localScale.x, 2);
	}
}
