/*
 * Instantiates the PolarBearGame levels one at a time and owns the shared sounds they play.
 * Finishing a level raises its index and, after levelDelay, loads the next; after the last one it
 * calls die(1). ReplayLevel reloads the level at the current index.
 */
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.Sound;

public class PolarBearLevelManager : MainGameScript {

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;

	public PolarBearGame[] levels;

	public GameObject replayButton;

	public float levelDelay = 1.0f;

	public int currentLevelIndex = 0;
	[ReadOnly]
	public PolarBearGame currentLevel = null;
	[HideInInspector]
	public SoundManager sManager;
	[HideInInspector]
	public SoundClip goodFXClip;
	[HideInInspector]
	public SoundClip badFXClip;
	[HideInInspector]
	public SoundClip clickFXClip;
    private SoundClip bgClip;
	[ReadOnly]
	public bool canClick = true;

	void Start () {
		SoundManager.reset();
		this.sManager = SoundManager.getInstance();
		this.bgClip = this.sManager.addSound (this.bg, SoundManager.SoundType.BACKGROUND);
		this.bgClip.RelativeVolume = 0.126f;
		this.goodFXClip = this.sManager.addSound (this.goodFX, SoundManager.SoundType.SFX);
		this.badFXClip = this.sManager.addSound (this.badFX, SoundManager.SoundType.SFX);
		this.clickFXClip = this.sManager.addSound (this.clickFX, SoundManager.SoundType.SFX);
		this.sManager.Play (this.bgClip).loop = true;
		this.replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayLevel;
		this.addNextLevel();
	}

	private void addNextLevel()
	{
		if (this.currentLevelIndex >= this.levels.Length)
		{
			Debug.Log ("End game good!");
			this.die(1);
			return;
		}
		// Every load destroys the previous instance, so replaying and advancing both rebuild a
		// level from its prefab.
		if(this.currentLevel != null)
		{
			Destroy(this.currentLevel.gameObject);
		}
		this.currentLevel = Instantiate(this.levels[currentLevelIndex]);
		this.currentLevel.gameObject.SetActive(true);
		// Subscribing here lets the new level report completion through levelDone.
		this.currentLevel.PolarBearLevelDone += levelDone;
		this.canClick = true;
	}

	public void ReplayLevel (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK) {
			if (this.canClick) {
				this.canClick = false;
				this.addNextLevel ();
			}
		}
	}

	private void levelDone()
	{
		// Replay clicks are ignored until the delayed addNextLevel runs and sets canClick again.
		this.canClick = false;
		this.currentLevelIndex ++;
		Invoke ("addNextLevel", this.levelDelay);
	}
}
