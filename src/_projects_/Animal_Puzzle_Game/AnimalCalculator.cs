/*
 * Shows a three-digit addition or subtraction built so that no column carries or borrows, and
 * takes a typed answer. Digit buttons append to the answer group, backspace drops the last digit,
 * and check compares the answer with currentResult, then raises CalculatorDone with the outcome.
 * Each digit lives in an ObjectSequence as its child index: setNumber writes digits and getNumber
 * reads them back. Init must run before input is accepted, because it draws the operands and sets
 * canClick. The clicks reuse the sound manager and click clip of mainScript.
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using System;
using UnityEngine;
using UnityEngine.Events;

public class AnimalCalculator : MonoBehaviour {
    public AnimalPuzzleGame mainScript;

    public GameObject[] numberButtons;
    public GameObject backSpace, checkButton;
    public GameObject goodIncon, badIcon;

    public ObjectSequence[] firstNumberGroup;
    public ObjectSequence sign;

    public ObjectSequence[] secondNumberGroup;

    public ObjectSequence[] thirddNumberGroup;

    /// <summary>
    /// First parameter sends true if the operation is resolved
    /// </summary>
    public event UnityAction<bool> CalculatorDone;

    /// <summary>
    /// Operands are drawn from this without repeats. Init resets it when fewer than two values
    /// remain.
    /// </summary>
    private EduUtils.GameUtil.Randomizer numberRandom = new EduUtils.GameUtil.Randomizer(100, 900);

    public ObjectSequence animal;

    private int currentResult;
    public bool canClick;

    /// <summary>
    /// Number of answer digits typed so far, from 0 to 3.
    /// </summary>
    public int currentCarretIndex = 0;

    // Use this for initialization
    void Start() {

        foreach (GameObject button in numberButtons) {
            button.GetOrAddComponent<MouseEventSystem>().MouseEvent += numberButtonClick;
        }

        backSpace.GetOrAddComponent<MouseEventSystem>().MouseEvent += doDelete;
        checkButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += doCheck;

    }

    /// <summary>
    /// An empty answer reads as 0 and is ignored. Any other answer locks input after a single
    /// check, and the outcome goes to CalculatorDone.
    /// </summary>
    private void doCheck(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN) {
            if (canClick && getNumber(thirddNumberGroup) != 0) {
                mainScript.sManager.Play(mainScript.clickFXClip);
                canClick = false;
                if (getNumber(thirddNumberGroup) == currentResult) {
                    goodIncon.SetActive(true);
                    if (CalculatorDone != null) {
                        CalculatorDone(true);
                    }
                }
                else {
                    badIcon.SetActive(true);
                    if (CalculatorDone != null) {
                        CalculatorDone(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Integer division by 10 drops the last typed digit; for example, 47 becomes 4, and 4 becomes
    /// 0, which shows as blanks.
    /// </summary>
    private void doDelete(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN) {
            if (canClick && currentCarretIndex > 0) {
                mainScript.sManager.Play(mainScript.clickFXClip);
                int number = getNumber(thirddNumberGroup);
                number = Mathf.FloorToInt(number / 10);
                setNumber(thirddNumberGroup, number);
                currentCarretIndex--;
            }
        }
    }

    /// <summary>
    /// A button's index in numberButtons is its digit. A leading zero is refused and at most three
    /// digits are accepted; typing 4 then 7 gives 4 * 10 + 7 = 47.
    /// </summary>
    private void numberButtonClick(GameObject target, MouseEventType type) {
        if (canClick && type == MouseEventType.DOWN) {
            int number = Array.IndexOf(numberButtons, target);

            bool shouldContinue = true;
            if (currentCarretIndex == 0 && number == 0) {
                shouldContinue = false;
            }

            if (shouldContinue && currentCarretIndex < 3) {
                mainScript.sManager.Play(mainScript.clickFXClip);
                int auxNumber = getNumber(thirddNumberGroup);
                auxNumber *= 10;
                auxNumber += number;
                setNumber(thirddNumberGroup, auxNumber);
                currentCarretIndex++;
            }
        }
    }

    /// <summary>
    /// Picks addition or subtraction with equal chance. It redraws operands until the rules hold,
    /// then displays them and clears the answer.
    /// </summary>
    public void Init(int animalIndex) {
        currentCarretIndex = 0;
        animal.setCurrentChildIndex(animalIndex);
        goodIncon.gameObject.SetActive(false);
        badIcon.gameObject.SetActive(false);

        int result = 0;
        int nr1 = 0, nr2 = 0;

        string runningString;
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f) {
            bool shouldContinue = false;
            // Redraws until the sum is at most 1000 and hasTrecereAddition finds no column sum of
            // 10 or more.
            while (!shouldContinue) {
                shouldContinue = true;

                if (numberRandom.randomRule.getNumbersLeft() < 2) {
                    numberRandom.randomRule.Reset();
                }
                nr1 = numberRandom.getRandom(false);
                nr2 = numberRandom.getRandom(false);

                result = nr1 + nr2;
                if (result > 1000) {
                    shouldContinue = false;
                }
                else {
                    shouldContinue = !hasTrecereAddition(nr1, nr2);
                }
            }
            sign.setCurrentChildIndex(0);
            runningString = nr1 + "+" + nr2 + "=" + result;
        }
        else {

            // Subtraction is built in reverse from result and nr2, with nr1 = result + nr2.
            // Because the addition has no carries, nr1 − nr2 needs no borrowing; result 312 and
            // nr2 145 give nr1 457. The starting values are always overwritten by the loop.
            nr1 = 2000;
            result = -1;

            bool shouldContinue = false;
            while (!shouldContinue) {
                shouldContinue = true;

                if (numberRandom.randomRule.getNumbersLeft() < 2) {
                    numberRandom.randomRule.Reset();
                }
                result = numberRandom.getRandom(false);
                nr2 = numberRandom.getRandom(false);

                nr1 = result + nr2;
                if (result < 1 || nr1 > 999) {
                    shouldContinue = false;
                }
                else {
                    shouldContinue = !hasTrecereAddition(result, nr2);
                }
            }
            sign.setCurrentChildIndex(1);
            runningString = nr1 + "-" + nr2 + "=" + result;
        }

        Debug.Log(runningString);

        setNumber(firstNumberGroup, nr1);
        setNumber(secondNumberGroup, nr2);
        setNumber(thirddNumberGroup, 0);

        currentResult = result;
        canClick = true;

    }

    /// <summary>
    /// Compares digits by position from the left and returns true if any pair sums to 10 or more;
    /// 245 and 361 give 4 + 6 = 10, so true. Both numbers are expected to have the same number of
    /// digits.
    /// </summary>
    private bool hasTrecereAddition(int nr1, int nr2) {
        char[] nr1Chars = nr1.ToString().ToCharArray();
        char[] nr2Chars = nr2.ToString().ToCharArray();

        for (int i = 0; i < nr1Chars.Length; i++) {
            int t1 = int.Parse(nr1Chars[i].ToString());
            int t2 = int.Parse(nr2Chars[i].ToString());
            if (t1 + t2 >= 10) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pads with '_' on the left to three characters, and 0 becomes all blanks; 47 becomes "_47". A
    /// blank slot is hidden and reset to child 0, so getNumber reads it as 0.
    /// </summary>
    public void setNumber(ObjectSequence[] group, int number) {
        string stringNumber;
        if (number == 0) {
            stringNumber = "___";
        }
        else {
            stringNumber = number + "";
        }

        while (stringNumber.Length < 3) {
            stringNumber = "_" + stringNumber;
        }

        char[] ch = stringNumber.ToCharArray();

        for (int i = 0; i < group.Length; i++) {
            if (ch[i] == '_') {
                group[i].gameObject.SetActive(false);
                group[i].setCurrentChildIndex(0);
            }
            else {
                group[i].gameObject.SetActive(true);
                group[i].setCurrentChildIndex(int.Parse(ch[i] + ""));
            }
        }
    }

    /// <summary>
    /// Reads children 0, 1 and 2 as hundreds, tens and units; hidden slots hold 0.
    /// </summary>
    private int getNumber(ObjectSequence[] group) {
        return group[0].CurrentChildIndex * 100 + group[1].CurrentChildIndex * 10 + group[2].CurrentChildIndex;
    }

}
