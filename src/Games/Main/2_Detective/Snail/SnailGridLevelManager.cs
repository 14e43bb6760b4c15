/*
 * Plays SnailGridLevel prefabs in order. Start sets up the sound manager and the clips that levels
 * play through their mainScript reference, then instantiates the level at currentLevelIndex. When
 * a level raises its done event, the index advances and the next level replaces it after
 * levelDelay seconds. Past the last level, die(1) ends the game. The replay button rebuilds the
 * current level from its prefab, because addNextLevel reuses the unchanged index.
 */
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using EduUtils.Main;
using EduUtils.Events;
using EduUtils.Events.MouseEvents;
using EduUtils.Interface;
using EduUtils.Runtime;
using EduUtils.Sound;
using EduUtils.Scene;
using EduUtils.Scene.CardLoader;
using EduUtils.ServerRequest;
using EduUtils.Cache;

public class SnailGridLevelManager : MainGameScript
{	
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;
	public SnailGridLevel[] levels;
	public GameObject replayButton;
	
	public int currentLevelIndex;
	[ReadOnly]public SnailGridLevel currentLevel;

	[HideInInspector]public SoundManager sManager;
    private SoundClip bgClip;
	[HideInInspector]public SoundClip goodFXClip;
	[HideInInspector]public SoundClip badFXClip;
	[HideInInspector]public SoundClip clickFXClip;
	public float levelDelay = 1f;
	[ReadOnly]public bool canClick = true;
	
	private void Start() 
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();       
		bgClip = sManager.addSound(bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");
		sManager.Play(bgClip).loop = true;
		
		replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayLevel;
		addNextLevel();
	}

	/// <summary>
	/// Destroys the running instance before creating a fresh copy, so a replay starts again from
	/// the prefab's state.
	/// </summary>
	private void addNextLevel()
	{
		if (currentLevelIndex < levels.Length)
		{
			if (currentLevel != null)
				Destroy(currentLevel.gameObject);

			currentLevel = Instantiate<SnailGridLevel>(levels[currentLevelIndex]);
			currentLevel.gameObject.SetActive(true);
			currentLevel.SnailGridLevelDone += levelDone;
			canClick = true;
		}
		else
		{
			Debug.Log("End game good!");
			die(1);
		}
	}
	
	private void ReplayLevel(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.DOWN)
		{
			if (canClick)
			{
				canClick = false;
				addNextLevel();
			}
		}
	}
	
	private void levelDone()
	{
		// canClick stays false until addNextLevel runs, so the replay button is ignored during the
		// delay.
		canClick = false;
		currentLevelIndex++;
		Invoke("addNextLevel",levelDelay);
	}
}
