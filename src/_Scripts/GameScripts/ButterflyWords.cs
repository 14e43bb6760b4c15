/*
 * Runs a two-choice word round: two butterflies drop in, each gets a bubble and a text, and the
 * player clicks the one with the correct text. putQ spawns the pair, and StartGame runs once they
 * land to fill in the bubbles and texts. ButterflyClicked then scores the pick or costs a life. A
 * correct pick flies only the other butterfly away, and GoodFlyingDone replaces it. A wrong pick
 * flies both away, and BadFlyingDone rebuilds the pair through putQ. The effect callbacks call
 * die() once asked reaches toAsk.
 */
using UnityEngine;
using System;
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Level;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.Filters;
using EduUtils.Visual.Tutorials;

public class ButterflyWords : DetectiveGameBaseClass
{
	public StarAndPoints starAndPoints;
	public LifeHUD lifeHUD;

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;

	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner badEffectPrefab;

	public GameObject[] bubbles;

	/// <summary>
	/// Each text sequence holds children in pairs: index 2k is the correct phrase and 2k+1 is its
	/// wrong partner.
	/// </summary>
	public ObjectSequence[] texts;

	public GameObject butterflyPrefab;

	public Transform[] spawnPoints;

	public int toAsk = 12;
	public int pointsToGive = 10;

	public bool canClick = false;

	// atributes
	private Randomizer rndButterfly;

	private Randomizer rndText;

	private GameObject[] currentButterflies;

	private int currentGoodAnswerIndex = 0;
	/// <summary>
	/// Slot of the butterfly that was not picked on a correct click; GoodEffectDone and
	/// GoodFlyingDone share it to fly that butterfly away and replace it.
	/// </summary>
	private int otherIndex;

	[ReadOnly]
	public int asked = 0;

	//SOUNDS
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip bgClip;

