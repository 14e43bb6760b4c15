/*
 * Runs a timed grid puzzle in which every element whose sprite child index is 12 or more must end
 * up in a column with xCoord of at least 2. Start randomizes the sprites and splits the score
 * among those that begin out of place. The player selects one element and then an adjacent one to
 * swap their coordinates and positions. Each swap ends in PositionChangeOver, which clears the
 * selection and runs CheckWin. A growing timer bar ends the game if it completes first.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Visual;
using DG.Tweening;
using EduUtils.Sound;

public class SummerWinterPuzzle : DetectiveGameBaseClass {
	public StarAndPoints starAndPoints;
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip clickFX;
	public ParticleSystemCleaner goodEffectPrefab;
	public GameObject[] elements;
	public ObjectSequence[] elementSequences;
	public Transform timerGreenBarTransform;
	private Randomizer rndElement;
	private GameObject clickedElement;
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip clickFXClip;
	private SoundClip bgClip;

	public float greenBarTimer = 120.0f;
	public bool canClick;
	private int pointsToGive = 4;

	void Start() {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		bgClip = sManager.addSound(bg, SoundManager.SoundType.BACKGROUND);
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound(goodFX, SoundManager.SoundType.SFX);
		clickFXClip = sManager.addSound(clickFX, SoundManager.SoundType.SFX);

		sManager.Play(bgClip).loop = true;

		for (int i = 0; i < elements.Length; i++) {
			elements[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += ElementClicked;
		}

		// Randomizer over 1 to elements.Length; minus one gives each sequence's child index.
		rndElement = new Randomizer(1, elements.Length);
		int winterBearsNotInPosition = 0;
		// elements[i] and elementSequences[i] are treated as the same element, here and in
		// CheckWin.
		for (int i = 0; i < elementSequences.Length; i++ ) {
			elementSequences[i].setCurrentChildIndex(rndElement.getRandom() - 1);
			ElementController elemController = elements[i].GetComponent<ElementController>();
			// Only index-12-or-above elements outside columns 2+ can still score; all others are
			// marked pointsGiven so swaps never award them.
			if (elementSequences[i].CurrentChildIndex >= 12) {
				if (elemController.xCoord >= 2) {
					elemController.pointsGiven = true;
				} else {
					winterBearsNotInPosition += 1;
				}
			} else {
				elemController.pointsGiven = true;
			}
		}
		// Splits 110 points among the out-of-place elements, floored: with 4 of them, 27.5 becomes
		// 27.
		pointsToGive = Mathf.FloorToInt(110f / winterBearsNotInPosition);

		putQ();
	}

	private void ElementClicked(GameObject target, MouseEventType type) {
		if (type == MouseEventType.MouseUp && canClick) {
			GameObject blueOutline = target.transform.GetChild(1).gameObject;
			GameObject yellowOutline = target.transform.GetChild(0).gameObject;
			int elementId = System.Array.IndexOf(elements, target);

			// The first click selects the element, with a blue outline for index below 12 and
			// yellow otherwise.
			if (clickedElement == null) {
				sManager.Play(clickFXClip);
				clickedElement = target;
				if (elementSequences[elementId].CurrentChildIndex < 12) {
					blueOutline.SetActive(true);
				} else {
					yellowOutline.gameObject.SetActive(true);
				}
			} else if (clickedElement == target) {
				if (blueOutline.activeSelf) {
					blueOutline.gameObject.SetActive(false);
				}
				if (yellowOutline.activeSelf) {
					yellowOutline.SetActive(false);
				}
				clickedElement = null;
			} else {
				// Input stays off until CheckWin or the non-adjacent branch re-enables it, so a
				// second swap cannot start mid-tween.
				canClick = false;
				ElementController clickedController = target.GetComponent<ElementController>();
				ElementController alreadyClickedController = clickedElement.GetComponent<ElementController>();

				int xDifference = clickedController.xCoord - alreadyClickedController.xCoord;
				int yDifference = clickedController.yCoord - alreadyClickedController.yCoord;

				// Diagonals count as adjacent: cells (1,1) and (2,2) differ by 1 on both axes and
				// can swap.
				if ((xDifference >= -1 && xDifference <= 1) && (yDifference >= -1 && yDifference <= 1)) {
					sManager.Play(clickFXClip);
					if (elementSequences[elementId].CurrentChildIndex < 12) {
						blueOutline.SetActive(true);
					} else {
						yellowOutline.gameObject.SetActive(true);
					}

					// Coordinates are swapped before the tweens, so the scoring check below sees
					// the new columns.
					int tempXCoord = clickedController.xCoord;
					clickedController.xCoord = alreadyClickedController.xCoord;
					alreadyClickedController.xCoord = tempXCoord;
					int tempYCoord = clickedController.yCoord;
					clickedController.yCoord = alreadyClickedController.yCoord;
					alreadyClickedController.yCoord = tempYCoord;

					Vector3 tempPosition = target.transform.position;
					Vector3 alreadyClickedPos = clickedElement.transform.position;
					target.transform.DOMove(alreadyClickedPos, 0.3f).SetEase(Ease.Linear);
					// Only this tween's completion calls PositionChangeOver; both tweens last 0.3
					// s.
					clickedElement.transform.DOMove(tempPosition, 0.3f).SetEase(Ease.Linear).OnComplete(() => {PositionChangeOver(blueOutline, yellowOutline);});

					// Scores when either element lands in column 2 or higher without having
					// scored; both are then marked, so one swap adds pointsToGive at most once.
					if ((alreadyClickedController.xCoord >= 2 && alreadyClickedController.pointsGiven == false) || (clickedController.xCoord >= 2 && clickedController.pointsGiven == false) ) {
						alreadyClickedController.pointsGiven = true;
						clickedController.pointsGiven = true;
						points += pointsToGive;
						starAndPoints.IncreasePoints(points, (pointsToGive / 100f));
					}
				} else {
					// For a non-adjacent click, the first selection is dropped and the target is
					// not selected.
					DeselectClickedElement();
					canClick = true;
				}
			}
		}
	}

	private void DeselectClickedElement() {
		GameObject blueOutline = clickedElement.transform.GetChild(1).gameObject;
		GameObject yellowOutline = clickedElement.transform.GetChild(0).gameObject;
		if (blueOutline.activeSelf) {
			blueOutline.gameObject.SetActive(false);
		}
		if (yellowOutline.activeSelf) {
			yellowOutline.SetActive(false);
		}
		clickedElement = null;
	}

	private void PositionChangeOver(GameObject blueOutline, GameObject yellowOutline) {
		if (blueOutline.activeSelf) {
			blueOutline.gameObject.SetActive(false);
		}
		if (yellowOutline.activeSelf) {
			yellowOutline.SetActive(false);
		}
		// clickedElement still holds the first selection after a swap; clearing it here ends the
		// pair.
		if (clickedElement != null) {
			DeselectClickedElement();
		}
		CheckWin();
	}

	private void CheckWin() {
		bool win = true;
		for (int i = 0; i < elementSequences.Length; i++ ) {
			// The win fails as soon as any element with index 12 or more sits in column 0 or 1.
			if (elements[i].GetComponent<ElementController>().xCoord <= 1) {
				if (elementSequences[i].CurrentChildIndex >= 12) {
					win = false;
					break;
				}
			}
		}
		if (win) {
			// Killing all tweens also stops the timer bar, so TimeUp cannot fire after a win.
			DOTween.KillAll();
			sManager.Play(goodFXClip);
			Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += EndGame;
		} else {
			canClick = true;
		}
	}

	private void EndGame(ParticleSystemEvent target) {
		Debug.Log("END GAME GOOD");
		die();
	}

	private void putQ() {
		// The bar grows to an x scale of 1.58 over greenBarTimer seconds (120 by default);
		// completion calls TimeUp.
		timerGreenBarTransform.DOScaleX(1.58f, greenBarTimer).SetEase(Ease.Linear).OnComplete(TimeUp);
		canClick = true;
	}

	private void TimeUp() {
		Debug.Log("END GAME, TIME UP");
		canClick = false;
		die();
	}
}
