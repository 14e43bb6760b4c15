/*
 * Runs a two-stage math quiz on one randomly chosen set. First the player picks the right answer
 * button among answer elements that putQ shuffles. Then the player types a one- or two-digit
 * number on a calculator and confirms with OK. The flags canClick, canCalculatorClick and
 * canOKClick decide which stage takes input, and the button handlers and putQ switch them.
 * Per-question data is read at currentSet * 4 + currentQuestion. A wrong answer costs a life, and
 * die() is called at zero lives or when no questions remain after a correct calculator answer.
 */
using UnityEngine;
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.Common;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;
using System.Collections;

using Object = UnityEngine.Object;

public class MathQuestions : DetectiveGameBaseClass 
{
	public int pointsToGive = 10;
	
	public StarAndPoints starAndPoints;
	public LifeHUD lifeHUD;

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;

	public ParticleSystemCleaner goodEffectPrefab;

	public GameObject[] sets;
	public ObjectSequence[] questions;
	public MultiDimensionalSpriteArray[] questionAnswers;
	public GameObject[] buttons;

	public GameObject calculator;
	public GameObject[] numberButtons;
	public GameObject okButton;
	public GameObject backButton;
	public ObjectSequence[] numbers;

	/// <summary>
	/// Flat table with four slots per set, indexed by currentSet * 4 + currentQuestion. For
	/// example, set 2, question 1 reads slot 9.
	/// </summary>
	public int[] correctAnswers;

	public bool canClick;
	public bool canCalculatorClick;

	Randomizer rndQuestion;
	Randomizer rndQuestionAnswer;

	int currentSet;
	int currentQuestion;

	/// <summary>
	/// Count of digits entered so far, from 0 up to numbers.Length.
	/// </summary>
	int calcNrIndex = 0;

	/// <summary>
	/// Wrong answer buttons already pressed for the current question. putQ replaces the list for
	/// each question.
	/// </summary>
	List<GameObject> alreadyClicked;

	bool canOKClick = false;

	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;
	SoundClip clickFXClip;
	SoundClip bgClip;

	// Use this for initialization
	void Start () 
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		bgClip = sManager.addSound(bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");

		sManager.Play(bgClip).loop = true;

		foreach(GameObject button in buttons)
		{
			button.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ButtonClicked;
		}

		foreach(GameObject button in numberButtons)
		{
			button.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += CalcNumberButtonClicked;
		}

		okButton.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += CalcOKButtonClicked;
		backButton.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += CalcBackButtonClicked;

		// Both randomizers are sized from element 0 of their arrays, so every set is expected to
		// have as many questions and answer variants as the first.
		rndQuestion = new Randomizer(1, questions[0].children.Length);
		rndQuestionAnswer = new Randomizer(1, questionAnswers[0].elements[0].children.Length);

		// The set is chosen once and kept for the whole game.
		currentSet = Random.Range(0, sets.Length);

		sets[currentSet].SetActive(true);

		putQ();
	}

	/// <summary>
	/// Shows child 1 of the button for 0.1 s as pressed feedback, then returns to child 0.
	/// </summary>
	IEnumerator ClickEffect(ObjectSequence button)
	{
		button.setCurrentChildIndex(1);

		yield return new WaitForSeconds(0.1f);

		button.setCurrentChildIndex(0);
	}

	/// <summary>
	/// Deletes the last digit. numbers[0] shows the ones digit and numbers[1] the tens digit. With
	/// "47" entered, the 4 moves to the ones display and the tens display is hidden, leaving "4".
	/// With one digit, both displays are cleared.
	/// </summary>
	void CalcBackButtonClicked(ObjectSequence target, MouseEventType type)
	{
		if(!canCalculatorClick)
			return;

		if(type != MouseEventType.MOUSE_DOWN)
			return;

		if(calcNrIndex <= 0)
			return;

		sManager.Play(clickFXClip);

		// OK stays enabled even after every digit is deleted, and an empty entry then evaluates as
		// 0.
		canOKClick = true;

		StartCoroutine(ClickEffect(target));

		calcNrIndex--;

		if(calcNrIndex == 1)
		{
			numbers[0].setCurrentChildIndex(numbers[1].CurrentChildIndex);
			numbers[1].setCurrentChildIndex(0);

			if(numbers[1].gameObject.activeSelf)
				numbers[1].gameObject.SetActive(false);
		}
		else
		{
			numbers[0].setCurrentChildIndex(0);

			if(numbers[0].gameObject.activeSelf)
				numbers[0].gameObject.SetActive(false);
			
			numbers[1].setCurrentChildIndex(0);
			
			if(numbers[1].gameObject.activeSelf)
				numbers[1].gameObject.SetActive(false);
		}
	}
	
	void CalcOKButtonClicked(ObjectSequence target, MouseEventType type)
	{
		if(!canCalculatorClick || !canOKClick)
			return;

		if(type != MouseEventType.MOUSE_DOWN)
			return;

		StartCoroutine(ClickEffect(target));

		// Hidden displays sit at child 0, so tens 4 and ones 7 give 47, and a lone 7 gives 7.
		int calcRes = 10 * numbers[1].CurrentChildIndex + numbers[0].CurrentChildIndex;

		if(calcRes == correctAnswers[currentSet * 4 + currentQuestion])
		{
			canCalculatorClick = false;

			Debug.Log("GOOD MATH");
			sManager.Play(goodFXClip);
			points += pointsToGive;
			starAndPoints.IncreasePoints(points, pointsToGive/100f);

			Object.Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
		}
		else
		{
			Debug.Log("BAD MATH");
			sManager.Play(badFXClip);

			// Clears the wrong entry and blocks OK until a new digit is typed.
			canOKClick = false;

			numbers[0].setCurrentChildIndex(0);

			if(numbers[0].gameObject.activeSelf)
				numbers[0].gameObject.SetActive(false);
			
			numbers[1].setCurrentChildIndex(0);
			
			if(numbers[1].gameObject.activeSelf)
				numbers[1].gameObject.SetActive(false);

			calcNrIndex = 0;

			//decrease life
			if(lifeHUD.decreaseLifes() == 0)
			{
				// decreaseLifes returning 0 means no lives are left, so the game ends.
				Debug.Log("END GAME BAD");
				die();
				return;
			}
		}
	}

