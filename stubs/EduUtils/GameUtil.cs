// Working replacement of the maker's EduUtils library (EduUtils.GameUtil): the randomizer and its rules,
// lives, timing and the close button. Only the members the games call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.GameUtil {

	public interface IRandomizerRule<T> {
		void Reset();
		bool IsBlocked(T arg);
		void addBlock(T arg);
		T getLastBlock();
		void removeBlock(T arg);
		bool hasNumbersLeft();
		int getNumbersLeft();
	}

	// Draws in [min, max] a number that its rule does not block, blocks it and returns it; an exhausted
	// rule is reset first. allowRepeat draws any number and leaves the rule alone.
	public class Randomizer {
		public IRandomizerRule<int> randomRule;
		private int min, max;
		private bool allowRepeat;

		public Randomizer(int min, int max, bool allowRepeat = false) : this(min, max, new RandomizerRules.Once(min, max), allowRepeat) { }
		public Randomizer(Array array, bool allowRepeat = false) : this(0, array.Length - 1, allowRepeat) { }

		public Randomizer(int min, int max, IRandomizerRule<int> rule, bool allowRepeat) {
			this.min = min;
			this.max = max;
			this.randomRule = rule;
			this.allowRepeat = allowRepeat;
		}

		public static Randomizer CreateRandomizer<T>(Array array, bool allowRepeat) where T : IRandomizerRule<int>, new() {
			return new Randomizer(0, array.Length - 1, new T(), allowRepeat);
		}

		public int getRandom() { return getRandom(allowRepeat); }

		public int getRandom(bool allowRepeat) {
			if (allowRepeat) return UnityEngine.Random.Range(min, max + 1);
			if (!randomRule.hasNumbersLeft()) randomRule.Reset();
			List<int> free = new List<int>();
			for (int i = min; i <= max; i++) {
				if (!randomRule.IsBlocked(i)) free.Add(i);
			}
			int n = free.Count > 0 ? free[UnityEngine.Random.Range(0, free.Count)] : UnityEngine.Random.Range(min, max + 1);
			randomRule.addBlock(n);
			return n;
		}
	}

	namespace RandomizerRules {

		// The default rule: each number once until Reset.
		internal class Once : IRandomizerRule<int> {
			private HashSet<int> blocked = new HashSet<int>();
			private int min, max, last = -1;

			public Once(int min, int max) {
				this.min = min;
				this.max = max;
			}

			public void Reset() { blocked.Clear(); }
			public bool IsBlocked(int arg) { return blocked.Contains(arg); }

			public void addBlock(int arg) {
				blocked.Add(arg);
				last = arg;
			}

			public int getLastBlock() { return last; }
			public void removeBlock(int arg) { blocked.Remove(arg); }
			public bool hasNumbersLeft() { return getNumbersLeft() > 0; }

			public int getNumbersLeft() {
				int left = 0;
				for (int i = min; i <= max; i++) {
					if (!blocked.Contains(i)) left++;
				}
				return left;
			}
		}

		// Never the same number twice running.
		public class SemiRandom : IRandomizerRule<int> {
			private int last = -1;

			public void Reset() { }
			public bool IsBlocked(int arg) { return arg == last; }
			public void addBlock(int arg) { last = arg; }
			public int getLastBlock() { return last; }
			public void removeBlock(int arg) { last = -1; }
			public bool hasNumbersLeft() { return true; }
			public int getNumbersLeft() { return int.MaxValue; }
		}
	}

	// Its children, if any, are the hearts shown.
	public class LifeHUD : MonoBehaviour {
		public int lifes = 3;

		public int decreaseLifes() {
			lifes--;
			if (lifes >= 0 && lifes < transform.childCount) transform.GetChild(lifes).gameObject.SetActive(false);
			return lifes;
		}
	}

	public class TimeCalculator {
		private float unit, seconds;

		public TimeCalculator(float unit, float seconds) {
			this.unit = unit;
			this.seconds = seconds;
		}

		public float calcTime(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) / unit * seconds; }
	}

	// The button that closes the game in the host; here a marker that clicks on it are not game clicks.
	public class GameCloseButton : MonoBehaviour { }
}
