/*
 * Falling-object catch game. After 1 second an object spawns every 1.5 seconds at a random x
 * between the limits, showing a random child. It tweens down to y -6.5 and is destroyed there if
 * nothing catches it. The monkey moves in 0.5-unit steps from the arrow keys, A/D or on-screen
 * buttons. Objects that hit it are sorted by child index: child 1 grows the yellow bar and plays a
 * happy reaction, and any other child shrinks it and plays a sad one. A nearly full bar stops
 * spawning and tweens and ends the game.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class MonkeyCatchBanana : MainGameScript {

    public AudioClip bg, goodFX, badFX;
    public float leftLimit = -5.76f;
    public float rightLimit = 6.1f;
    public float fallingSpeed = 4f;
    public int numberOfBananaToWin = 15;
    public ParticleSystemCleaner goodEffectPrefab, badEffectPrefab;
    public GameObject fallinObjectPrefab, monkey;
    public Transform yellowBar;
    public Animator monkeyAnimator;
    public GameObject[] buttons;
    public bool canClick;

    private EduUtils.GameUtil.Randomizer rndFallingObject;
    private KeyboardEventSystem keyboard;
    /// <summary>
    /// Blocks a new step until the current move tween finishes, so inputs arriving mid-step are
    /// dropped.
    /// </summary>
    public bool monkeyIsMoving;
    /// <summary>
    /// The bar changes by this much per hit; with 15 bananas each catch adds about 0.0667, so
    /// fifteen catches from 0 bring the bar to about 1.
    /// </summary>
    private float yellowBarIncreaseRate;
    /// <summary>
    /// While a happy or sad reaction plays, input does not change the "moving" animator flag.
    /// </summary>
    private bool isHappyOrSad;
    private SoundManager sManager;
    private SoundClip goodFXClip, badFXClip, bgClip;

    // Use this for initialization
    void Start() {

        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, AudioMixerGroups.SFX + "");
        badFXClip = sManager.addSound(badFX, AudioMixerGroups.SFX + "");
        sManager.Play(bgClip).loop = true;

        keyboard = gameObject.AddComponent<KeyboardEventSystem>();
        keyboard.addKey(KeyCode.RightArrow);
        keyboard.addKey(KeyCode.LeftArrow);

        // A and D are mapped onto the arrow keys, so the handler only checks arrow key codes.
        keyboard.addMap(KeyCode.D, KeyCode.RightArrow);
        keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);

        keyboard.KeyBoardEvent += Keyboard_KeyBoardEvent;

        foreach (GameObject button in buttons) {
            button.GetOrAddComponent<MouseEventSystem>().MouseEvent += ButtonClicked;
        }

        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        // Set here, after the public numberOfBananaToWin has its final value.
        yellowBarIncreaseRate = 1f / numberOfBananaToWin;

        monkey.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += MonkeyHeadHit;

        putQ();
    }

    private void MonkeyHeadHit(ColliderEventSystem eventTarget, Collider2D other) {
        isHappyOrSad = true;
        if (other.gameObject.GetComponent<ObjectSequence>().CurrentChildIndex == 1) {

            Debug.Log("BANANA CAUGHT");
            sManager.Play(goodFXClip);
            Instantiate(goodEffectPrefab, other.transform.position, Quaternion.identity);

            float increasedYbar = yellowBar.localScale.y + yellowBarIncreaseRate;
            yellowBar.localScale = new Vector3(1, increasedYbar <= 1 ? increasedYbar : 1, 1);
            // The 0.98 threshold absorbs float rounding in the sum of the increments. CancelInvoke
            // stops spawning and any pending reaction reset, and KillAll stops every tween,
            // including falling objects and moves.
            if (increasedYbar > 0.98f) {
                Debug.Log("END GAME GOOD");
                canClick = false;
                CancelInvoke();
                DOTween.KillAll();
                monkeyAnimator.enabled = false;
                die(1);
            } else {
                monkeyAnimator.SetBool("isHappy", true);
                // The flag is cleared after the reaction time so movement animation can resume.
                Invoke("IsHappyReset", 1);
            }
        }
        else {
            Debug.Log("ROCK HIT MONKEY");
            sManager.Play(badFXClip);
            Instantiate(badEffectPrefab, other.transform.position, Quaternion.identity);

            float decreasedYbar = yellowBar.localScale.y - yellowBarIncreaseRate;
            yellowBar.localScale = new Vector3(1, decreasedYbar >= 0 ? decreasedYbar : 0, 1);

            monkeyAnimator.SetBool("isSad", true);
            Invoke("IsSadReset", 1.06f);
        }

        // Killing the fall tween first keeps its completion callback from running for the
        // destroyed object.
        other.transform.DOKill();
        Destroy(other.gameObject);
    }

    private void IsHappyReset() {
        monkeyAnimator.SetBool("isHappy", false);
        isHappyOrSad = false;
    }

    private void IsSadReset() {
        monkeyAnimator.SetBool("isSad", false);
        isHappyOrSad = false;
    }

    private void Keyboard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode) {
        if (!canClick) {
            return;
        }
        if (keyboardEventType == KeyboardEventType.PRESSED) {
            if (!isHappyOrSad) {
                monkeyAnimator.SetBool("moving", true);
            }
            if (keyCode == KeyCode.LeftArrow) {
                moveLeft();
            }
            else if (keyCode == KeyCode.RightArrow) {
                moveRight();
            }
        }
        else if (keyboardEventType == KeyboardEventType.RELEASED && !isHappyOrSad) {
            monkeyAnimator.SetBool("moving", false);
        }
    }

    private void ButtonClicked(GameObject target, MouseEventType type) {
        if (!canClick) {
            return;
        }
        if (type == MouseEventType.DOWN || type == MouseEventType.PRESSED) {
            if (!isHappyOrSad) {
                monkeyAnimator.SetBool("moving", true);
            }
            // The direction comes from the button name's "left" or "right" prefix.
            if (target.name.StartsWith("left")) {
                moveLeft();
            }
            else if (target.name.StartsWith("right")) {
                moveRight();
            }
        }
        else if (type == MouseEventType.UP && !isHappyOrSad) {
            monkeyAnimator.SetBool("moving", false);
        }
    }

    private void moveLeft() {

        if (monkeyIsMoving) {
            return;
        }

        // The step happens only if it stays inside the limit; from x -5.5 the target -6.0 is below
        // -5.76, so the monkey stays put.
        if (monkey.transform.position.x - 0.5f >= leftLimit) {
            monkeyIsMoving = true;
            monkey.transform
                   .DOMoveX(monkey.transform.position.x - 0.5f, 0.15f)
                   .SetEase(Ease.Linear)
                   .OnComplete(MoveFinished);
        }
    }

    private void moveRight() {

        if (monkeyIsMoving) {
            return;
        }

        // Same check on the right; from x 5.7 the target 6.2 exceeds 6.1, so no step happens.
        if (monkey.transform.position.x + 0.5f <= rightLimit) {
            monkeyIsMoving = true;
            monkey.transform
                   .DOMoveX(monkey.transform.position.x + 0.5f, 0.15f)
                   .SetEase(Ease.Linear)
                   .OnComplete(MoveFinished);
        }
    }

    private void MoveFinished() {
        monkeyIsMoving = false;
    }

    private void putQ() {
        // The first spawn comes after 1 second, then one every 1.5 seconds until CancelInvoke.
        InvokeRepeating("SpawnFallingObject", 1, 1.5f);
        canClick = true;
    }

    private void SpawnFallingObject() {
        GameObject fallingObject = Instantiate(fallinObjectPrefab, GetFallingObjectCoord(), Quaternion.identity);
        var fallingObjectSeq = fallingObject.GetComponent<ObjectSequence>();
        // The integer Random.Range excludes its maximum, so any child index can be chosen, and
        // only index 1 counts as a banana.
        fallingObjectSeq.setCurrentChildIndex(Random.Range(0, fallingObjectSeq.children.Length));
        // fallingSpeed is the fall duration in seconds, not a speed. Objects reaching the bottom
        // uncaught are destroyed there.
        fallingObject.transform.DOMoveY(-6.5f, fallingSpeed).SetEase(Ease.Linear).OnComplete(() => DestroyFallingObject(fallingObject));
    }

    private Vector3 GetFallingObjectCoord() {
        // Objects spawn at a fixed height of 6.27, within the monkey's horizontal range.
        return new Vector3(Random.Range(leftLimit, rightLimit), 6.27f, 0);
    }

    private void DestroyFallingObject(GameObject fallingObject) {
        Destroy(fallingObject);
    }
}