	/// <summary>
	/// Ends the game if the question randomizer is used up. Otherwise it clears and hides the
	/// calculator, shows answer buttons 1 and 2 again, and loads the next question.
	/// </summary>
	void GoodEffectDone(ParticleSystemEvent target)
	{
		//	check if there are more numbers left in the random number generator		
		if(!rndQuestion.randomRule.hasNumbersLeft())
		{
			Debug.Log("END GAME GOOD");
			die();
		}
		else
		{
			//the next question
			numbers[0].setCurrentChildIndex(0);
			numbers[1].setCurrentChildIndex(0);

			if(numbers[0].gameObject.activeSelf)
				numbers[0].gameObject.SetActive(false);
			
			if(numbers[1].gameObject.activeSelf)
				numbers[1].gameObject.SetActive(false);

			calculator.SetActive(false);
			buttons[1].SetActive(true);
			buttons[2].SetActive(true);

			calcNrIndex = 0;

			putQ();
		}
	}

	/// <summary>
	/// The digit value is the button's position in numberButtons, so those buttons must be ordered
	/// 0 to 9. Pressing 4 then 7 first sets ones to 4. On the second press the 4 moves to tens and
	/// ones becomes 7.
	/// </summary>
	void CalcNumberButtonClicked(ObjectSequence target, MouseEventType type)
	{
		if(!canCalculatorClick)
			return;

		if(type != MouseEventType.MOUSE_DOWN)
			return;

		if(calcNrIndex >= numbers.Length)
			return;

		int index = System.Array.IndexOf(numberButtons, target.gameObject);

		// A leading zero is ignored.
		if(index == 0 && calcNrIndex == 0)
			return;

		sManager.Play(clickFXClip);

		canOKClick = true;

		StartCoroutine(ClickEffect(target));
		calcNrIndex++;

		if(calcNrIndex > 1)
		{
			if(!numbers[1].gameObject.activeSelf)
				numbers[1].gameObject.SetActive(true);

			numbers[1].setCurrentChildIndex(numbers[0].CurrentChildIndex);
		}

		if(!numbers[0].gameObject.activeSelf)
			numbers[0].gameObject.SetActive(true);

		numbers[0].setCurrentChildIndex(index);
	}
	
	/// <summary>
	/// The button is correct when its answer element currently shows child 0. Element order in
	/// questionAnswers must match the order of buttons.
	/// </summary>
	void ButtonClicked(ObjectSequence target, MouseEventType type)
	{
		// Skipping buttons already in alreadyClicked stops a repeated wrong press from costing
		// another life.
		if(!canClick || alreadyClicked.Contains(target.gameObject))
			return;
		
		if(type != MouseEventType.MOUSE_DOWN)
			return;

		StartCoroutine(ClickEffect(target));

		int buttonIndex = System.Array.IndexOf(buttons, target.gameObject);

		int index = currentSet * 4 + currentQuestion;
		
		if(questionAnswers[index].elements[buttonIndex].CurrentChildIndex == 0)
		{
			canClick = false;

			Debug.Log("GOOD CLICK");
			sManager.Play(goodFXClip);
			points += pointsToGive;
			starAndPoints.IncreasePoints(points, pointsToGive/100f);
			Object.Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
						
			// idle state for answers
			questionAnswers[index].elements[0].setCurrentChildIndex(0);

			// Only element 0 stays visible, in its child-0 look, while the calculator stage runs.
			questionAnswers[index].elements[1].gameObject.SetActive(false);

			questionAnswers[index].elements[2].gameObject.SetActive(false);
			
			calculator.SetActive(true);
			buttons[1].SetActive(false);
			buttons[2].SetActive(false);

			canCalculatorClick = true;
			canOKClick = true;
		}
		else
		{
			Debug.Log("BAD CLICK");
			sManager.Play(badFXClip);

			// Recorded so this button is ignored for the rest of the question.
			alreadyClicked.Add(target.gameObject);

			//decrease life
			if(lifeHUD.decreaseLifes() == 0)
			{
				Debug.Log("END GAME BAD");
				die();
				return;
			}
		}
	}
	
	/// <summary>
	/// Draws a question, shifting the randomizer's value down by one to a zero-based child index.
	/// It then resets the answer randomizer and gives each answer element a drawn variant.
	/// </summary>
	void putQ()
	{
		alreadyClicked = new List<GameObject>();
		
		currentQuestion = rndQuestion.getRandom(false) - 1;
		questions[currentSet].setCurrentChildIndex(currentQuestion);
		
		rndQuestionAnswer.randomRule.Reset();
		
		for(int i=0; i< questionAnswers[currentSet * 4 + currentQuestion].elements.Length; i++)
		{
			questionAnswers[currentSet * 4 + currentQuestion].elements[i].setCurrentChildIndex(rndQuestionAnswer.getRandom(false) - 1);
		}
		
		canClick = true;
	}
}
