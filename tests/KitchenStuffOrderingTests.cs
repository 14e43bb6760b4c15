/*
 * Plays KitchenStuffOrdering by sorting bottles with click swaps and pressing ok. Bottles are the
 * ObjectSequence objects ordered by x, and a bottle's size is its active child's name, compared as
 * a string. xUnit makes a new instance for each test, so the field starts a fresh game every time.
 */
using System;
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class KitchenStuffOrderingTests {
	private KitchenStuffOrdering game = (KitchenStuffOrdering)Player.Start("KitchenStuffOrdering");

	// the bottles from left to right
	private static ObjectSequence[] Bottles() {
		return UnityEngine.Object.FindObjectsOfType<ObjectSequence>().OrderBy(b => b.transform.position.x).ToArray();
	}

	private static string[] Sizes() {
		return Bottles().Select(b => b.children.First(c => c.activeSelf).name).ToArray();
	}

	private static void Swap(int i, int j) {
		ObjectSequence[] bottles = Bottles();
		Player.Click(bottles[i].transform.position.x, bottles[i].transform.position.y);
		Player.Click(bottles[j].transform.position.x, bottles[j].transform.position.y);
		Player.Wait(0.5f);
	}

	private static int Hearts() {
		Transform hud = GameObject.Find("lives").transform;
		return Enumerable.Range(0, hud.childCount).Count(i => hud.GetChild(i).gameObject.activeSelf);
	}

	[Fact]
	public void EveryKindSortedBySwapsEndsGood() {
		string[] kinds = new string[5];
		for (int round = 0; round < 5; round++) {
			kinds[round] = Bottles()[0].name;
			Assert.All(Bottles(), b => Assert.Equal(kinds[round], b.name));
			for (int i = 0; i < 3; i++) {
				string[] sizes = Sizes();
				// This is selection sort over the first three places. For sizes b, c, a, place 0
				// swaps with 2 to give a, c, b, then place 1 swaps with 2.
				int min = Array.IndexOf(sizes, sizes.Skip(i).Min());
				if (min != i) Swap(i, min);
			}
			Player.Click("ok");
			Assert.Equal(10 * (round + 1), game.points);
			Player.Wait(1);
		}
		// Five rounds must each show a different kind of bottle.
		Assert.Equal(5, kinds.Distinct().Count());
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void OkOutOfOrderCostsALifeUntilNoneIsLeft() {
		string kind = Bottles()[0].name;
		for (int lifes = 2; lifes >= 0; lifes--) {
			string[] s = Sizes();
			// swapping the first two would sort them: swap the last two
			int k = string.Compare(s[1], s[0]) < 0 && string.Compare(s[0], s[2]) < 0 ? 1 : 0;
			Swap(k, k + 1);
			Player.Click("ok");
			Assert.Equal(lifes, Hearts());
			Assert.Equal(0, game.points);
			// A wrong ok keeps the same kind of bottles on screen.
			Assert.Equal(kind, Bottles()[0].name);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(0, game.result);
	}
}
