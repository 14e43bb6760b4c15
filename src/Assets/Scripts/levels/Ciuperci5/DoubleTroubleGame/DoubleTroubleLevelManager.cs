/*
 * Runs the DoubleTrouble levels in order. It sets up sounds shared with each level and
 * instantiates levels[currentLevelIndex]. On DoubleTroubleLevelDone it moves to the next level
 * after levelDelay, calling die after the last one. The replay button rebuilds the current level
 * and rolls points back to their value when that level started.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Sound;

public class DoubleTroubleLevelManager : DetectiveGameBaseClass {
    public StarAndPoints starAndPoints;
    public EduUtils.GameUtil.LifeHUD lifeHUD;

    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public DoubleTrouble[] levels;
    public GameObject replayButton;

    public float levelDelay = 1f;

    public int currentLevelIndex = 0;

    [ReadOnly]
    public DoubleTrouble currentLevel;

    [ReadOnly]
    public bool canClick = true;

    private int initialPoints;

    [HideInInspector]
    public SoundManager sManager;
    [HideInInspector]
    public SoundClip goodFXClip;
    [HideInInspector]
    public SoundClip badFXClip;
    [HideInInspector]
    public SoundClip clickFXClip;
    private SoundClip bgClip;

    // Use this for initialization
    void Start () {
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

    private void addNextLevel() {
        // Also reached from ReplayLevel, which rebuilds the same index because only levelDone
        // advances it.
        if (currentLevelIndex >= levels.Length) {
            Debug.Log("End game good!");
            die();
            return;
        }
        if(currentLevel != null)
            Destroy(currentLevel.gameObject);
        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);
        currentLevel.DoubleTroubleLevelDone += levelDone;
        // Snapshot used by ReplayLevel to undo the points won in this attempt.
        initialPoints = points;
        canClick = true;
    }

    private void ReplayLevel(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN && canClick) {
            canClick = false;
            // The gain is turned into whole stars times their fraction of 100: with pointsToGive
            // 30 and 60 points gained, 60 / 30 = 2 and 2 * 0.3 = 0.6.
            starAndPoints.DecreasePoints(initialPoints, (points - initialPoints) / currentLevel.pointsToGive * (currentLevel.pointsToGive / 100f));
            points = initialPoints;
            addNextLevel();
        }
    }

    private void levelDone() {
        // Blocks replay during the delay before the next level.
        canClick = false;
        currentLevelIndex++;
        Invoke("addNextLevel", levelDelay);
    }
}
