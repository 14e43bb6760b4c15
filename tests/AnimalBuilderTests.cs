/*
 * These xUnit tests drive AnimalBuilder through Player. They spell each animal by swapping its
 * shuffled syllables, turn to its statue and click the statue's parts. They then check points,
 * lives and the game's end. Each test's Player.Start replaces the shared game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimalBuilderTests {
	private static AnimalBuilder game;

	/// <summary>
	/// First throws if no object is active.
	/// </summary>
	private static GameObject Shown(GameObject[] objects) { return objects.First(o => o.activeSelf); }

	private static Transform[] Children(GameObject go) {
		return Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild).Where(t => t.gameObject.activeSelf).ToArray();
	}

	// swaps the shuffled syllables, left to right, until they spell the animal's name
	private static GameObject Spell() {
		GameObject animal = Shown(game.animals);
		string done = "";
		// Spelling is done once the animal's child named like the animal itself is active.
		for (int i = 0; !animal.transform.Find(animal.name).gameObject.activeSelf; i++) {
			Transform[] shown = Children(animal).OrderBy(t => t.position.x).ToArray();
			// On the first round, the syllables must not already be in the right order.
			if (i == 0) Assert.NotEqual(animal.name, string.Concat(shown.Select(t => t.name)));
			// The next syllable is taken from place i onward as the first one that starts the rest
			// of the name.
			Transform next = shown.Skip(i).First(t => animal.name.Substring(done.Length).StartsWith(t.name));
			// Clicking two syllables swaps them.
			if (next != shown[i]) {
				Player.Click(shown[i].name);
				Player.Click(next.name);
				Player.Wait(0.5f);
			}
			done += next.name;
		}
		return animal;
	}

	[Fact]
	public void EveryAnimalSpelledAndBuiltUntilDie() {
		game = (AnimalBuilder)Player.Start("AnimalBuilder");
		for (int i = 0; i < 6; i++) {
			GameObject animal = Spell();
			// Points after spelling animal i run 10, 35, 60 and so on.
			Assert.Equal(i * 25 + 10, game.points);
			while (Shown(game.statues).name != animal.name + "Statue") Player.Click("right");
			foreach (Transform part in Children(Shown(game.statues))) Player.Click(part.name);
			Player.Wait(1);
		}
		Assert.True(game.gameIsDead);
		Assert.Equal(1, game.result);
		// Six animals at 25 points each end the game with result 1 and 150 points.
		Assert.Equal(150, game.points);
	}

	[Fact]
	public void AWrongStatuePartCostsALifeOnce() {
		game = (AnimalBuilder)Player.Start("AnimalBuilder");
		GameObject animal = Spell();
		string statue = Shown(game.statues).name;
		Player.Click("right");
		Player.Click("left");
		Assert.Equal(statue, Shown(game.statues).name);
		// If this statue is the animal's own, one more step left shows a wrong statue.
		if (statue == animal.name + "Statue") Player.Click("left");
		string wrong = Shown(game.statues).transform.GetChild(0).name;
		Player.Click(wrong);
		Assert.Null(GameObject.Find("heart3"));
		Player.Click(wrong);
		// The second wrong click leaves heart2 active and the points stay at 10, so a life is
		// taken only once.
		Assert.NotNull(GameObject.Find("heart2"));
		Assert.Equal(10, game.points);
	}
}
