/*
 * Builds random label pairs from words, each showing the two halves of one word couple with one
 * half colored, and lets the player color the other half. The player selects an uncolored label
 * and either clicks its colored partner or picks the pencil matching the partner's color; a match
 * awards points and colors the selection, a wrong pencil costs a life. Input is blocked after each
 * attempt until ResumeGame runs 1.5 seconds later, and die() ends the game at eight good choices
 * or zero lives.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;

public class WordColorGame : DetectiveGameBaseClass {

	public StarAndPoints starAndPoints;
	public int pointsPerLabel = 17;

	public EduUtils.GameUtil.LifeHUD lifeHUD;

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;

	public LabeledWord[] words;
	public ObjectSequence[] colors;
	public GameObject goodEffectPrefab;
	public GameObject labelSelectedBg;

	private int goodClicks;

	private LabeledWord selectedLabel;
	private bool canPencilClick;
	private bool canClick = true;

	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip clickFXClip;
	private SoundClip bgClip;

	// Use this for initialization
	void Start() {
		SoundManager.reset();
		this.sManager = SoundManager.getInstance();
		this.bgClip = this.sManager.addSound(bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		this.goodFXClip = this.sManager.addSound( goodFX, "SFX");
		this.badFXClip = this.sManager.addSound(badFX, "SFX");
		this.clickFXClip = this.sManager.addSound(clickFX, "SFX");
		this.sManager.Play(bgClip).loop = true;

		// Word couples occupy adjacent sprite children 2k and 2k+1; with 10 children the highest
		// couple index is 4, which uses children 8 and 9.
		int countWordCouples = words[0].wordSprite.children.Length / 2 - 1;
		int numOfLabels = words.Length / 2;

		Randomizer wordCoupleRand = new Randomizer(0, countWordCouples);
		Randomizer wordSelectRand = new Randomizer(words);
		// Colors start at child 1 because child 0 marks a label as uncolored.
		Randomizer colorRand = new Randomizer(1, words[0].colorSprite.children.Length - 1);

		for (int i = 0; i < numOfLabels; i++) {
			LabeledWord[] temp = new LabeledWord[2];
			int wordCoupleIndex = wordCoupleRand.getRandom();

			temp[0] = words[wordSelectRand.getRandom()];
			temp[1] = words[wordSelectRand.getRandom()];

			
			temp[0].wordSprite.setCurrentChildIndex(wordCoupleIndex * 2);
			temp[1].wordSprite.setCurrentChildIndex(wordCoupleIndex * 2 + 1);
			
			// which word gets colored
			temp[(Random.Range(0f, 1f) < 0.5) ? 0 : 1].colorSprite.setCurrentChildIndex(colorRand.getRandom());

			temp[0].gameObject.AddComponent<LabelMouseEvent>().MouseEvent += this.doLabelClick;
			temp[1].gameObject.AddComponent<LabelMouseEvent>().MouseEvent += this.doLabelClick;

			// Both labels get the couple index so getPair can find one from the other.
			temp[0].pairIndex = wordCoupleIndex;
			temp[1].pairIndex = wordCoupleIndex;
		}

		foreach (ObjectSequence color in colors) {
			color.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += this.doPencilClick;
		}
	}

	private void doLabelClick(LabeledWord target, MouseEventType type) {
		if (canClick && type == MouseEventType.DOWN) {
			// Clicking an uncolored label toggles its selection; clicking a colored one has an
			// effect only when it is the selected label's partner.
			if (target.colorSprite.CurrentChildIndex == 0) {
				if (target == selectedLabel) {
					selectedLabel = null;
					labelSelectedBg.SetActive(false);
				} else {
					sManager.Play(clickFXClip);
					selectedLabel = target;

					labelSelectedBg.transform.position = target.transform.position;
					labelSelectedBg.transform.rotation = target.transform.rotation;
					labelSelectedBg.SetActive(true);

					canPencilClick = true;
				}
			} else {
				if (selectedLabel == null) {
					return;
				}
				var pair = this.getPair(selectedLabel);
				if (pair == target) {
					canClick = false;
					this.GoodChoice(target.transform.position, pair.colorSprite.CurrentChildIndex);
					Invoke("ResumeGame", 1.5f);
				}
			}
		}
	}

	private void doPencilClick(ObjectSequence target, MouseEventType type) {
		if (canClick && type == MouseEventType.DOWN && canPencilClick && selectedLabel != null) {
			canClick = false;
			target.setCurrentChildIndex(1);
			LabeledWord pair = getPair(selectedLabel);
			// Pencil i stands for color child i + 1; e.g. a partner colored 3 needs colors[2].
			int index = System.Array.IndexOf(colors, target);

			if (pair.colorSprite.CurrentChildIndex == index + 1) {
				this.GoodChoice(target.transform.position, pair.colorSprite.CurrentChildIndex);
			} else {
				sManager.Play(badFXClip);
				Debug.Log("bad click!");
				// On the last life the method returns before scheduling ResumeGame, so input stays
				// blocked after die().
				if (this.lifeHUD.decreaseLifes() == 0) {
					Debug.Log("END GAME BAD");
					die();
					return;
				}
			}
			Invoke("ResumeGame", 1.5f);
		}
	}

	private void GoodChoice(Vector3 targetPosition, int currentSpriteIndex) {
		// Copies the partner's color into the selected label, which is why both callers pass the
		// partner's color index.
		this.selectedLabel.colorSprite.CurrentChildIndex = currentSpriteIndex;
		this.sManager.Play(goodFXClip);
		points += pointsPerLabel;
		// The points added are pointsPerLabel, passed on as a fraction of 100 (17 becomes 0.17).
		starAndPoints.IncreasePoints(points, this.pointsPerLabel/100f);
		Instantiate(goodEffectPrefab, targetPosition, new Quaternion());
		Debug.Log("good click");
		goodClicks++;
		if (goodClicks == 8) {
			Debug.Log("end game good!");
			die();
		}
	}

	private void ResumeGame() {
		foreach (ObjectSequence color in colors) {
			color.setCurrentChildIndex(0);
		}
		selectedLabel = null;
		labelSelectedBg.SetActive(false);
		canPencilClick = false;
		canClick = true;
	}

	/// <summary>
	/// Returns the other label with the same pairIndex, or null if there is none.
	/// </summary>
	private LabeledWord getPair(LabeledWord word) {
		foreach (LabeledWord tempWord in words) {
			if (tempWord != word && tempWord.pairIndex == word.pairIndex) {
				return tempWord;
			}
		}

		return null;
	}
}
