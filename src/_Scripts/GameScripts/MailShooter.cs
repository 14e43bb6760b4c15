/*
 * Runs a cannon-aiming number game. A row of mailboxes carries consecutive three-digit numbers,
 * some of them hidden, and the cannon shows one hidden number. The player must hit that box by
 * firing a letter while the cannon sweeps. SetupBoxes assigns numbers and visibility per level,
 * putQ picks a target and restarts the sweep, and Update fires the letter. Trigger handlers on
 * mailboxes, walls and bees decide what happens to the letter. Good hits count toward
 * toAskPerLevel, and EffectDone advances the level and ends the game after toAskLevel. canClick
 * gates firing and is cleared while a letter flies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Level;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.Filters;
using EduUtils.Visual.Tutorials;

public class MailShooter : DetectiveGameBaseClass
{
	public StarAndPoints starAndPoints;
	public LifeHUD lifeHUD;

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip shootFX;
	public AudioClip explosionFX;

	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner badEffectPrefab;
	public ParticleSystemCleaner explosionEffectPrefab;

	public GameObject beePrefab;

	public GameObject cannon;
	public GameObject cannonArrow;

	public GameObject openedLetter;
	public GameObject flyingLetter;

	public ObjectSequence[] mailBoxes;

	public ObjectSequence[] cannonNumbers;

	public GameObject[] mailBoxNumbers;

	public GameObject[] walls;

	public Transform[] beeSpawnPoints;

	public float cannonRotateSpeed = 1f;

	public int toAskLevel = 3;
	public int toAskPerLevel = 3;
	public int pointsToGive = 13;

	public bool canClick = false;

	//ATRIBUTTES
	private Randomizer rndNumber;

	private Randomizer rndMailBox;

	/// <summary>
	/// Zero-based level; it decides which numbers SetupBoxes shows, and level 2 adds bees.
	/// </summary>
	private int level = 0;

	private int askedPerLevel = 0;

	/// <summary>
	/// Number on mailbox 0; box i carries startNumber + i.
	/// </summary>
	private int startNumber;

	/// <summary>
	/// Three-digit value shown on the cannon; a mailbox hit is correct when startNumber plus that
	/// box's index equals this.
	/// </summary>
	private int numberToHit;

	private Vector3 flyingLetterOriginalPosition;

	//SOUNDS
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip shootFXClip;
	private SoundClip explosionFXClip;
	private SoundClip bgClip;

	// Use this for initialization
	void Start()
    {
		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		bgClip = sManager.addSound (bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");
		shootFXClip = sManager.addSound (shootFX, "SFX");
		explosionFXClip = sManager.addSound (explosionFX, "SFX");
		sManager.Play (bgClip).loop = true;

		foreach (GameObject item in mailBoxNumbers)
			item.GetOrAddComponent<ColliderEventSystem> ().TriggerEntered += MailBoxEntered;
		foreach (GameObject item in walls)
			item.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += WallEntered;

		// Draws mailbox looks. SetupBoxes refills it when it runs out, so every box still gets a
		// look even when there are more boxes than looks.
		rndMailBox = new Randomizer (1, mailBoxes [0].children.Length, false);

		flyingLetterOriginalPosition = flyingLetter.transform.position;

		SetupBoxes ();

		putQ();
	}

    void SetupBoxes()
    {
		for (int i = 0; i < mailBoxes.Length; i++)
		{
			if (!rndMailBox.randomRule.hasNumbersLeft())
			{
				rndMailBox.randomRule.Reset();
			}

			mailBoxes[i].setCurrentChildIndex(rndMailBox.getRandom(false) - 1);
		}

		// Integer Range excludes 993, so the start is 100 to 992; box 7 then reaches at most 999
		// and keeps three digits.
		startNumber = UnityEngine.Random.Range(100, 993);

		for (int i = 0; i < mailBoxNumbers.Length; i++)
		{
			// Splits the box's number into digit indices, e.g. 457 + 3 = 460 gives 4, 6 and 0.
			mailBoxNumbers[i].transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex((startNumber + i) / 100);
			mailBoxNumbers[i].transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex((startNumber + i) % 100 / 10);
			mailBoxNumbers[i].transform.GetChild(2).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex((startNumber + i) % 10);
		}

		// Level 0 shows every other number; later levels show only boxes 0, 3 and 7. The hidden
		// boxes are the ones putQ can choose.
		if(level == 0)
        {
			ActivateMailBoxNumbers(0, true);
			ActivateMailBoxNumbers(1, false);
			ActivateMailBoxNumbers(2, true);
			ActivateMailBoxNumbers(3, false);
			ActivateMailBoxNumbers(4, true);
			ActivateMailBoxNumbers(5, false);
			ActivateMailBoxNumbers(6, true);
			ActivateMailBoxNumbers(7, false);
		}
        else
        {
			ActivateMailBoxNumbers(0, true);
			ActivateMailBoxNumbers(1, false);
			ActivateMailBoxNumbers(2, false);
			ActivateMailBoxNumbers(3, true);
			ActivateMailBoxNumbers(4, false);
			ActivateMailBoxNumbers(5, false);
			ActivateMailBoxNumbers(6, false);
			ActivateMailBoxNumbers(7, true);

			// On level 2 a bee launches at once and then every 2 s, until a CancelInvoke in
			// EffectDone or MailBoxEntered stops it.
			if (level == 2)
            {
				// Spawn bee
				InvokeRepeating("SendBee", 0f, 2f);
			}
		}
	}

	void WallEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
		// Walls, mailboxes and bees react only to colliders whose name contains "letter".
		if (!other.name.Contains("letter"))
			return;

		canClick = false;
		flyingLetter.SetActive(false);
		// A wall hit costs nothing: the letter returns and the sweep restarts in a random
		// direction toward the same target.
		ResetCannon();

		if (UnityEngine.Random.value > 0.5f) 
		{
			MoveCannonLeft();
		}
		else
		{
			MoveCannonRight();
		}

		canClick = true;
	}

	void MailBoxEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
		if(!other.name.Contains("letter"))
			return;

		canClick = false;
		flyingLetter.SetActive(false);

		// The handlers sit on the mailBoxNumbers entries, so the sender's index in that array is
		// the box index.
		int mailboxIndex = Array.IndexOf(mailBoxNumbers, eventTarget.gameObject);

		if (startNumber + mailboxIndex == numberToHit)
		{
			// Revealing the hit number makes its first digit active, so putQ no longer offers this
			// box.
			ActivateMailBoxNumbers(mailboxIndex, true);

			Debug.Log("GOOD HIT");
			sManager.Play(goodFXClip);
			askedPerLevel++;

			// Good and bad hits both end in EffectDone, which asks the next question; only good
			// hits raise askedPerLevel.
			Instantiate(goodEffectPrefab, eventTarget.transform.position, Quaternion.identity).ParticleSystemDone += EffectDone;

			points = points + pointsToGive;
			Debug.Log("points: " + points);
			starAndPoints.IncreasePoints(points, pointsToGive / 100f);
		}
        else
        {
			Debug.Log("BAD HIT");
			sManager.Play(badFXClip);
			if (lifeHUD.decreaseLifes() == 0)
			{
				Debug.Log("END GAME BAD");
				if (level == 2)
					CancelInvoke();

				die();
			}
			else
			{
				Instantiate(badEffectPrefab, eventTarget.transform.position, Quaternion.identity).ParticleSystemDone += EffectDone;
			}
		}
	}

	void EffectDone(ParticleSystemEvent target)
    {
		// Only correct hits count here. After toAskPerLevel of them the level rises, and reaching
		// toAskLevel ends the game.
		if(askedPerLevel >= toAskPerLevel)
        {
			level++;
			if(level >= toAskLevel)
            {
				Debug.Log("END GAME GOOD");

				// Stops the bee spawner; KillAll then stops the cannon sweep and the bee tweens
				// before die().
				CancelInvoke();

				DOTween.KillAll();

				die();

				return;
			}
            else
            {
				CancelInvoke();

				Debug.Log("CHANGE LEVEL");

				// Rebuilds numbers and visibility for the new level, which restarts the bees on
				// level 2.
				SetupBoxes();

				askedPerLevel = 0;
			}
        }

		putQ();
	}

	void ResetCannon()
    {
		cannon.transform.rotation = Quaternion.identity;

		cannonArrow.SetActive(true);

		openedLetter.SetActive(true);

		flyingLetter.transform.position = flyingLetterOriginalPosition;
		flyingLetter.SetActive(true);
	}

	private void putQ()
    {
		ResetCannon();

		List<int> allowedMailBoxIndexes = new List<int>();

		// Collects the boxes whose number is hidden, judged by whether the first digit child is
		// inactive.
		for (int i = 0; i < mailBoxNumbers.Length; i++)
        {
			if (!mailBoxNumbers[i].transform.GetChild(0).gameObject.activeSelf)
            {
				allowedMailBoxIndexes.Add(i);
			}
		}

		int allowedMailBoxIndex = UnityEngine.Random.Range(0, allowedMailBoxIndexes.Count);

		int numberToSet01 = mailBoxNumbers[allowedMailBoxIndexes[allowedMailBoxIndex]].transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
		int numberToSet02 = mailBoxNumbers[allowedMailBoxIndexes[allowedMailBoxIndex]].transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
		int numberToSet03 = mailBoxNumbers[allowedMailBoxIndexes[allowedMailBoxIndex]].transform.GetChild(2).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;

		cannonNumbers[0].setCurrentChildIndex(numberToSet01);
		cannonNumbers[1].setCurrentChildIndex(numberToSet02);
		cannonNumbers[2].setCurrentChildIndex(numberToSet03);

		// Rebuilds the target from the three digit indices, e.g. 4, 6, 0 gives 460, which equals
		// startNumber plus the chosen box's index.
		numberToHit = (numberToSet01 * 100) + (numberToSet02 * 10) + numberToSet03;

		if(UnityEngine.Random.value > 0.5f)
        {
			MoveCannonLeft();
        }
        else
        {
			MoveCannonRight();
		}

		canClick = true;
	}

	private void SendBee()
    {
		// Picks spawn slot 0 or 1; the bee flies at a random height toward the other slot's x over
		// 5 s.
		int randomIndex = UnityEngine.Random.Range(0, 2);

		Vector3 beeSpawn = beeSpawnPoints[randomIndex].position;
		beeSpawn.y = UnityEngine.Random.Range(-1.46f, 1f);

		GameObject bee = Instantiate(beePrefab, beeSpawn, Quaternion.identity);

		bee.GetOrAddComponent<ColliderEventSystem>().ColliderEntered += BeeColliderEntered;

		// Bees from slot 1 travel the other way, so they are mirrored by negating the x scale.
		if(randomIndex == 1)
        {
			bee.transform.localScale = new Vector3(bee.transform.localScale.x * -1, bee.transform.localScale.y, bee.transform.localScale.z);
			bee.transform.DOMoveX(beeSpawnPoints[0].position.x, 5f).SetEase(Ease.Linear);
		}
        else
        {
			bee.transform.DOMoveX(beeSpawnPoints[1].position.x, 5f).SetEase(Ease.Linear);
		}

		// Removal waits until just after the 5 s flight and unsubscribes before destroying.
		StartCoroutine(DestroyBee(bee, 5.01f));
	}

	void BeeColliderEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
		if (!other.name.Contains("letter"))
			return;

		canClick = false;

		// Stops the bee's move tween before hiding it; DestroyBee still removes the bee later.
		DOTween.Kill(eventTarget.gameObject.transform);
		eventTarget.gameObject.SetActive(false);

		flyingLetter.SetActive(false);

		Debug.Log("BEE HIT");

		sManager.Play(explosionFXClip);
		Instantiate(explosionEffectPrefab, eventTarget.transform.position, Quaternion.identity).ParticleSystemDone += ExplosionEffectDone;
	}

	void ExplosionEffectDone(ParticleSystemEvent target)
    {
		ResetCannon();

		if (UnityEngine.Random.value > 0.5f)
		{
			MoveCannonLeft();
		}
		else
		{
			MoveCannonRight();
		}

		canClick = true;
	}

	IEnumerator DestroyBee(GameObject bee, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		bee.GetComponent<ColliderEventSystem>().ColliderEntered -= BeeColliderEntered;
		Destroy(bee);
	}

	void ActivateMailBoxNumbers(int indexer, bool isActive)
    {
		mailBoxNumbers[indexer].transform.GetChild(0).gameObject.SetActive(isActive);
		mailBoxNumbers[indexer].transform.GetChild(1).gameObject.SetActive(isActive);
		mailBoxNumbers[indexer].transform.GetChild(2).gameObject.SetActive(isActive);
	}

	void MoveCannonLeft()
    {
		float tempSpeed = cannonRotateSpeed;
		// rotation.z is a quaternion component, which is non-zero whenever the cannon is tilted
		// about z. From a tilted start the sweep spans up to 120° instead of 60°, so doubling the
		// duration keeps a similar angular speed.
		if (cannon.transform.rotation.z != 0f)
		{
			tempSpeed = tempSpeed * 2f;
		}
		// Each sweep's completion starts the opposite sweep, so the cannon swings between 60° and
		// -60° until its tween is killed.
		cannon.transform.DORotate(new Vector3(0, 0, 60f), tempSpeed).SetEase(Ease.Linear).OnComplete(MoveCannonRight);
	}

	void MoveCannonRight()
    {
		float tempSpeed = cannonRotateSpeed;
		if (cannon.transform.rotation.z != 0f)
		{
			tempSpeed = tempSpeed * 2f;
		}
		cannon.transform.DORotate(new Vector3(0, 0, -60f), tempSpeed).SetEase(Ease.Linear).OnComplete(MoveCannonLeft);
	}

	void Update ()
    {
		if (!canClick)
        {
			return;
        }

		if((Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space)))
        {
			canClick = false;
			sManager.Play(shootFXClip);

			// Killing the sweep freezes the cannon at its current angle before the letter is
			// launched toward the arrow.
			DOTween.Kill(cannon.transform);

			openedLetter.SetActive(false);

			flyingLetter.SetActive(true);
			Geom.launchObj(flyingLetter, flyingLetter.transform.position, cannonArrow.transform.position, 0.05f);

			cannonArrow.SetActive(false);
		}
	}
}
