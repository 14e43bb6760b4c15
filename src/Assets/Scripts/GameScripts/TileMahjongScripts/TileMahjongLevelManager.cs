/*
 * Plays TileMahjong levels in order. It instantiates each level prefab, listens for that level's
 * done event, and moves to the next level after levelDelay seconds, ending the game after the last
 * one. It owns the sounds, lives and points that levels use through mainScript. A replay button
 * restarts the current level and takes back the points that level earned.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;

public class TileMahjongLevelManager : DetectiveGameBaseClass {

    public StarAndPoints starAndPoints;
    public LifeHUD lifeHUD;

    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public TileMahjong[] levels;

    public GameObject replayButton;

    public int currentLevelIndex;
    [ReadOnly]
    public TileMahjong currentLevel;

    public float levelDelay = 1;

    [ReadOnly]
    public bool canClick = true;

    int initialPoints;

    [HideInInspector]
    public SoundManager sManager;
    [HideInInspector]
    public SoundClip goodFXClip;
    [HideInInspector]
    public SoundClip badFXClip;
    [HideInInspector]
    public SoundClip clickFXClip;

    SoundClip bgClip;

    void Start() {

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

    void addNextLevel() {
        if (currentLevelIndex >= levels.Length) {

            Debug.Log("End game good!");

            die();
            return;
        }

        // Only one level instance exists at a time; the previous one is destroyed before the next
        // is made.
        if (currentLevel != null) Destroy(currentLevel.gameObject);

        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);
        currentLevel.TileMahjongLevelDone += levelDone;

        // Points at the start of the level, used by replay to undo this level's gains.
        initialPoints = points;


        canClick = true;
    }

    void ReplayLevel(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN) {
            if (canClick) {
                canClick = false;

                // Reverses the level's awards. For example, gaining 15 with pointsToGive 5 gives
                // 15/5 = 3 matches, undone as 3 * 0.05 = 0.15.
                starAndPoints.DecreasePoints(initialPoints, ((points - initialPoints) / currentLevel.pointsToGive) * (currentLevel.pointsToGive / 100f));
                points = initialPoints;
                addNextLevel();
            }
        }
    }


    void levelDone() {
        canClick = false;
        currentLevelIndex++;
        // Invoke calls the method by name, so renaming addNextLevel breaks this call. canClick
        // stays off during the delay, which blocks replay.
        Invoke("addNextLevel", levelDelay);
    }
}
