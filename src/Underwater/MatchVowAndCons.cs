/*
 * Runs a sorting game in which each round a random sprite from one of two sets drops into view,
 * and the player must click the button whose array index matches that set before a timeout. A
 * correct click sends the element along that set's waypoint path into a box and adds points. A
 * wrong click or a timeout sinks the element. Rounds chain through tween completion callbacks and
 * Invoke delays, with canClick gating input. On one random round the forklifts drive off, come
 * back mirrored in each other's places, and the buttons and paths trade sides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EduUtils.GameUtil;
using EduUtils.Visual;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Sound;

public class MatchVowAndCons : DetectiveGameBaseClass {

	public StarAndPoints starAndPoints;
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;
	public Transform element;
	public ObjectSequence[] elementSprites;
	public GameObject[] vowSigns;
	public GameObject[] consSigns;
	public GameObject[] buttons;
	public Transform[] forkLifts;
	public Transform[] forkLiftTexts;
	public GameObject[] boxes;
	public Transform[] leftWaypointObjects;
	public Transform[] rightWaypointObjects;
	public ParticleSystemCleaner goodEffectPrefab;
	/// <summary>
	/// True only from StartTurn until the next click or timeout, so clicks during tweens are
	/// ignored.
	/// </summary>
	public bool canClick;
	/// <summary>
	/// Passed to DOTween as a duration in seconds, so a larger value makes every move slower.
	/// </summary>
	public float moveSpeed = 1.0f;
	public float waitTime = 5.0f;
	public int toAsk = 12;
	public int pointsToGive = 10;

	private Randomizer[] rndElement;
	private int elementSpriteType;
	/// <summary>
	/// Incremented in putQ before the element appears, so the last round is the one where asked
	/// equals toAsk.
	/// </summary>
	[ReadOnly] public int asked = 0;
	private Vector3 elementInitialPosition;
	private int turnToChangeForkLifts;
	private Vector3[] leftWaypoints;
	private Vector3[] rightWaypoints;
	private float leftForkLiftPosX;
	private float rightForkLiftPosX;
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip clickFXClip;
	private SoundClip bgClip;

	void Start() {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		bgClip = sManager.addSound(bg, SoundManager.SoundType.BACKGROUND);
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound(goodFX, SoundManager.SoundType.SFX);
		badFXClip = sManager.addSound(badFX, SoundManager.SoundType.SFX);
		clickFXClip = sManager.addSound(clickFX, SoundManager.SoundType.SFX);

		sManager.Play(bgClip).loop = true;

		foreach (GameObject b in buttons) {
			b.GetOrAddComponent<MouseEventSystem>().MouseEvent += ButtonClicked;
		}

		rndElement = new Randomizer[2];
		// Each set has its own Randomizer over 1 to its child count; putQ subtracts one to get a
		// child index.
		rndElement[0] = new Randomizer(1, elementSprites[0].children.Length);
		rndElement[1] = new Randomizer(1, elementSprites[1].children.Length);

		elementInitialPosition = element.transform.position;
		// Integer Random.Range excludes the maximum, so the forklift swap happens on a round from
		// 4 to 8.
		turnToChangeForkLifts = Random.Range(4, 9);

		int i;
		leftWaypoints = new Vector3[leftWaypointObjects.Length];
		for (i = 0; i < leftWaypointObjects.Length; ++i) {
			leftWaypoints[i] = leftWaypointObjects[i].position;
		}

		rightWaypoints = new Vector3[rightWaypointObjects.Length];
		for (i = 0; i < rightWaypointObjects.Length; ++i) {
			rightWaypoints[i] = rightWaypointObjects[i].position;
		}

		putQ();
	}

	private void ButtonClicked(GameObject target, MouseEventType type) {
		if (type == MouseEventType.MouseUp && canClick) {
			// Cancels the pending timeout MoveElementDown so it cannot fire after this click has
			// been handled.
			CancelInvoke();
			int index = System.Array.IndexOf(buttons, target);
			StartCoroutine(ButtonClickEffect(index));

			// Buttons are matched by array position, which ChangeForkLiftsDirection swaps, so
			// after the swap the button that was index 1 answers set 0.
			if (index == elementSpriteType) {
				Debug.Log("GOOD CLICK");
				sManager.Play(clickFXClip);
				canClick = false;
				if (elementSpriteType == 0) {
					element.DOPath(leftWaypoints, moveSpeed, PathType.CatmullRom, PathMode.TopDown2D).OnComplete(MovedToBox);
				} else {
					element.DOPath(rightWaypoints, moveSpeed, PathType.CatmullRom, PathMode.TopDown2D).OnComplete(MovedToBox);
				}
				// Shrinks over the same duration as the path, so the element vanishes as it
				// reaches the box.
				element.DOScale(Vector3.zero, moveSpeed).SetEase(Ease.Linear);
				points += pointsToGive;
				Debug.Log("points: " + points);
				starAndPoints.IncreasePoints(points, 0.1f);
			} else {
				Debug.Log("BAD CLICK");
				sManager.Play(badFXClip);
				MoveElementDown();
			}
		}
	}

	private void MovedToBox() {
		// Spawns the effect one unit above the box for the current set.
		Vector3 effectPos = new Vector3(boxes[elementSpriteType].transform.position.x, boxes[elementSpriteType].transform.position.y + 1.0f, boxes[elementSpriteType].transform.position.z);
		Instantiate(goodEffectPrefab, effectPos, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
		sManager.Play(goodFXClip);
	}

	private void GoodEffectDone(ParticleSystemEvent target) {
		// Runs only after the effect finishes, so the next round waits for it.
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD");
			die();
		} else {
			EndTurn();
		}
	}

	private IEnumerator ButtonClickEffect(int buttonIndex) {
		ObjectSequence buttonSpriteSequence = buttons[buttonIndex].GetComponent<ObjectSequence>();
		buttonSpriteSequence.setCurrentChildIndex(1);
		yield return new WaitForSeconds(0.15f);
		buttonSpriteSequence.setCurrentChildIndex(0);
	}

	private void putQ() {
		asked++;
		// Integer range with an exclusive maximum gives 0 or 1.
		elementSpriteType = Random.Range(0, 2);
		elementSprites[elementSpriteType].gameObject.SetActive(true);
		elementSprites[elementSpriteType].setCurrentChildIndex(rndElement[elementSpriteType].getRandom() - 1);
		// The element slides to y = 0, and input is enabled only when that tween completes.
		element.DOMoveY(0, moveSpeed).SetEase(Ease.Linear).OnComplete(StartTurn);
	}

	private void StartTurn() {
		canClick = true;
		// Timeout that sinks the element if no click arrives within waitTime seconds.
		Invoke("MoveElementDown", waitTime);
	}

	private void MoveElementDown() {
		canClick = false;
		// Sinks the element below the view.
		element.DOMoveY(-7.67f, moveSpeed).SetEase(Ease.Linear);
		if (asked >= toAsk) {
			// Both branches call die(); the threshold only chooses the log message.
			if (points > MinimumGoodPointsThreshold) {
				Debug.Log("END GAME GOOD");
				die();
			} else {
				Debug.Log("END GAME BAD");
				die();
			}
		} else {
			// Waits for the sink tween plus 0.1 s before starting the next round.
			Invoke("EndTurn", moveSpeed + 0.1f);
		}
	}

	private void EndTurn() {
		// Because asked only grows, this matches at most once per game; with turnToChangeForkLifts
		// 6, the swap runs after round 6.
		if (asked == turnToChangeForkLifts) {
			// Saved x positions are restored crosswise in MoveForksBackIntoView.
			leftForkLiftPosX = forkLifts[0].position.x;
			rightForkLiftPosX = forkLifts[1].position.x;
			forkLifts[0].DOMoveX(13.3f, moveSpeed * 2.0f).SetEase(Ease.Linear);
			forkLifts[1].DOMoveX(-13.3f, moveSpeed * 2.0f).SetEase(Ease.Linear);
			// The extra 0.01 s lets the drive-off tween finish before the callback runs.
			Invoke("MoveForksBackIntoView", (moveSpeed * 2.0f) + 0.01f);
		} else {
			ResetElement();
		}
	}

	private void MoveForksBackIntoView() {
		int i;
		for (i = 0; i < forkLifts.Length; ++i) {
			// Negating x scale mirrors each forklift and its text together.
			forkLifts[i].localScale = new Vector3(forkLifts[i].localScale.x * -1, forkLifts[i].localScale.y, forkLifts[i].localScale.z);
			forkLiftTexts[i].localScale = new Vector3(forkLiftTexts[i].localScale.x * -1, forkLiftTexts[i].localScale.y, forkLiftTexts[i].localScale.z);
		}
		// Each forklift returns to the other's start position, in half of moveSpeed.
		forkLifts[0].DOMoveX(rightForkLiftPosX, moveSpeed / 2.0f).SetEase(Ease.Linear);
		forkLifts[1].DOMoveX(leftForkLiftPosX, moveSpeed / 2.0f).SetEase(Ease.Linear);
		Invoke("ChangeForkLiftsDirection", (moveSpeed / 2.0f) + 0.01f);
	}

	private void ChangeForkLiftsDirection() {
		// Switches each sign pair to its second object to match the swapped sides.
		vowSigns[0].SetActive(false);
		vowSigns[1].SetActive(true);
		consSigns[0].SetActive(false);
		consSigns[1].SetActive(true);
		GameObject tempButton = buttons[0];
		buttons[0] = buttons[1];
		buttons[1] = tempButton;
		// Trades the two paths by copying each into a fresh array, so set 0 now follows the former
		// right path.
		Vector3[] tempWaypoints = leftWaypoints;
		leftWaypoints = new Vector3[rightWaypoints.Length];
		int i;
		for (i = 0; i < leftWaypoints.Length; ++i) {
			leftWaypoints[i] = rightWaypoints[i];
		}
		rightWaypoints = new Vector3[tempWaypoints.Length];
		for (i = 0; i < rightWaypoints.Length; ++i) {
			rightWaypoints[i] = tempWaypoints[i];
		}

		// The next question starts only after the whole forklift sequence.
		ResetElement();
	}

	private void ResetElement() {
		// Hides the last set and undoes the shrink and move from the previous round.
		elementSprites[elementSpriteType].gameObject.SetActive(false);
		element.transform.localScale = Vector3.one;
		element.position = elementInitialPosition;
		putQ();
	}
}
