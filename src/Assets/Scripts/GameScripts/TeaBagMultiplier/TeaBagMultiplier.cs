/*
 * Runs a multiplication quiz. Each round draws two factors from 1 to 9 and lights a
 * width-by-height block of tea bags, and the player types the product on a ten-key pad of up to
 * three digits. The number and delete buttons shift digits through totalNumbers, and OK compares
 * the shown digits with the product. A correct answer awards points; once its particle effect
 * reports done, the game either clears the display and asks again or ends after toAsk rounds. A
 * wrong answer costs a life, and reaching zero lives ends the game.
 */
using UnityEngine;
using System.Collections;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;

public class TeaBagMultiplier : DetectiveGameBaseClass {

    public StarAndPoints starAndPoints;
    public LifeHUD lifeHUD;

    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    /// <summary>
    /// Number of rounds before the game ends. asked is incremented when a question is put, so with
    /// the default 10 the tenth correct answer ends the game.
    /// </summary>
    public int toAsk = 10;

    public ParticleSystemCleaner goodEffectPrefab;

    /// <summary>
    /// Indexed as teaBags[column].elements[row]. putQ reaches index 8 on both, so it needs at least
    /// nine columns of nine elements.
    /// </summary>
    public MultiDimensionalGameObjectArray[] teaBags;

    public GameObject[] buttons;
    public GameObject delButton;
    public GameObject okButton;

    public ObjectSequence heightNumber;
    public ObjectSequence widthNumber;
    /// <summary>
    /// Answer digits: index 0 is units, 1 is tens and 2 is hundreds. Each slot shows its digit as
    /// its child index and is hidden while unused.
    /// </summary>
    public ObjectSequence[] totalNumbers;

    public bool canClick;

    int heightNr;
    int widthNr;

    public int pointsToGive = 11;

    int asked;
    /// <summary>
    /// Count of digits typed so far, from 0 to 3; it decides which slot Delete clears.
    /// </summary>
    int currentNrIndex;


    /// <summary>
    /// Set by any digit or delete press and cleared after a wrong answer, so the same wrong number
    /// can't be submitted twice in a row.
    /// </summary>
    bool canClickOKButton;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip clickFXClip;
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
        foreach (GameObject button in buttons) {
            button.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += NumberButtonClicked;
        }

        delButton.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += DelButtonClicked;
        okButton.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += OkButtonClicked;