	void Start ()
	{
		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		bgClip = sManager.addSound (bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");
		sManager.Play (bgClip).loop = true;

		// Draws a pair number. The child count is halved to match the two-children-per-pair
		// layout, and subtracting 1 later turns the 1-based draw into a pair index.
		rndText = new Randomizer (1, ((texts [0].children.Length) / 2), false);

		putQ();
	}

	private void putQ()
    {
		currentButterflies = new GameObject[2];

		// A fresh look randomizer each round; the minus 1 below turns each draw into a child index
		// of the butterfly's sequence.
		rndButterfly = new Randomizer (1, 4, false);

		for (int i = 0; i < currentButterflies.Length; i++) {
			currentButterflies [i] = Instantiate (butterflyPrefab, spawnPoints [i].position, Quaternion.identity);
			currentButterflies [i].GetComponent<ObjectSequence> ().setCurrentChildIndex (rndButterfly.getRandom(false) - 1);
			currentButterflies [i].transform.DOMoveY (-2.6f, 1.5f).SetEase (Ease.Linear);
		}

		// Negating the x scale mirrors the second butterfly so it faces the first.
		currentButterflies [1].transform.localScale = new Vector3 (currentButterflies [1].transform.localScale.x * -1, currentButterflies [1].transform.localScale.y, currentButterflies [1].transform.localScale.z);
		// The delay is just past the 1.5 s descent tween, so clicks open only after both
		// butterflies have landed.
		Invoke ("StartGame", 1.51f);
	}

	void StartGame()
    {
		asked++;

		// Refills the pair randomizer when it runs out, so pairs repeat only after all of them
		// have been shown.
		if (!rndText.randomRule.hasNumbersLeft ()) {
			rndText.randomRule.Reset ();
		}

		int tempTextIndex = rndText.getRandom (false) - 1;

		// Picks which slot, 0 or 1, shows the correct text; integer Range excludes 2.
		currentGoodAnswerIndex = UnityEngine.Random.Range(0, 2);

		for (int i = 0; i < currentButterflies.Length; i++)
        {
			currentButterflies [i].GetComponent<ObjectSequence> ().CurrentChild.GetComponent<Animator> ().enabled = false;
			// Both the butterfly and its bubble send clicks to ButterflyClicked; slot i in
			// currentButterflies matches slot i in bubbles.
			currentButterflies [i].GetOrAddComponent<MouseEventSystem> ().MouseEvent += ButterflyClicked;

			bubbles [i].GetComponent<ObjectSequence> ().setCurrentChildIndex (0);
			bubbles [i].gameObject.SetActive (true);
			bubbles [i].GetOrAddComponent<MouseEventSystem> ().MouseEvent += ButterflyClicked;

			texts [i].gameObject.SetActive (true);

			if (i == currentGoodAnswerIndex) {
				texts [i].setCurrentChildIndex (tempTextIndex * 2);
			} else {
				texts [i].setCurrentChildIndex (tempTextIndex * 2 + 1);
			}
		}

		canClick = true;
	}

	void ButterflyClicked(GameObject target, MouseEventType type)
    {
		if (type == MouseEventType.MOUSE_DOWN && canClick) {

			int clickedButterflyIndex;

			// A click can come from a butterfly or from a bubble. Both arrays share slot order, so
			// either lookup yields the same slot index.
			if (target.name.Contains ("Butterfly"))
            {
				clickedButterflyIndex = Array.IndexOf (currentButterflies, target);
			} else {
				clickedButterflyIndex = Array.IndexOf (bubbles, target);
			}
				
			// Blocks further clicks until the next StartGame reopens them.
			canClick = false;

			if (clickedButterflyIndex == currentGoodAnswerIndex) {
				Debug.Log ("GOOD CLICK");
				sManager.Play (goodFXClip);

				otherIndex = clickedButterflyIndex == 0 ? 1 : 0;

				currentButterflies [otherIndex].GetOrAddComponent<MouseEventSystem> ().MouseEvent -= ButterflyClicked;
				// Bubble child 2 marks a correct pick and child 1 a wrong one.
				bubbles [clickedButterflyIndex].GetComponent<ObjectSequence> ().setCurrentChildIndex (2);

				points += pointsToGive;
				Debug.Log ("points: " + points);
				starAndPoints.IncreasePoints (points, pointsToGive / 100f);

				Instantiate (goodEffectPrefab, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
			} else {
				target.GetOrAddComponent<MouseEventSystem> ().MouseEvent -= ButterflyClicked;

				Debug.Log ("BAD CLICK");
				sManager.Play (badFXClip);
				bubbles [clickedButterflyIndex].GetComponent<ObjectSequence> ().setCurrentChildIndex (1);

				if (lifeHUD.decreaseLifes () == 0) {
					Debug.Log ("END GAME BAD");
					die ();
				} else {
					Instantiate (badEffectPrefab, target.transform.position, Quaternion.identity).ParticleSystemDone += BadEffectDone;
				}
			}
		}
	}

	void GoodEffectDone (ParticleSystemEvent target)
    {
		if (asked >= toAsk) {
			Debug.Log ("END GAME GOOD");
			die ();
		} else {

			for (int i = 0; i < currentButterflies.Length; i++)
            {
				bubbles [i].gameObject.SetActive (false);
				texts [i].gameObject.SetActive (false);
            }

            // The picked butterfly stays still; only the other one resumes its animation and flies
            // up.
            currentButterflies[otherIndex].GetComponent<ObjectSequence>().CurrentChild.GetComponent<Animator>().enabled = true;

			currentButterflies [otherIndex].transform.DOMoveY (8, 2).SetEase (Ease.Linear).OnComplete (GoodFlyingDone);
		}
	}

	void GoodFlyingDone()
    {
		Destroy (currentButterflies [otherIndex]);

		rndButterfly = new Randomizer (1, 4, false);

		int stayedButterflyIndex = otherIndex == 0 ? 1 : 0;
		int stayedButterflyChildIndex = currentButterflies [stayedButterflyIndex].GetComponent<ObjectSequence> ().CurrentChildIndex;

		int tempIndex;

		// Redraws until the new look differs from the look of the butterfly that stayed, so the
		// two never match.
		do {
			tempIndex = rndButterfly.getRandom(false) - 1;
		}
		while (tempIndex == stayedButterflyChildIndex);

		currentButterflies [otherIndex] = Instantiate (butterflyPrefab, spawnPoints [otherIndex].position, Quaternion.identity);
		currentButterflies [otherIndex].GetComponent<ObjectSequence> ().setCurrentChildIndex (tempIndex);
		currentButterflies [otherIndex].transform.DOMoveY (-2.6f, 1.5f).SetEase (Ease.Linear);

		// A fresh instance starts unflipped, so only slot 1 needs mirroring again.
		if (otherIndex == 1)
        {
			currentButterflies [1].transform.localScale = new Vector3 (currentButterflies [1].transform.localScale.x * -1, currentButterflies [1].transform.localScale.y, currentButterflies [1].transform.localScale.z);
		}

		Invoke ("StartGame", 1.51f);
	}

	void BadEffectDone(ParticleSystemEvent target)
    {
		if (asked >= toAsk) {
			Debug.Log ("END GAME GOOD");
			die ();
		} else {

			for (int i = 0; i < currentButterflies.Length; i++)
            {
				bubbles [i].gameObject.SetActive (false);
				texts [i].gameObject.SetActive (false);

				currentButterflies [i].GetComponent<ObjectSequence> ().CurrentChild.GetComponent<Animator> ().enabled = true;

				currentButterflies [i].transform.DOMoveY (8, 2).SetEase (Ease.Linear);
			}

			// Fires just after the 2 s fly-away tweens, so both butterflies are off screen before
			// they are destroyed.
			Invoke ("BadFlyingDone", 2.01f);
		}
	}

	void BadFlyingDone()
    {
		for (int i = 0; i < currentButterflies.Length; i++)
        {
			Destroy (currentButterflies [i]);
		}

		putQ ();
	}
}
