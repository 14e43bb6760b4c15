/*
 * Drives one maze level: arrow keys, WASD or on-screen buttons step suris[0] one cell across grid.
 * Trigger callbacks on the stars, walls, obstacles and ends[0] react when a collider whose name
 * contains "suri" touches them. Stars add points. Walls and obstacles cost a life through
 * mainScript and, while lives remain, respawn suris[0] at its starting cell after a puff effect.
 * Reaching ends[0] plays effects and then raises DoubleTroubleLevelDone. Score, lives, sounds and
 * die are all reached through mainScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;

using DG.Tweening;

public class DoubleTrouble : MonoBehaviour {
    public event UnityAction DoubleTroubleLevelDone;

    public DoubleTroubleLevelManager mainScript;

    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner badEffectPrefab;

    public GridRep grid;
    public GameObject[] suris;
    public Animator[] suriAnimators;
    public SuriCoordonates suriCoord;

    public GameObject[] obstacles;
    public GameObject[] walls;
    public GameObject[] stars;

    public GameObject[] ends;

    public GameObject[] buttons;

    public float suriMoveSpeed = 0.3f;

    public float leftX = -8.789f;
    public float rightX = -3.503f;
    public float topY = 3.777f;
    public float bottomY = -4.7f;

    public bool canClick = false;
    private KeyboardEventSystem keyboard;

    /// <summary>
    /// Set while a step tween runs; each move method returns early on it, so steps never overlap.
    /// </summary>
    public bool suriIsMoving = false;
    /// <summary>
    /// Starting cell, saved in Start and used by BadEffectDone to respawn.
    /// </summary>
    private int originalStartPosX = 0;
    private int originalStartPosY = 0;

    private bool isEnd = false;

    public int maxPoints = 120;
    [HideInInspector]
    public int pointsToGive;

    Randomizer rndObstacle;

    // Use this for initialization
    void Start () {
        keyboard = gameObject.AddComponent<KeyboardEventSystem>();
        keyboard.addKey(KeyCode.UpArrow);
        keyboard.addKey(KeyCode.DownArrow);
        keyboard.addKey(KeyCode.RightArrow);
        keyboard.addKey(KeyCode.LeftArrow);
        // WASD keys are mapped onto the arrows, so Keyboard_KeyBoardEvent only tests the four
        // arrow codes.
        keyboard.addMap(KeyCode.W, KeyCode.UpArrow);
        keyboard.addMap(KeyCode.S, KeyCode.DownArrow);
        keyboard.addMap(KeyCode.D, KeyCode.RightArrow);
        keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);
        keyboard.KeyBoardEvent += Keyboard_KeyBoardEvent;

        foreach (GameObject star in stars) {
            star.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += StarEntered;
        }

        foreach (GameObject wall in walls) {
            wall.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += WallEntered;
        }

        // Draws from 1 to the number of obstacle variants; the -1 below turns that into a 0-based
        // child index, e.g. 3 variants give indexes 0 to 2.
        rndObstacle = new Randomizer(1,obstacles[0].GetComponent<ObjectSequence>().children.Length,false);

        foreach (GameObject obstacle in obstacles) {
            obstacle.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += ObstacleEntered;

            ObjectSequence obstacleSequence = obstacle.GetComponent<ObjectSequence>();
                // With more obstacles than variants the pool is reset, so variants repeat once
                // each has been used.
                if (rndObstacle.randomRule.hasNumbersLeft() == false)
                {
                    rndObstacle.randomRule.Reset();
                }
                obstacleSequence.setCurrentChildIndex(rndObstacle.getRandom(false) - 1);
        }

        ends[0].GetOrAddComponent<ColliderEventSystem>().TriggerEntered += EndEntered;

        foreach (GameObject btn in buttons) {
            btn.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ButtonClicked;
        }

        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        originalStartPosX = suriCoord.xCoord;
        originalStartPosY = suriCoord.yCoord;
        // Moves reparent suris[0] to a grid cell and tween its local position to zero, so it must
        // start as a child of its cell.
        suris[0].transform.parent = grid[suriCoord.xCoord][suriCoord.yCoord].transform;

        // Integer split of maxPoints over the stars: 120 over 4 stars gives 30 each, but over 7
        // stars gives 17, so the total can fall short of maxPoints.
        pointsToGive = maxPoints / stars.Length;
        putQ();
	}

    void Keyboard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode) {
        if (!canClick)
            return;
        if (keyboardEventType == KeyboardEventType.PRESSED) {
            if (keyCode == KeyCode.LeftArrow) {
                moveLeft();
            }
            if (keyCode == KeyCode.RightArrow) {
                moveRight();
            }
            if (keyCode == KeyCode.DownArrow) {
                moveDown();
            }
            if (keyCode == KeyCode.UpArrow) {
                moveUp();
            }
        }
    }

    /// <summary>
    /// xCoord is the grid row and yCoord the column: left and right change yCoord within 0 to
    /// grid.cols - 1, while up and down change xCoord within 0 to grid.rows - 1. The coordinates
    /// change at once, before the tween moves the sprite.
    /// </summary>
    public void moveLeft() {
        if (suriIsMoving)
            return;
        if (suriCoord.yCoord > 0) {
            suriIsMoving = true;
            suriCoord.yCoord--;

            // suris[1] is detached before the turn so it does not swing with suris[0], then
            // reattached with an identity local rotation so it faces the same way.
            suris[1].transform.parent = null;
            suris[0].transform.LookAt2D(grid[suriCoord.xCoord][suriCoord.yCoord].transform);
            suris[1].transform.parent = suris[0].transform;
            suris[1].transform.localRotation = Quaternion.identity;

            // Reparenting keeps the world position, so the tween to local zero slides from the old
            // cell to the centre of the new one over suriMoveSpeed seconds.
            suris[0].transform.parent = grid[suriCoord.xCoord][suriCoord.yCoord].transform;

            suriAnimators[0].enabled = true;
            suriAnimators[1].enabled = true;

            suris[0].transform.DOLocalMove(Vector3.zero, suriMoveSpeed,false).SetEase(Ease.Linear).OnComplete(()=> { CheckMove(); } );
        }
    }

    public void moveRight() {
        if (suriIsMoving)
            return;
        if (suriCoord.yCoord < grid.cols - 1) {
            suriIsMoving = true;
            suriCoord.yCoord++;

            suris[1].transform.parent = null;
            suris[0].transform.LookAt2D(grid[suriCoord.xCoord][suriCoord.yCoord].transform);
            suris[1].transform.parent = suris[0].transform;
            suris[1].transform.localRotation = Quaternion.identity;
            suris[0].transform.parent = grid[suriCoord.xCoord][suriCoord.yCoord].transform;

            suriAnimators[0].enabled = true;
            suriAnimators[1].enabled = true;

            suris[0].transform.DOLocalMove(Vector3.zero, suriMoveSpeed,false).SetEase(Ease.Linear).OnComplete(() => { CheckMove(); });
        }
    }
    public void moveUp() {        
        if (suriIsMoving)
            return;
        if (suriCoord.xCoord > 0) {
            suriIsMoving = true;
            suriCoord.xCoord--;

            suris[1].transform.parent = null;
            suris[0].transform.LookAt2D(grid[suriCoord.xCoord][suriCoord.yCoord].transform);
            suris[1].transform.parent = suris[0].transform;
            suris[1].transform.localRotation = Quaternion.identity;
            suris[0].transform.parent = grid[suriCoord.xCoord][suriCoord.yCoord].transform;

            suriAnimators[0].enabled = true;
            suriAnimators[1].enabled = true;

            suris[0].transform.DOLocalMove(Vector3.zero, suriMoveSpeed,false).SetEase(Ease.Linear).OnComplete(() => { CheckMove(); });
        }
    }
    public void moveDown() {
        if (suriIsMoving)
            return;
        if (suriCoord.xCoord < grid.rows - 1) {
            suriIsMoving = true;
            suriCoord.xCoord++;

            suris[1].transform.parent = null;
            suris[0].transform.LookAt2D(grid[suriCoord.xCoord][suriCoord.yCoord].transform);
            suris[1].transform.parent = suris[0].transform;
            suris[1].transform.localRotation = Quaternion.identity;
            suris[0].transform.parent = grid[suriCoord.xCoord][suriCoord.yCoord].transform;

            suriAnimators[0].enabled = true;
            suriAnimators[1].enabled = true;

            suris[0].transform.DOLocalMove(Vector3.zero, suriMoveSpeed,false).SetEase(Ease.Linear).OnComplete(() => { CheckMove(); });
        }
    }

    /// <summary>
    /// Tween end: allows the next move and stops the walking animators.
    /// </summary>
    private void CheckMove() {
        suriIsMoving = false;
        suriAnimators[0].enabled = false;
        suriAnimators[1].enabled = false;
    }

    /// <summary>
    /// When canClick is off only UP gets through, so a held button still returns to its released
    /// look.
    /// </summary>
    private void ButtonClicked(ObjectSequence target, MouseEventType type) {
        if (!canClick && type != MouseEventType.UP)
            return;
        if(type == MouseEventType.DOWN || type == MouseEventType.PRESSED) {
            target.setCurrentChildIndex(1);
            // The move is picked by the button object's name prefix: up, down, left or right.
            if (target.name.StartsWith("up"))
                moveUp();
            else if (target.name.StartsWith("down"))
                moveDown();
            else if (target.name.StartsWith("left"))
                moveLeft();
            else if (target.name.StartsWith("right"))
                moveRight();
        }
        if(type == MouseEventType.UP) {
            mainScript.sManager.Play(mainScript.clickFXClip);
            target.setCurrentChildIndex(0);
        }
    }

    IEnumerator ButtonEffect(ObjectSequence buttonSequence) {
        buttonSequence.setCurrentChildIndex(1);
        yield return new WaitForSeconds(0.1f);
        buttonSequence.setCurrentChildIndex(0);
    }

    /// <summary>
    /// isEnd and the unsubscribe make the end fire once even if the trigger is entered again.
    /// </summary>
    private void EndEntered(ColliderEventSystem eventTarget, Collider2D other) {
        if (isEnd) {
            return;
        }
        if (other.name.Contains("suri")) {
            isEnd = true;
            eventTarget.gameObject.GetComponent<ColliderEventSystem>().TriggerEntered -= EndEntered;
            canClick = false;
            Debug.Log("END REACHED");
            Instantiate(goodEffectPrefab, ends[1].transform.position,Quaternion.identity);
            mainScript.sManager.Play(mainScript.goodFXClip);
            // Only this effect's ParticleSystemDone is handled, so the level ends when this effect
            // finishes.
            Instantiate(goodEffectPrefab, eventTarget.transform.position,Quaternion.identity).ParticleSystemDone += GoodEffectDone;
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target) {
        Debug.Log("CHANGE LEVEL");
        LevelDone();
    }

    private void ObstacleEntered(ColliderEventSystem eventTarget, Collider2D other) {
        if (other.name.Contains("suri")) {
            canClick = false;
            suris[0].SetActive(false);
            mainScript.sManager.Play(mainScript.badFXClip);
            // When decreaseLifes returns 0 the game ends; otherwise the end of the puff effect
            // respawns the player.
            if (mainScript.lifeHUD.decreaseLifes() == 0) {
                Debug.Log("END GAME BAD");
                mainScript.die();
            } else {
                //not moving to next scene
                // play puff effect
                Instantiate(badEffectPrefab, eventTarget.transform.position, Quaternion.identity).ParticleSystemDone += BadEffectDone;
                // The obstacle is removed after a hit, unlike a wall, which stays and can cost a
                // life again.
                Destroy(eventTarget.gameObject);
            }
        }
    }

    /// <summary>
    /// Puts suris[0] back on the starting cell at once, without a tween, and allows input again.
    /// </summary>
    private void BadEffectDone(ParticleSystemEvent target) {
        suriCoord.xCoord = originalStartPosX;
        suriCoord.yCoord = originalStartPosY;
        suris[0].transform.parent = grid[originalStartPosX][originalStartPosY].transform;
        suris[0].transform.localPosition = Vector3.zero;
        suris[0].SetActive(true);
        canClick = true;
    }

    private void WallEntered(ColliderEventSystem eventTarget, Collider2D other) {
        if (other.name.Contains("suri")) {
            canClick = false;
            suris[0].SetActive(false);
            mainScript.sManager.Play(mainScript.badFXClip);
            if (mainScript.lifeHUD.decreaseLifes() == 0) {
                Debug.Log("END GAME BAD");
                mainScript.die();
            } else {
                // not moving to next scene
                // play puff effect
                Instantiate(badEffectPrefab, eventTarget.transform.position, Quaternion.identity).ParticleSystemDone += BadEffectDone;
            }
        }
    }

    private void StarEntered(ColliderEventSystem eventTarget, Collider2D other) {
        if (other.name.Contains("suri")) {
            Instantiate(goodEffectPrefab, eventTarget.transform.position, Quaternion.identity);
            mainScript.points = mainScript.points + pointsToGive;
            Debug.Log("points: " + mainScript.points);
            mainScript.starAndPoints.IncreasePoints(mainScript.points, pointsToGive/100f);
            mainScript.sManager.Play(mainScript.goodFXClip);
            // Destroying the star makes each one pay out once.
            Destroy(eventTarget.gameObject);
        }
    }

    /// <summary>
    /// Only enables input; the board is set up in Start.
    /// </summary>
    private void putQ() {
        canClick = true;
    }

    private void LevelDone() {
        if (DoubleTroubleLevelDone != null)
            DoubleTroubleLevelDone();
    }

}
