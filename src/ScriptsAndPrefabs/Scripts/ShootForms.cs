/*
 * Runs a timed shooting game. Every 10 s a new target word is shown, and every second a form
 * spawns at a free spawn point and moves linearly toward the gun. The gun follows the mouse and
 * fires one bullet at a time. A hit on a form whose shown child name contains the word's child
 * name scores, and any other form hit costs a life. usedPositions is shared by spawning and both
 * trigger handlers, so a spawn point is reused only after its form is removed. The game ends when
 * gameTime runs out or lives reach zero.
 */
using UnityEngine;
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.Common;
using EduUtils.Visual;
using EduUtils.GameUtil;
using DG.Tweening;
using System.Collections;
using EduUtils.Sound;

using Object = UnityEngine.Object;

public class ShootForms : DetectiveGameBaseClass 
{
	public int pointsToGivePerGoodShotBullet = 5;
	public float formMoveSpeedForTimeCalc = 0.1f;
	/// <summary>
	/// Seconds left in the game. Update counts it down.
	/// </summary>
	public float gameTime = 60f;

	public StarAndPoints starAndPoints;
	public LifeHUD lifeHUD;

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;

	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner badEffectPrefab;

	public GameObject bulletPrefab;
	public GameObject formPrefab;
	public Transform[] formSpawnPoints;

	public ObjectSequence word;

	public GameObject gun;
	public Transform gunBulletSpawnPoint;
	public Transform gunDirection;

	public GameObject[] walls;

	public bool canClick;

	/// <summary>
	/// Allows a single bullet in flight. It is set true again when the bullet hits a form or a
	/// wall.
	/// </summary>
	private bool canShoot = true;

	private Randomizer rndWord;
	private Randomizer rndForm;
	private Randomizer rndFormSpawnPos;
	private TimeCalculator timeCalc;
	/// <summary>
	/// Starts at -1 so the first draw is always accepted.
	/// </summary>
	private int lastWordIndex = -1;

	private bool isDead = false;
	private List<int> usedPositions;

	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;
	SoundClip clickFXClip;
	SoundClip bgClip;


	// Use this for initialization
	void Start () 
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		
		bgClip = sManager.addSound(bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");
		
		sManager.Play(bgClip).loop = true;

		timeCalc = new TimeCalculator(1, formMoveSpeedForTimeCalc);

		rndWord = new Randomizer(1, word.children.Length);
		// Each word has three form variants, laid out at word * 3 + 0..2.
		rndForm = new Randomizer(1, word.children.Length * 3);
		rndFormSpawnPos = new Randomizer(1, formSpawnPoints.Length);

		// A form that reaches the gun is destroyed and frees its spawn point, with no life lost.
		gun.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += GunTriggerEntered;

		putQ();
	}

	void GunTriggerEntered (ColliderEventSystem eventTarget, Collider2D other)
	{
		if(other.name.Contains("CorpuriGeometrice"))
		{
			usedPositions.Remove(other.gameObject.GetComponent<FormController>().positionIndex);

			Destroy(other.gameObject);
		}
	}

	void putQ () 
	{
		usedPositions = new List<int>();

		// ChangeWord runs at once and then every 10 s. SpawnForms runs every second.
		InvokeRepeating("ChangeWord", 0f, 10);
		InvokeRepeating("SpawnForms", 0f, 1f);
		canClick = true;
	}

	/// <summary>
	/// Redraws until the word differs from the previous one. The randomizer is reset whenever it
	/// runs out.
	/// </summary>
	void ChangeWord()
	{	
		int rnd;
		do
		{
			if(!rndWord.randomRule.hasNumbersLeft())
			{
				rndWord.randomRule.Reset();
			}	
			rnd = rndWord.getRandom(false) - 1;

		}while(rnd == lastWordIndex);

		lastWordIndex = rnd;

		word.setCurrentChildIndex(rnd);

		// Flashing starts after 8 s and takes 10 toggles of 0.2 s, 2 s in all. It therefore ends
		// as the next 10 s word change arrives.
		StartCoroutine(FlashWordBeforeChange(8));
	}

	IEnumerator FlashWordBeforeChange(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		// The renderer is looked up after the wait, so it belongs to the word shown at that
		// moment.
		SpriteRenderer wordRenderer = word.CurrentChild.GetComponent<SpriteRenderer>();
		for(int i=0; i<10; i++)
		{
			wordRenderer.enabled = !wordRenderer.enabled;
			yield return new WaitForSeconds(.2f);
		}

		// Ensures the word ends visible whatever the toggle count left it at.
		wordRenderer.enabled = true;
    }
	