        putQ();
      
    }
    /// <summary>
    /// Factors of the previous question; the starting value of -1 lets the first question pick any
    /// value.
    /// </summary>
    int lastWidthNr = -1;
    int lastHeightNr = -1;
    void OkButtonClicked(ObjectSequence target, MouseEventType type) {

        // Ignored until at least one digit is shown, so an empty answer is never checked.
        if (!canClickOKButton || !totalNumbers[0].gameObject.activeSelf) {
            return;
        }
        if (type == MouseEventType.DOWN) {
            if (canClick) {
                StartCoroutine(FlashButton(target.gameObject));

                // Rebuilds the typed number from the slots; entering 4 then 2 gives 2 + 4*10 = 42.
                int okNumber = totalNumbers[0].CurrentChildIndex + totalNumbers[1].CurrentChildIndex * 10 + totalNumbers[2].CurrentChildIndex * 100;
                if (okNumber == heightNr * widthNr) {
                    // Blocks further input until GoodEffectDone puts the next question.
                    canClick = false;
                    Debug.Log("GOOD MATH");
                    sManager.Play(goodFXClip);
                    // The effect's completion callback, not this handler, moves the game on.
                    Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                    points += pointsToGive;
                    Debug.Log("points: " + points);
                    // Passes the new total and the award as a fraction of 100, so 11 points become
                    // 0.11.
                    starAndPoints.IncreasePoints(points, pointsToGive / 100f);
                } else {
                    Debug.Log("BAD MATH");
                    sManager.Play(badFXClip);

                    // canClick stays true, so the player can edit the answer and try again.
                    canClickOKButton = false;
                    if (lifeHUD.decreaseLifes() == 0) {
                        Debug.Log("END GAME BAD");
                        die();
                        return;
                    }
                }

            }

        }
    }

    /// <summary>
    /// Because putQ counts a question when it asks it, asked equals toAsk once the last question
    /// has been answered.
    /// </summary>
    void GoodEffectDone(ParticleSystemEvent target) {
        if (asked >= toAsk) {
            Debug.Log("END GAME GOOD");
            die();
            return;
        } else {
            // Values are zeroed before the slots are hidden so that stale digits don't reappear
            // when digits are shifted in again.
            totalNumbers[0].setCurrentChildIndex(0);
            totalNumbers[1].setCurrentChildIndex(0);
            totalNumbers[2].setCurrentChildIndex(0);
            totalNumbers[0].gameObject.SetActive(false);
            totalNumbers[1].gameObject.SetActive(false);
            totalNumbers[2].gameObject.SetActive(false);
            currentNrIndex = 0;
            canClickOKButton = false;
            putQ();
        }
    }

    void DelButtonClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.DOWN) {
            if (canClick) {

                if (currentNrIndex <= 0)
                    return;

                canClickOKButton = true;
                sManager.Play(clickFXClip);
                StartCoroutine(FlashButton(target.gameObject));

                // Shifts the digits down one place and zeroes the slot that held the highest
                // digit; deleting from 42 leaves [0]=4 and [1]=0.
                currentNrIndex--;

                totalNumbers[0].setCurrentChildIndex(totalNumbers[1].CurrentChildIndex);
                totalNumbers[1].setCurrentChildIndex(totalNumbers[2].CurrentChildIndex);
                totalNumbers[currentNrIndex].setCurrentChildIndex(0);

                // Hides zero slots from the top down, each only once the slot above it is hidden;
                // deleting from 105 leaves 10 with its units zero still shown.
                if (totalNumbers[2].CurrentChildIndex == 0 && totalNumbers[2].gameObject.activeSelf) {
                    totalNumbers[2].gameObject.SetActive(false);
                }
                if (totalNumbers[1].CurrentChildIndex == 0 && !totalNumbers[2].gameObject.activeSelf && totalNumbers[1].gameObject.activeSelf) {
                    totalNumbers[1].gameObject.SetActive(false);
                }
                if (totalNumbers[0].CurrentChildIndex == 0 && !totalNumbers[1].gameObject.activeSelf && totalNumbers[0].gameObject.activeSelf) {
                    totalNumbers[0].gameObject.SetActive(false);
                }





            }

        }
    }



    void NumberButtonClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN) {
            if (canClick) {

                // At most three digits; a fourth press is ignored.
                if (currentNrIndex > 2) {
                    return;
                }

                canClickOKButton = true;
                sManager.Play(clickFXClip);
                StartCoroutine(FlashButton(target));

                // The first nine buttons give 1 to 9 and the tenth gives 0.
                int targetIndex = System.Array.IndexOf(buttons, target) + 1;
                if (targetIndex == 10) targetIndex = 0;



                // Moves the existing digits up one place before the new digit becomes the units;
                // [1] is copied into [2] before [0] overwrites [1].
                if (totalNumbers[1].gameObject.activeSelf) {
                    totalNumbers[2].setCurrentChildIndex(totalNumbers[1].CurrentChildIndex);

                    if (!totalNumbers[2].gameObject.activeSelf) {
                        totalNumbers[2].gameObject.SetActive(true);
                    }
                }
                if (totalNumbers[0].gameObject.activeSelf) {
                    totalNumbers[1].setCurrentChildIndex(totalNumbers[0].CurrentChildIndex);

                    if (!totalNumbers[1].gameObject.activeSelf) {
                        totalNumbers[1].gameObject.SetActive(true);
                    }
                }

                if (targetIndex > 0) {
                    totalNumbers[0].setCurrentChildIndex(targetIndex);

                    if (!totalNumbers[0].gameObject.activeSelf) {
                        totalNumbers[0].gameObject.SetActive(true);
                    }
                    currentNrIndex++;

                } else if (targetIndex == 0 && totalNumbers[1].gameObject.activeSelf) {
                    totalNumbers[0].setCurrentChildIndex(targetIndex);
                    if (!totalNumbers[0].gameObject.activeSelf) {
                        totalNumbers[0].gameObject.SetActive(true);
                    }
                    currentNrIndex++;
                }



            }

        }
    }





    /// <summary>
    /// Shows frame 1 of the button's sequence for 0.1 s, then frame 0.
    /// </summary>
    IEnumerator FlashButton(GameObject button) {

        ObjectSequence buttonSequence = button.GetComponent<ObjectSequence>();
        buttonSequence.setCurrentChildIndex(1);
        yield return new WaitForSeconds(0.1f);
        buttonSequence.setCurrentChildIndex(0);



    }

    void putQ() {
        asked++;

        // Random.Range with int arguments excludes 10, giving 1 to 9. A drawn 1 is redrawn once,
        // which makes 1 rarer, and the loop rejects a repeat of the previous factor.
        do {
            heightNr = Random.Range(1, 10);
            if (heightNr == 1) {
                heightNr = Random.Range(1, 10);
            }
        } while (heightNr == lastHeightNr);

        lastHeightNr = heightNr;
        heightNumber.setCurrentChildIndex(heightNr);


        do {
            widthNr = Random.Range(1, 10);
            if (widthNr == 1) {
                widthNr = Random.Range(1, 10);
            }
        } while (widthNr == lastWidthNr);
        lastWidthNr = widthNr;
        widthNumber.setCurrentChildIndex(widthNr);

       

        // Hides every tea bag, then shows widthNr columns of heightNr bags, so the visible count
        // equals the product.
        for (int i = 0; i < teaBags.Length; i++) {
            for (int j = 0; j < teaBags[i].elements.Length; j++) {
                teaBags[i].elements[j].SetActive(false);
            }
        }

        for (int i = 0; i < widthNr; i++) {
            for (int j = 0; j < heightNr; j++) {
                teaBags[i].elements[j].SetActive(true);
            }
        }

        canClick = true;
    }






}
