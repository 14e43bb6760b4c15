/*
 * Sets up shared sounds, then instantiates the prefabs in levels one at a time, moving to the next
 * levelDelay seconds after each raises CollectPiggiesLevelDone and calling die(1) once the index
 * passes the last level. The replay button rebuilds the current level through the same
 * addNextLevel, since the index is unchanged. canClick blocks replay until a level has been
 * created.
 */
using EduUtils.Interface;
using EduUtils.Scores;
using EduUtils.Events;
using UnityEngine;
using EduUtils.Sound;

public class CollectPiggiesLevelManager : MainGameScript {

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip clickFX;

	public CollectPiggies[] levels;
	public GameObject replayButton;

	public int currentLevelIndex;
	[ReadOnly]
	public CollectPiggies currentLevel;

	public float levelDelay = 1f;
	[ReadOnly]
	public bool canClick = true;
	
	[HideInInspector]
	public SoundManager sManager;
	[HideInInspector]
	public SoundClip goodFXClip;
	[HideInInspector]
	public SoundClip clickFXClip;
	private SoundClip bgClip;
	
	void Start() {
		SoundManager.reset();
		this.sManager = SoundManager.getInstance();
		this.bgClip = this.sManager.addSound(bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		this.goodFXClip = this.sManager.addSound(goodFX, "SFX");
		this.clickFXClip = this.sManager.addSound(clickFX, "SFX");
		this.sManager.Play(bgClip).loop = true;

		this.replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += this.ReplayLevel;

		this.addNextLevel();
	}

	/// <summary>
	/// Destroys the previous instance before creating the one at currentLevelIndex, so only one
	/// level exists at a time.
	/// </summary>
	private void addNextLevel() {
		if (currentLevelIndex >= levels.Length) {
			Debug.Log("End game good!");
			this.die(1);
			return;
		}
		if (currentLevel != null) {
			Destroy(currentLevel.gameObject);
		}
		currentLevel = Instantiate(levels[currentLevelIndex]);
		currentLevel.gameObject.SetActive(true);
		currentLevel.CollectPiggiesLevelDone += levelDone;
		this.canClick = true;
	}

	private void ReplayLevel(GameObject target, EduUtils.Events.MouseEventType type) {
		if (type == MouseEventType.DOWN && this.canClick) {
			this.canClick = false;
			this.addNextLevel();
		}
	}

	private void levelDone() {
		this.canClick = false;
		currentLevelIndex++;
		// Invoke finds addNextLevel by its name string, so renaming that method breaks
		// progression; canClick stays false through the delay so replay cannot rebuild in between.
		Invoke("addNextLevel", levelDelay);
	}
}