	void SpawnForms()
	{
		int rndPos;
		do
		{
			if(!rndFormSpawnPos.randomRule.hasNumbersLeft())
			{
				rndFormSpawnPos.randomRule.Reset();
			}	
			
			// Redraws until the spawn point is not in usedPositions.
			rndPos = rndFormSpawnPos.getRandom(false) - 1;

		}while(usedPositions.Contains(rndPos));

		usedPositions.Add(rndPos);

		GameObject go = Object.Instantiate(formPrefab, formSpawnPoints[rndPos].position, Quaternion.identity);
		go.GetComponent<FormController>().positionIndex = rndPos;

		if(!rndForm.randomRule.hasNumbersLeft())
		{
			rndForm.randomRule.Reset();
		}	
		int rnd;
		// About a third of spawns are forced to match the current word. For word 2,
		// Random.Range(0, 3) + 6 gives variants 6 to 8. Other spawns draw from all variants.
		if(Random.value <= .33f)
			 rnd = Random.Range(0, 3) + word.CurrentChildIndex * 3;
		else
			rnd = rndForm.getRandom(false) - 1;

		go.GetComponent<ObjectSequence>().setCurrentChildIndex(rnd);

		float time = timeCalc.calcTime(go.transform.position, gun.transform.position);

		go.transform.DOMove(gun.transform.position, time).SetEase(Ease.Linear);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isDead)
			return;

		gameTime -= Time.deltaTime;
		if(gameTime <= 0)
		{
			isDead = true;

			// Stops the repeating word changes and spawns, and every running tween.
			CancelInvoke();
			DOTween.KillAll();
			Debug.Log("END GAME GOOD");
			die();
			return;
		}

		Vector3 mousepos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
		// Zeroing z keeps the aim point on the 2D plane.
		mousepos.z = 0;
		gun.transform.LookAt2D(mousepos);
		
		if(canShoot)
		{
			if( Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
			{
				canShoot = false;
				
				GameObject bullet = Object.Instantiate(bulletPrefab, gunBulletSpawnPoint.position, Quaternion.identity);

				sManager.Play(clickFXClip);

				bullet.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BulletTriggerEntered;
				
				// A bullet gets a tenth of a form's travel time for the same distance, so it moves
				// ten times faster.
				float time = timeCalc.calcTime(bullet.transform.position, gunDirection.position) / 10;
				
				bullet.transform.DOMove(gunDirection.position, time).SetEase(Ease.Linear);
			}
		}
	}

	/// <summary>
	/// Handles what a bullet hits. Hitting a form frees that form's spawn point, scores or costs a
	/// life, and removes both objects. Hitting a wall only removes the bullet.
	/// </summary>
	void BulletTriggerEntered (ColliderEventSystem eventTarget, Collider2D other)
	{
		// Hit a form
		if(other.name.Contains("CorpuriGeometrice"))
		{
			
			// remove teh animations asap
			other.transform.DOKill();
			// Tweens are killed before the objects are destroyed.
			eventTarget.transform.DOKill();
			
			usedPositions.Remove(other.gameObject.GetComponent<FormController>().positionIndex);

			if(other.gameObject.GetComponent<ObjectSequence>().CurrentChild.name.Contains(word.CurrentChild.name)) 
			{
				Debug.Log("GOOD SHOT");
				sManager.Play(goodFXClip);
				points += pointsToGivePerGoodShotBullet;
				starAndPoints.IncreasePoints(points, pointsToGivePerGoodShotBullet/100f);
				Object.Instantiate(goodEffectPrefab, eventTarget.transform.position, Quaternion.identity);
			}
			else
			{
				Debug.Log("BAD SHOT");
				sManager.Play(badFXClip);
				Object.Instantiate(badEffectPrefab, eventTarget.transform.position, Quaternion.identity);

				//decrease life
				if(lifeHUD.decreaseLifes() == 0)
				{
					Debug.Log("END GAME BAD");
					// Returning here leaves canShoot false, so no further shots are fired after
					// game over.
					die();
					return;
				}
			}

			canShoot = true;
			Destroy(other.gameObject);
			Destroy(eventTarget.gameObject);
		}
		// Hit a wall
		else if(other.name.Contains("Wall"))
		{
			// A wall hit re-enables shooting without scoring or losing a life.
			canShoot = true;
			Destroy(eventTarget.gameObject);
		}
	}
}
