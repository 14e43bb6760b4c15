using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EduUtils.Events ;
using EduUtils.Visual ;
using EduUtils.GameUtil ;

/// <summary>
/// Pairing game. Pick a question symbol and a bottom symbol in either order. They match when the
/// question symbol's name contains the bottom symbol's name.
/// </summary>
public class FrogTextCorrecter : MonoBehaviour {
	
	public FrogJumperLevelManager mainScript;
	
	//EduUtils
	public ParticleSystemCleaner goodEffectPrefab;

	// --------------------
	
	public GameObject[] questions;
	
	public MultiDimensionalGameObjectArray[] symbols;
	public GameObject[] bottomSymbols;
	
	public bool canClick = false;
	
	private int currentQuestion;
	
	private int currentQuestionSymbolCount;
	
	private Randomizer rndQuestion;
	
	public int toAsk = 4;
	
	public int pointsToGive = 15;
	
	private ObjectSequence clickedQuestionSymbol;
	private ObjectSequence clickedBottomQuestionSymbol;
	
	
	void Start () { //initializing 
		foreach(GameObject bottomSymbol in bottomSymbols) {
			bottomSymbol.GetOrAddComponent<SequenceMouseEvent> ().MouseEvent += BottomSymbolClicked;
		}
		
		for(int i = 0; i < symbols.Length; i ++) {
			for(int j = 0; j < symbols[i].elements.Length ; j ++) {
				symbols[i].elements[j].GetOrAddComponent<SequenceMouseEvent> ().MouseEvent += QuestionSymbolClicked;
			}
		}
		
		// Draws are 1-based, and putQ subtracts 1. The questions and symbols arrays must run
		// parallel.
		rndQuestion = new Randomizer (1, questions.Length, false);
		
		putQ();
	}
	
	void QuestionSymbolClicked(ObjectSequence target, MouseEventType type) { //On clicking first time on numbers
		// This is closed before Start and during the pause in NextQuestion.
		if(!canClick) return; //if it has to click
		
		if(type == MouseEventType.MouseDown) {
			
			// ------- clicking on second element ------
			
			if(clickedBottomQuestionSymbol != null) { //if number is clicked already
				
				if(target.name.Contains(clickedBottomQuestionSymbol.name)) {
					//Correct =green//
					Debug.Log ("GOOD CLICK");
					mainScript.sManager.Play (mainScript.goodFXClip);
					
					// A matched question symbol stops receiving clicks, so it can't score twice.
					// Bottom symbols stay usable.
					target.GetComponent<SequenceMouseEvent>().MouseEvent -= QuestionSymbolClicked;
					// Child 2 of the symbol is switched on to mark it as matched.
					target.gameObject.transform.GetChild(2).gameObject.SetActive(true);
					Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
					mainScript.points += pointsToGive;
					Debug.Log ("points: " + mainScript.points);
					mainScript.starAndPoints.IncreasePoints (mainScript.points, pointsToGive / 100f); 
					
					currentQuestionSymbolCount --;
					// toAsk counts matched pairs, not questions. With toAsk 4 and questions of 3
					// then 2 symbols, the level ends after the second question, with toAsk at -1.
					toAsk --;
					
					// The last symbol of this question locks input and moves on after a pause.
					if(currentQuestionSymbolCount <= 0) {
						canClick = false;
						StartCoroutine(NextQuestion(clickedBottomQuestionSymbol));
						return;
					}
					
				} else {
					//mark incorrect = triger red = life -1
					//if run out of life end game
					Debug.Log ("BAD CLICK");
					mainScript.sManager.Play (mainScript.badFXClip);
					if(mainScript.lifeHUD.decreaseLifes() == 0) {
						Debug.Log ("END GAME BAD");
						mainScript.die ();
						return;
					}
				}
				
				// unclicks
				clickedBottomQuestionSymbol.setCurrentChildIndex (0);
				clickedBottomQuestionSymbol = null;
				
				return; //exit
			}
			
			// ------- clicking on first element ------
			
			if(clickedQuestionSymbol == null) { //Sounds when you click first time
				//Sound//
				mainScript.sManager.Play (mainScript.clickFXClip);
				
				clickedQuestionSymbol = target;
				clickedQuestionSymbol.setCurrentChildIndex (1);
			} else if(clickedQuestionSymbol == target) { //unclick if it is same number 
				clickedQuestionSymbol.setCurrentChildIndex (0);
				clickedQuestionSymbol = null;
			} else { //if it is image has changed to a diferent number
				clickedQuestionSymbol.setCurrentChildIndex (0);
				clickedQuestionSymbol = target;
				clickedQuestionSymbol.setCurrentChildIndex (1);
			}
		}
	}
	
