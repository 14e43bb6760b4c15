/*
 * Runs a side-scrolling flap game. A follower transform tracks the character's x, seed triggers
 * add points, and falling below a floor height costs a life. Start sets up sounds and the trigger
 * handler, then holds the character with the dead flag for half a second. While dead is false,
 * Update moves the follower and runs the floor and finish checks. After a floor hit, the particle
 * effect's done event respawns the character at yDefault. die() ends the game on the last life or
 * when the character reaches endGameX.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Level;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.Filters;
using EduUtils.Visual.Tutorials;
using EduUtils.Characters;

public class BirdGame : DetectiveGameBaseClass
{
	public StarAndPoints starAndPoints;
	public LifeHUD lifeHUD;

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;

	public ParticleSystemCleaner hitFloorEffectPrefab;
	public ParticleSystemCleaner goodEffectPrefab;

	public FlappyChar mainChar;
	public Transform follower;

	public float endGameX = 125f;
	public float yDefault = 1.26f;

	public int pointsToGive = 6;

	/// <summary>
	/// Horizontal gap between the character and the follower, captured in Start so that Update
	/// keeps the follower that distance away.
	/// </summary>
	private float xOffset;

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

		xOffset = mainChar.transform.position.x - follower.position.x;

		// Setting dead here stops Update from tracking or checking anything until StartGame clears
		// it 0.5 s later.
		mainChar.dead = true;

		mainChar.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += hitSeed;

		Invoke ("StartGame", 0.5f);
	}

	void StartGame()
    {
		mainChar.dead = false;
	}

	void hitSeed (ColliderEventSystem eventTarget, Collider2D other)
	{
		sManager.Play (goodFXClip);
		points += pointsToGive;
		Debug.Log ("points: " + points);
		// The second argument is the award as a fraction of 100, e.g. 6 points gives 0.06.
		starAndPoints.IncreasePoints (points, pointsToGive / 100f);

		Instantiate(goodEffectPrefab, other.transform.position, Quaternion.identity);

		// Destroys the collider's parent, so the whole seed object goes, not only its collider.
		Destroy (other.transform.parent.gameObject);
	}

	// Update is called once per frame
	void Update ()
    {
		if (mainChar.dead == false)
        {
			Vector3 temp = follower.transform.position;
			temp = new Vector3 (mainChar.transform.position.x - xOffset, temp.y, temp.z);
			follower.position = temp;

			if(mainChar.transform.position.y < -4.95f)
            {
				mainChar.gameObject.SetActive(false);
				mainChar.dead = true;

				Debug.Log("Hit ground, take life here maybe?");

				sManager.Play (badFXClip);

				if (lifeHUD.decreaseLifes () == 0) {
					Debug.Log ("END GAME BAD");

					die ();
					return;
				}
                else
                {
					// The character stays inactive and dead until this effect finishes;
					// badEffectDone then brings it back.
					Instantiate(hitFloorEffectPrefab, mainChar.transform.position, Quaternion.identity).ParticleSystemDone += badEffectDone;
				}
			}

			if(mainChar.transform.position.x >= endGameX)
            {
				mainChar.dead = true;
				Debug.Log("end game!");

				die();
			}
		}
	}

	void badEffectDone (ParticleSystemEvent target)
    {
		// Keeps the x where the character fell and resets only its height.
		mainChar.transform.position = new Vector3(mainChar.transform.position.x, yDefault, 0);
		mainChar.gameObject.SetActive(true);
		mainChar.dead = false;
	}
}
