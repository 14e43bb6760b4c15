/*
 * Runs a pairing round: Start sets up sounds and point values, hooks click handlers on the
 * children of each animalPieces sequence, and calls putQ to deal animal halves onto the board. A
 * first click copies a piece into assambledPieces[0] and hides it. A second click either completes
 * the pair or puts the first piece back and costs a life; a completed pair opens animalCalc
 * through showBoring after a delay. The calculator's CalculatorDone result then either advances
 * asked toward toAsk or resets the calculator for another try. die ends the game after the last
 * round or when lives run out.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Helpers;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;


public class AnimalPuzzleGame : DetectiveGameBaseClass {
    public StarAndPoints starAndPoints;
    public LifeHUD lifeHUD;

    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    [ReadOnly]
    public int asked = 0;

    private Randomizer animalRandom;

    public EduUtils.Visual.ObjectSequence[] animalPieces;
    public EduUtils.Visual.ObjectSequence[] assambledPieces;

    public ParticleSystem goodEffect;
    public GameObject grayBox;

    public AnimalCalculator animalCalc;
    public int toAsk = 3;
    public int extraCalcPoints = 0;
    public int extraAnimalPoints = 0;

    public int pointsPerCal = 0;
    public int pointsPerAnimal = 0;

    private EduUtils.Visual.ObjectSequence toRestore;

    private bool canClick=false;

    [HideInInspector]
    public SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    [HideInInspector]
    public SoundClip clickFXClip;

    private SoundClip bgClip;

    void Start() {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        sManager.Play(bgClip).loop = true;

        // Splits about 100 points over the rounds: with toAsk 3, 100 / 4.1 = 24.39 rounds to 24
        // per animal, and 1.1 * 24 = 26.4 rounds to 26 per calculator answer.
        pointsPerAnimal = Mathf.RoundToInt(100 / (toAsk + 1.1f));
        pointsPerCal = Mathf.RoundToInt(1.1f * pointsPerAnimal);

        // With toAsk 3 these give 9 and 3.
        extraCalcPoints = 3 * toAsk;
        extraAnimalPoints = toAsk;

        foreach (EduUtils.Visual.ObjectSequence obj in animalPieces) {
            foreach (GameObject part in obj.children) {
                // ParentSequenceMouseEvent reports the parent ObjectSequence, so animalPartClick
                // receives the whole piece slot rather than the child that was hit.
                part.gameObject.AddComponent<ParentSequenceMouseEvent>().MouseEvent += animalPartClick;
            }
        }
        grayBox.AddComponent<MouseEventSystem>().MouseEvent += clearGrayBox;
        animalCalc.CalculatorDone += calcAnswer;

        goodEffect.Stop();
        goodEffect.Clear();

        putQ();

    }

    private void calcAnswer(bool good) {
        if (good) {
            points += pointsPerCal;
            // The second argument is the gain as a fraction of 100, e.g. 26 points gives 0.26.
            starAndPoints.IncreasePoints(points, pointsPerCal / 100f);
            sManager.Play(goodFXClip);
            Debug.Log("good answer!");
            Invoke("resetAfterCalc", 0.5f);
        }
        else {
            sManager.Play(badFXClip);
            Debug.Log("bad answer!");
            // A wrong calculator answer costs a life; the game ends when decreaseLifes returns 0,
            // otherwise the same question stays open.
            if (lifeHUD.decreaseLifes() == 0) {
                Debug.Log("END GAME BAD");
                die();
            } else {
                // not moving to next scene
                Invoke("resetBadCalc", 0.5f);
            }
        }
    }

    private void resetBadCalc() {
        // hide the third number
        foreach (EduUtils.Visual.ObjectSequence num in animalCalc.thirddNumberGroup)
            num.gameObject.SetActive(false);
        // hide the x 
        animalCalc.badIcon.SetActive(false);
        // reset calculator
        animalCalc.canClick = true;
        // Clears the typed answer and puts the caret back on the first digit so the answer can be
        // retyped.
        animalCalc.setNumber(animalCalc.thirddNumberGroup, 0);
        animalCalc.currentCarretIndex = 0;
    }

    /// <summary>
    /// Called 0.5 s after a right calculator answer. putQ is not called again, so the next round
    /// uses the pieces still visible on the board.
    /// </summary>
    private void resetAfterCalc() {
        asked++;
        if (asked < toAsk) {
            clearGrayBox();
            canClick = true;
            animalCalc.gameObject.SetActive(false);
        }
        else {
            // end game
            Debug.Log("end game");
            die();
        }
    }

    /// <summary>
    /// Mouse handler for grayBox: a press while picking is allowed cancels the first pick.
    /// </summary>
    private void clearGrayBox(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN && canClick) {
            clearGrayBox();
        }
    }

    /// <summary>
    /// Brings back the piece hidden by the first pick, if there is one, and hides both assembled
    /// slots.
    /// </summary>
    private void clearGrayBox() {
        if (toRestore != null) {
            toRestore.gameObject.SetActive(true);
            toRestore = null;
        }
        foreach (EduUtils.Visual.ObjectSequence obj in assambledPieces)
            obj.gameObject.SetActive(false);
    }

    /// <summary>
    /// animalRandom is kept while it still has numbers, so animals repeat only after its pool is
    /// used up.
    /// </summary>
    private void putQ() {
        if (animalRandom == null) {
            animalRandom = new Randomizer(0, 14,false);
        }
        else {
            if(animalRandom.randomRule.hasNumbersLeft()==false)
            animalRandom = new Randomizer(0, 14,false);
        }

        Randomizer partRandom = new Randomizer(animalPieces,false);
        // 15 animals in total
        for (int i = 0; i < animalPieces.Length / 2; i++) {
            int animalIndex = animalRandom.getRandom(false);
            animalPieces[partRandom.getRandom(false)].setCurrentChildIndex(animalIndex * 2);
            animalPieces[partRandom.getRandom(false)].setCurrentChildIndex(animalIndex * 2 + 1);
        }

        foreach (EduUtils.Visual.ObjectSequence obj in assambledPieces)
            obj.gameObject.SetActive(false);

        canClick = true;
    }

    /// <summary>
    /// Clicks count only on press and while canClick is set; the clicked slot is hidden at the end
    /// unless the pick was wrong.
    /// </summary>
    private void animalPartClick(EduUtils.Visual.ObjectSequence target, MouseEventType type) {
        if (canClick && type == MouseEventType.DOWN) {
            if(!assambledPieces[0].gameObject.activeSelf) {
                sManager.Play(clickFXClip);
                // animal part placed the firest time
                assambledPieces[0].setCurrentChildIndex(target.CurrentChildIndex);
                assambledPieces[0].gameObject.SetActive(true);
                toRestore = target;
            } else {
                // Two indexes match when one is even and the other odd, they differ by 1, and the
                // smaller is even: 6 and 7 match in either click order, while 7 and 8 fail because
                // the smaller, 7, is odd and starts a different animal's pair.
                bool goodChoice = false;
                //animal part choosed the second time
                //check odd even pair
                if (((target.CurrentChildIndex + assambledPieces[0].CurrentChildIndex) % 2) != 0)
                //check same animal
                    if (Mathf.Abs(target.CurrentChildIndex - assambledPieces[0].CurrentChildIndex) == 1) {
                        //check tale or trunk
                        if (target.CurrentChildIndex < assambledPieces[0].CurrentChildIndex) {
                            if ((target.CurrentChildIndex == 0) || (target.CurrentChildIndex % 2) == 0) {
                                goodChoice = true;
                            }
                        }
                        if (target.CurrentChildIndex > assambledPieces[0].CurrentChildIndex) {
                            if ((assambledPieces[0].CurrentChildIndex == 0) || (assambledPieces[0].CurrentChildIndex % 2) == 0) {
                                goodChoice = true;
                            }
                        }
                    }

                if (goodChoice) {
                    sManager.Play(goodFXClip);
                    assambledPieces[1].setCurrentChildIndex(target.CurrentChildIndex);
                    assambledPieces[1].gameObject.SetActive(true);
                    goodEffect.Play();
                    canClick = false;
                    // Dropping toRestore keeps the first piece hidden, so both halves of a solved
                    // animal leave the board.
                    toRestore = null;
                    points = points + pointsPerAnimal;
                    starAndPoints.IncreasePoints(points, pointsPerAnimal / 100f);

                    Invoke("showBoring", 1.5f);
                }
                else {
                    Debug.Log("Bad click!");
                    sManager.Play(badFXClip);
                    // A wrong pick restores the first piece; the return below skips hiding the
                    // second piece.
                    clearGrayBox();

                    // lost one life
                    if (lifeHUD.decreaseLifes() == 0) {
                        Debug.Log("END GAME BAD");
                        die();
                    }

                    return;
                }
            }
                
            target.gameObject.SetActive(false);
        }
    }

    private void showBoring() {
        animalCalc.gameObject.SetActive(true);
        // Integer halving maps either half back to its animal, e.g. index 7 gives animal 3.
        animalCalc.Init(assambledPieces[0].CurrentChildIndex / 2);
    }
}