	void BottomSymbolClicked(ObjectSequence target, MouseEventType type) { //----------On clicking second time on numbers-------
		if(!canClick) return;
		
		if(type == MouseEventType.MouseDown) {

			// ------- clicking on first element ------

			if(clickedQuestionSymbol != null) {
				// Same rule as the other handler, seen from the bottom side.
				if(clickedQuestionSymbol.name.Contains(target.name)) {

					//Correct =green
					Debug.Log ("GOOD CLICK");
					mainScript.sManager.Play (mainScript.goodFXClip);

					//i put off ::-
					clickedQuestionSymbol.GetComponent<SequenceMouseEvent>().MouseEvent -= QuestionSymbolClicked;

					clickedQuestionSymbol.gameObject.transform.GetChild(2).gameObject.SetActive(true);
					Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

					mainScript.points += pointsToGive;
					Debug.Log ("points: " + mainScript.points);
					mainScript.starAndPoints.IncreasePoints (mainScript.points, pointsToGive / 100f); 

					//if all are clicked show next question
					currentQuestionSymbolCount --;
					toAsk --;

					if(currentQuestionSymbolCount <= 0) {
						canClick = false;
						StartCoroutine(NextQuestion(clickedQuestionSymbol));
						return;
					}

				} else {

					//mark incorrect = triger red = lifes -1
					//if run out of lifes end game
					Debug.Log ("BAD CLICK");
					mainScript.sManager.Play (mainScript.badFXClip);
					if(mainScript.lifeHUD.decreaseLifes() == 0) {
						Debug.Log ("END GAME BAD");
						mainScript.die ();
						return;
					}
				}
				
				clickedQuestionSymbol.setCurrentChildIndex (0);
				clickedQuestionSymbol = null;
				
				return;
			}
			
			// ------- clicking on second element ------
			
			if(clickedBottomQuestionSymbol == null) { //Sounds when you click first time
				//Sound
				mainScript.sManager.Play (mainScript.clickFXClip);
				
				clickedBottomQuestionSymbol = target;
				clickedBottomQuestionSymbol.setCurrentChildIndex (1);
			} else if(clickedBottomQuestionSymbol == target) { 
				clickedBottomQuestionSymbol.setCurrentChildIndex (0);
				clickedBottomQuestionSymbol = null;
			} else { //if it is image has changed to a diferent number
				clickedBottomQuestionSymbol.setCurrentChildIndex (0);
				clickedBottomQuestionSymbol = target;
				clickedBottomQuestionSymbol.setCurrentChildIndex (1);
			}
		}
	}
	
	IEnumerator NextQuestion(ObjectSequence questionSymbol) { //goes to question. resets question
		// This pause keeps the finished question on screen.
		yield return new WaitForSeconds(2f);

		if(toAsk <= 0) {
			Debug.Log ("END GAME GOOD");
			canClick = false;
			LevelDone ();
		} else {
			Debug.Log ("GET NEW QUESTION");
			
			// Clears whichever selection was held when the last pair matched.
			if(questionSymbol == clickedQuestionSymbol) { //on question buttons
				clickedQuestionSymbol.setCurrentChildIndex (0); //set first child to empty
				clickedQuestionSymbol = null; //empty the number. But remember the invers number
			} else { //on answer buttons
				clickedBottomQuestionSymbol.setCurrentChildIndex (0);
				clickedBottomQuestionSymbol = null;
			}
			
			questions[currentQuestion].SetActive(false); //Sets the current question to empty/ invisible
			putQ(); //Gets new random question (read)
		}
	}
	
	void putQ() { //Sets a new question onto the page thejust delted
		currentQuestion = rndQuestion.getRandom (false) -1; // takes new random number
		questions[currentQuestion].SetActive(true);
		
		// The question ends once each of its symbols is matched.
		currentQuestionSymbolCount = symbols[currentQuestion].elements.Length; //counts the height/ length of array elements
		
		canClick = true;
	}
	
	
	//-------- Level Done event -----------
	public event UnityEngine.Events.UnityAction FrogTextCorrecterLevelDone;

	private void LevelDone() {
		if(FrogTextCorrecterLevelDone != null)
			FrogTextCorrecterLevelDone();
	}
	
}
