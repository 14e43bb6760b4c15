/*
 * Runs a repeating two-phase round for one randomly chosen animal. First the player puts shuffled
 * word-part sprites in order by clicking two parts to swap them. When the parts' names, joined in
 * order, match the target text's name, statue browsing unlocks. The left/right buttons then cycle
 * through the statues, and the player clicks statue animals whose names match the animal's hidden
 * parts. Showing every part plays an effect whose completion either starts the next round through
 * putQ or ends the game. The handlers share currentAnimal, clickedText and alreadyClicked, and two
 * flags: canClick gates the word phase and canClickButtons gates the statue phase.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimalBuilder : DetectiveGameBaseClass {

    public StarAndPoints starAndPoints;
    public LifeHUD lifeHUD;
    public AudioClip bg, goodFX, badFX, clickFX;
    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject[] statues;
    public GameObject[] statueAnimals, animals;
    public MultiDimensionalGameObjectArray[] animalParts, animalTextParts;
    public GameObject[] animalTexts;
    public GameObject[] buttons;
    public Transform animalEffectPos;

    /// <summary>
    /// The two flags are never true at the same time during a round: a correct word leaves canClick
    /// false and sets canClickButtons true.
    /// </summary>
    public bool canClick, canClickButtons;
    /// <summary>
    /// asked is incremented at the start of putQ, so with toAsk 6 the sixth round sets asked to 6
    /// and finishing that animal ends the game.
    /// </summary>
    public int toAsk = 6;
    public int pointsToGiveForWords = 10;
    public int pointsToGiveForAnimals = 15;

    /// <summary>
    /// The index it yields is used in animals, animalParts, animalTextParts and animalTexts, so
    /// those arrays must line up entry for entry.
    /// </summary>
    private EduUtils.GameUtil.Randomizer rndAnimal;
    private int currentAnimal, currentStatue;
    private GameObject clickedText;
    /// <summary>
    /// Supplies the duration of the swap tweens from the two sprites' positions.
    /// </summary>
    private TimeCalculator timeCalc = new TimeCalculator(1f, 0.1f);
    private int asked;
    /// <summary>
    /// Statue animals already clicked wrongly this round. putQ replaces the list, so a wrong animal
    /// costs at most one life per round.
    /// </summary>
    private List<GameObject> alreadyClicked;
    private SoundManager sManager;
    private SoundClip goodFXClip, badFXClip, clickFXClip, bgClip;

    // Use this for initialization
    new void Start() {

        SoundManager.reset();
        sManager = SoundManager.getInstance();

        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, AudioMixerGroups.SFX + "");
        badFXClip = sManager.addSound(badFX, AudioMixerGroups.SFX + "");
        clickFXClip = sManager.addSound(clickFX, AudioMixerGroups.SFX + "");
        // Play returns the playing source, and the background music is set to loop on it.
        sManager.Play(bgClip).loop = true;

        foreach (GameObject button in buttons) {
            button.GetOrAddComponent<MouseEventSystem>().MouseEvent += ButtonClicked;
        }

        foreach (GameObject animal in statueAnimals) {
            animal.GetOrAddComponent<MouseEventSystem>().MouseEvent += StatueAnimalClicked;
        }

        for (int i = 0; i < animalTextParts.Length; i++) {
            for (int j = 0; j < animalTextParts[i].elements.Length; j++) {
                animalTextParts[i].elements[j].GetOrAddComponent<MouseEventSystem>().MouseEvent += AnimalTextPartClicked;
            }
        }

        rndAnimal = new EduUtils.GameUtil.Randomizer(animals);
        // The first round starts only after every click handler is attached.
        putQ();
    }

    /// <summary>
    /// A first click selects a part and tints it red, and clicking the same part again clears the
    /// selection. A click on a different part swaps the two and locks input until
    /// CheckForCorrectWord runs.
    /// </summary>
    private void AnimalTextPartClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN && canClick) {
            if (clickedText == null) {
                sManager.Play(clickFXClip);
                clickedText = target;
                clickedText.GetComponent<SpriteRenderer>().color = new Color(1f, 0.36862746f, 0.36862746f);
            }
            else if (clickedText == target) {
                clickedText.GetComponent<SpriteRenderer>().color = Color.white;
                clickedText = null;
            }
            else {
                canClick = false;
                sManager.Play(clickFXClip);
                // The array entries are swapped together with the sprites, so the array order
                // keeps matching the left-to-right order that CheckForCorrectWord reads.
                int targetIndex = Array.IndexOf(animalTextParts[currentAnimal].elements, target);
                int clickedTextIndex = Array.IndexOf(animalTextParts[currentAnimal].elements, clickedText);
                var auxV = animalTextParts[currentAnimal].elements[targetIndex];
                animalTextParts[currentAnimal].elements[targetIndex] = animalTextParts[currentAnimal].elements[clickedTextIndex];
                animalTextParts[currentAnimal].elements[clickedTextIndex] = auxV;

                // The target's x is saved first because its tween starts moving it before the
                // second tween is set up.
                float targetInitX = target.transform.position.x;
                float time = timeCalc.calcTime(target.transform.position, clickedText.transform.position);
                target.transform.DOMoveX(clickedText.transform.position.x, time)
                                .SetEase(Ease.Linear);
                // Both tweens share one duration, so the word check is attached to only one of
                // them and runs once after both have arrived.
                clickedText.transform.DOMoveX(targetInitX, time)
                                .SetEase(Ease.Linear)
                                .OnComplete(CheckForCorrectWord);
            }
        }
    }

    /// <summary>
    /// Joins the part names in array order and compares the result with the full text's name; for
    /// example, parts named "CA" then "T" match a text named "CAT".
    /// </summary>
    private void CheckForCorrectWord() {
        clickedText.GetComponent<SpriteRenderer>().color = Color.white;
        clickedText = null;

        string builtDef = string.Empty;
        foreach (var t in animalTextParts[currentAnimal].elements) {
            builtDef += t.name;
        }

        if (builtDef == animalTexts[currentAnimal].name) {
            sManager.Play(goodFXClip);
            Debug.Log("WORD COMPLETE, ACTIVATE STATUES");
            // canClick stays false here, so the finished word can no longer be rearranged.
            canClickButtons = true;

            foreach (GameObject go in animalTextParts[currentAnimal].elements) {
                go.SetActive(false);
            }
            animalTexts[currentAnimal].SetActive(true);

            foreach (GameObject go in buttons) {
                go.SetActive(true);
            }

            // Statue browsing starts at a random statue index.
            currentStatue = Random.Range(0, statues.Length);
            statues[currentStatue].SetActive(true);

            points += pointsToGiveForWords;
            Debug.Log("points: " + points);
            // Receives the running total and the award divided by 100, for example 10 / 100f =
            // 0.1.
            starAndPoints.IncreasePoints(points, pointsToGiveForWords / 100f);
        }
        else {
            // The order is still wrong, so swapping is unlocked again.
            canClick = true;
        }

    }

    /// <summary>
    /// Finds the first inactive part of the current animal whose name equals the clicked statue
    /// animal's name. If no such part is inactive, including when the matching part is already
    /// shown, the click counts as wrong. Parts with the same name each need their own click.
    /// </summary>
    private void StatueAnimalClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN && canClickButtons) {
            if (alreadyClicked.Contains(target)) {
                return;
            }

            int animalPartIndex = -1;
            for (int i = 0; i < animalParts[currentAnimal].elements.Length; i++) {
                if (!animalParts[currentAnimal].elements[i].activeSelf && animalParts[currentAnimal].elements[i].name == target.name) {
                    animalPartIndex = i;
                    break;
                }
            }

            if (animalPartIndex >= 0) {
                // Input stays locked while the click is handled. It is unlocked again only if
                // parts remain, so a finished animal waits for the effect callback.
                canClickButtons = false;
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                animalParts[currentAnimal].elements[animalPartIndex].SetActive(true);
                bool animalComplete = true;
                for (int i = 0; i < animalParts[currentAnimal].elements.Length; i++) {
                    if (!animalParts[currentAnimal].elements[i].activeSelf) {
                        animalComplete = false;
                        break;
                    }
                }
                if (animalComplete) {
                    Debug.Log("ANIMAL BUILT!");
                    // Finishing the particle effect is what advances the game, through
                    // GoodEffectDone.
                    Instantiate(goodEffectPrefab, animalEffectPos.position, Quaternion.identity)
                        .ParticleSystemDone += GoodEffectDone;
                    points += pointsToGiveForAnimals;
                    Debug.Log("points: " + points);
                    starAndPoints.IncreasePoints(points, pointsToGiveForAnimals / 100f);
                }
                else {
                    canClickButtons = true;
                }
            }
            else {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                // The click is recorded so that repeat clicks on this animal return early and cost
                // no further lives.
                alreadyClicked.Add(target);
                // decreaseLifes returns the lives left, and reaching 0 ends the game.
                if (lifeHUD.decreaseLifes() == 0) {
                    Debug.Log("END GAME BAD");
                    die();
                }
            }
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target) {

        // asked counts rounds already started, so this ends the game after the last requested
        // animal.
        if (asked >= toAsk) {
            Debug.Log("END GAME GOOD");
            die();
        }
        else {
            foreach (GameObject go in buttons) {
                go.SetActive(false);
            }

            foreach (GameObject go in statues) {
                if (go.activeSelf) {
                    go.SetActive(false);
                }
            }

            // The finished animal is hidden before putQ picks the next one. After a randomizer
            // reset, putQ can pick the same index again.
            animals[currentAnimal].SetActive(false);
            putQ();
        }
    }

    /// <summary>
    /// Button 0 steps left and any other button steps right, with wrapping at both ends; with 4
    /// statues, left from 0 goes to 3 and right from 3 goes to 0.
    /// </summary>
    private void ButtonClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN && canClickButtons) {
            int buttonIndex = Array.IndexOf(buttons, target);
            StartCoroutine(ButtonFlash(buttonIndex));

            statues[currentStatue].SetActive(false);

            //LEFT
            if (buttonIndex == 0) {
                currentStatue--;
                if (currentStatue < 0) {
                    currentStatue = statues.Length - 1;
                }
            }
            //RIGHT
            else {
                currentStatue++;
                if (currentStatue >= statues.Length) {
                    currentStatue = 0;
                }
            }
            statues[currentStatue].SetActive(true);
        }
    }

    /// <summary>
    /// Shows the button's pressed child for 0.1 seconds, then returns it to child 0.
    /// </summary>
    private IEnumerator ButtonFlash(int buttonIndex) {
        sManager.Play(clickFXClip);
        var buttonSequence = buttons[buttonIndex].GetComponent<ObjectSequence>();
        buttonSequence.setCurrentChildIndex(1);
        yield return new WaitForSeconds(0.1f);
        buttonSequence.setCurrentChildIndex(0);
    }


    private void putQ() {
        asked++;
        alreadyClicked = new List<GameObject>();
        // Once every animal has been used, the randomizer is refilled so animals can repeat.
        if (!rndAnimal.randomRule.hasNumbersLeft()) {
            rndAnimal.randomRule.Reset();
        }
        currentAnimal = rndAnimal.getRandom();
        Debug.Log("asking for: " + animals[currentAnimal].name);
        animals[currentAnimal].SetActive(true);
        ShuffleTexts(currentAnimal);
        canClick = true;
    }

    /// <summary>
    /// Fisher–Yates shuffle that moves each sprite's position along with its array entry, so the
    /// layout always follows the array order. It repeats until the first slot holds a different
    /// part than before, so the starting order visibly changes. The parameter hides the field of
    /// the same name.
    /// </summary>
    private void ShuffleTexts(int currentAnimal) {

        var oldFirstObj = animalTextParts[currentAnimal].elements[0];

        System.Random rng = new System.Random();
        do {
            for (int i = animalTextParts[currentAnimal].elements.Length - 1; i > 0; i--) {
                // k ranges from 0 to i inclusive. When k equals i, the step leaves that element
                // where it is.
                int k = rng.Next(i + 1);
                //2 auxiliar values for initial and random positions
                var rndGO = animalTextParts[currentAnimal].elements[i];
                var initialPosition = animalTextParts[currentAnimal].elements[i].transform.position;

                //swap positions
                animalTextParts[currentAnimal].elements[i].transform.position = animalTextParts[currentAnimal].elements[k].transform.position;
                animalTextParts[currentAnimal].elements[i] = animalTextParts[currentAnimal].elements[k];

                animalTextParts[currentAnimal].elements[k].transform.position = initialPosition;
                animalTextParts[currentAnimal].elements[k] = rndGO;
            }
        } while (animalTextParts[currentAnimal].elements[0] == oldFirstObj);
    }
}
