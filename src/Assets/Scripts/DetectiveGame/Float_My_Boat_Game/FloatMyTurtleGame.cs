/*
 * Runs a catch-the-falling-letter round: the turtle holds a word of "m"/"n" shapes, letter prefabs
 * fall from random spawn points, and the player holds the mouse button to drive the turtle right
 * or releases it to drift left. Start builds the randomizers, asks the first question with putQ
 * and starts the spawn loop. A caught letter reaches gotLetter through the turtle's trigger. A
 * match schedules doneEffect, which calls putQ. A miss costs a life and schedules badEffectDone.
 * Both paths count toward toAsk, and the game ends once asked reaches it or lives run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual ;
using DG.Tweening;

public class FloatMyTurtleGame : DetectiveGameBaseClass {
	//Refrences to scripts
	public StarAndPoints starAndPoints ;
	
	/// Refrences to EduUtils Scripts
	public LifeHUD lifeHUD; 
	
	/// Refrences to Sounds
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip fanFX;

	//Reference to the Sound Manager
	[HideInInspector]
	public EduUtils.Sound.SoundManager sManager;
	private EduUtils.Sound.SoundClip goodFXClip;
	private EduUtils.Sound.SoundClip badFXClip;
	[HideInInspector]
	public EduUtils.Sound.SoundClip fanFXClip;
	private EduUtils.Sound.SoundClip bgClip;
	// end
	
	
	
	//game variables
	public int asked;
	public int pointsPerAnswer;
	
	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner badEffectPrefab;
	
	public TurtleControler turtle;
	public TurtleFanControler fan;
	
	public Transform[] spawnPositions;
	
	public GameObject[] letters;
	
	
	public float firstTargetY;
	public float secondTargetY;
	
	public float firstFallSpeed;
	public float secondFallSpeed;
	
	//private bool
	private bool canTake = false;
	
	private Randomizer wordRandom;
	private Randomizer spawnRandom;
	private Randomizer letterRandom;
	
	//public
	public int toAsk = 12;
	public float letterSpawnRate = 2f;

	
	// Use this for initialization
	void Start () {
		//init sound manager
		EduUtils.Sound.SoundManager.reset ();
		sManager = EduUtils.Sound.SoundManager.getInstance ();
		bgClip = sManager.addSound (bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");
		fanFXClip = sManager.addSound (fanFX, "SFX");
		sManager.Play (bgClip).loop = true;

		// With toAsk 12, FloorToInt(9.6) is 9, so a threshold of 90 gives 10 points per catch;
		// integer division drops any remainder, and toAsk of 1 or less gives a zero divisor.
		pointsPerAnswer = MinimumGoodPointsThreshold / Mathf.FloorToInt(toAsk*0.8f);
		turtle.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += gotLetter;
		
		spawnRandom = Randomizer.CreateRandomizer<EduUtils.GameUtil.RandomizerRules.SemiRandom>(spawnPositions, false);
		
		List<string> wordLetters = new List<string>();
		// Each word child counts as "m" when it has a child named "m", otherwise "n", so list
		// indices line up with the child indices that wordRandom picks.
		foreach(GameObject obj in turtle.word.children) {
			if(obj.transform.Find("m") != null) {
				wordLetters.Add("m");
			} else {
				wordLetters.Add("n");
			}
		}
		
		WordRandomRule wordRule = new WordRandomRule(0, wordLetters.Count - 1, wordLetters, 0.33f);
		LetterRandomRule letterRule = new LetterRandomRule(0, letters.Length - 1, 0.25f);
		
		letterRandom = new Randomizer(0, letters.Length -1, letterRule, false);
		wordRandom = new Randomizer(0, wordLetters.Count - 1, wordRule, false);

		putQ();
		
		spawnLetter();
	}
	
	void gotLetter(ColliderEventSystem eventTarget, Collider2D other) {
		// canTake is cleared after every catch and only set again by putQ or badEffectDone, so one
		// letter counts per question.
		if(!canTake) return;
		
		// Matches the letter's name against the parts of the current word child; doSpawnLetter
		// sets that name back to the prefab name so the lookup can succeed.
		Transform currentChar = turtle.word.CurrentChild.transform.Find(other.name);
		if(currentChar != null) {
			currentChar.gameObject.SetActive(false);
			ParticleSystemCleaner clean = Instantiate(goodEffectPrefab, currentChar.transform.position, new Quaternion());
			clean.transform.parent = currentChar.transform.parent;
			clean.ParticleSystemDone += doneEffect;
			
			turtle.heads[0].SetActive(false);
			turtle.heads[1].SetActive(true);
			
			points += pointsPerAnswer;
			starAndPoints.IncreasePoints (points, pointsPerAnswer / 100f); 
			
			Debug.Log("good take");
			sManager.Play (goodFXClip);
			
			
		} else {
			ParticleSystemCleaner clean = Instantiate(badEffectPrefab, other.transform.position, new Quaternion());
			clean.transform.parent = other.transform.parent;
			clean.ParticleSystemDone += badEffectDone;
			
			turtle.heads[0].SetActive(false);
			turtle.heads[2].SetActive(true);
			
			Debug.Log("bad take");
			sManager.Play (badFXClip);
			
			// Running out of lives returns before canTake is cleared and the letter destroyed.
			if(lifeHUD.decreaseLifes() == 0) {
				Debug.Log ("END GAME BAD");
				die ();
				return;
			}
		}
		
		canTake = false;

		
		Destroy(other.gameObject);
	}
	
	void doneEffect(ParticleSystemEvent target) {
		turtle.heads[2].SetActive(false);
		turtle.heads[1].SetActive(false);
		turtle.heads[0].SetActive(true);
		
		putQ();
	}
	
	/// <summary>
	/// A miss also advances asked and can end the game once toAsk is reached.
	/// </summary>
	void badEffectDone(ParticleSystemEvent target) {
		if(asked >= toAsk) {
			DOTween.KillAll(false);
			StopAllCoroutines();
			
			turtle.enabled = false;
			fan.enabled = false;
			
			Debug.Log("end game");
			die();
			return;
		}
		
		turtle.heads[2].SetActive(false);
		turtle.heads[1].SetActive(false);
		turtle.heads[0].SetActive(true);
		
		canTake = true;
		
		asked ++;
	}
	
	void spawnLetter() {
		if(!gameIsDead) {
			StartCoroutine(doSpawnLetter());
			// Reschedules itself every letterSpawnRate seconds until gameIsDead is set.
			Invoke("spawnLetter", letterSpawnRate);
		}
	}
	
	IEnumerator doSpawnLetter() {
		Transform spawnPosition = spawnPositions[spawnRandom.getRandom(false)];
		GameObject letterPrefab = letters[letterRandom.getRandom (false)];
		GameObject letter = Instantiate(letterPrefab, spawnPosition.position, spawnPosition.rotation);
		// Instantiate appends "(Clone)" to the name, which would break the name lookup in
		// gotLetter.
		letter.name = letterPrefab.name;
		
		Vector3 targetPosition = letter.transform.position;
		targetPosition.y = firstTargetY;
		letter.transform.DOMove(targetPosition, firstFallSpeed).SetEase(Ease.Linear);
		
		yield return new WaitForSeconds(firstFallSpeed);
		
		// The letter may already have been destroyed by gotLetter during the first fall.
		if(letter != null) {
			// With the collider off, the letter can no longer be caught during its second fall.
			letter.GetComponent<Collider2D>().enabled = false;
			yield return new WaitForSeconds(0.01f);
			
			targetPosition.y = secondTargetY;
			
			letter.transform.DOMove(targetPosition, secondFallSpeed).SetEase(Ease.Linear);
			
			yield return new WaitForSeconds(secondFallSpeed);
			
			Destroy(letter);
		}
	}
	
	void putQ() {
		// Killing all tweens and coroutines stops the letters that are still falling before die is
		// called.
		if(asked >= toAsk) {
			DOTween.KillAll(false);
			StopAllCoroutines();
			
			turtle.enabled = false;
			fan.enabled = false;
			
			Debug.Log("end game");
			die();
			return;
		}
		
		turtle.word.setCurrentChildIndex(wordRandom.getRandom(false));
		
		canTake = true;
		
		asked ++;
	}
	
	void Update() {
		// Holding the button drives both the fan and the turtle, and releasing it reverses the
		// turtle's direction.
		if(Input.GetMouseButton(0)) {
			fan.isRuning = true;
			turtle.goingRight = true;
		} else {
			fan.isRuning = false;
			turtle.goingRight = false;
		}
	}
}
