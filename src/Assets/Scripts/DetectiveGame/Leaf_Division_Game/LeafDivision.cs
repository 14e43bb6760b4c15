using System;
using UnityEngine;
using System.Collections.Generic;
using EduUtils.GameUtil;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual ;
using EduUtils.Sound ;


/// <summary>
/// Shows result : number2 = number1 with one element hidden. The player picks the hidden value from
/// the variants before the stopwatch runs out.
/// </summary>
public class LeafDivision : DetectiveGameBaseClass {
	//Refrences to scripts
	public StarAndPoints starAndPoints ;
	
	/// Refrences to EduUtils Scripts
	public LifeHUD lifeHUD; 
	
	/// Refrences to Sounds
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;

	//Reference to the Sound Manager
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip bgClip;
	// end
	
	//Game variables
	public int asked;
	public int pointsPerAnswer;

	public GameObject goodEffectPrefab;
	
	public LeafNumber[] calcElements;
	public LeafNumber[] variants;
	
	public Stopwatch stopWatch;
	
	public int SemiRandom { get; private set; }
	
	//Private variable
	private bool canClick = false; // cnat click
	
	private Randomizer elementRandom;
	/// Ramdom minimum and maximum are 2,9
	private Randomizer resultRandom = new Randomizer(2, 9, false); // Range of numbers for page. Read
	
	private int hiddenNumber;
	
	private List<LeafNumber> badClicks;
	
	//Public variables

	public int toAsk = 4; // how many questions
	public int secondsPerCalc = 15; // how much time to solve
	
	// Use this for initialization
	void Start () {
		//init sound manager
		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		bgClip = sManager.addSound (bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");
		sManager.Play (bgClip).loop = true;

		// With toAsk 4 the divisor is 1, so one right answer reaches the threshold. toAsk must be
		// above 3.
		pointsPerAnswer = MinimumGoodPointsThreshold / (this.toAsk - 3);
		 
		
		elementRandom = Randomizer.CreateRandomizer<EduUtils.GameUtil.RandomizerRules.SemiRandom>(calcElements, false /* change this for not repeting variables*/ );
		foreach(LeafNumber value in variants) {
			value.gameObject.AddComponent<LeafMouseEvent>().MouseEvent += variantClick;
		}
		
		stopWatch.StopwatchDone += StopWatch_StopwatchDone; // Time comes to 0
		
		putQ();
	}

	void StopWatch_StopwatchDone (Stopwatch arg0) {
		Debug.Log("Time expired");
		
		// A timeout costs no life, but the question still counts, because putQ already raised
		// asked.
		canClick = false;
		
		Invoke ("putQ",1f);
	}
	
	////////////////// Read This ///////////////////
	
	void variantClick(LeafNumber target, MouseEventType type) {  // Check how many times clicked // Read this
		if(type == MouseEventType.MouseDown && canClick == true) { //if clicked
			if(target.number == hiddenNumber) { ///Changes color when clicked on right leaf
				Debug.Log ("Good click!");
				sManager.Play (goodFXClip);
				
				stopWatch.StopWatch(); //stops timer
				
				// setNumber redraws every element, which shows the hidden digits again.
				foreach(LeafNumber obj in calcElements) { 
					if(obj.number == hiddenNumber) { //Shows a smiley face
						Instantiate(goodEffectPrefab, target.transform.position, new Quaternion());
					}
					
					obj.setNumber(obj.number);
					obj.background.gameObject.SetActive(false);
				}
				
				//Proceed game

				points += pointsPerAnswer;
				starAndPoints.IncreasePoints (points, pointsPerAnswer / 100f); 

				canClick = false;
				
				Invoke ("putQ",1f);
				
			} else if(!badClicks.Contains(target)) {
				badClicks.Add(target); //add bad click to list
				Debug.Log ("bad click!");
				sManager.Play (badFXClip);
				if(lifeHUD.decreaseLifes() == 0) {
					Debug.Log ("END GAME BAD");
					die ();
				}
			}
		}
	}
	
	void putQ() {
		
		if(asked >= toAsk) { //Gets out after set number of questions
			Debug.Log ("end game good");
			die();
			return;
		}

		badClicks = new List<LeafNumber>();
		
		// Stopping first kills the previous tween, so its StopwatchDone can't fire in the middle
		// of the new question.
		stopWatch.StopWatch();
		
		int number1 = resultRandom.getRandom(false);
		int number2 = resultRandom.getRandom(true); // Read
		
		int result = number1 * number2;//works multipication
		
		// The order is shown as a division. For 6 times 4 the display is 24 : 4 = 6.
		int[] values = new int[3]{result, number2, number1}; //put values into an array
		
		
		Debug.Log (string.Format("{0}:{1}={2}", result, number2, number1));
		
		for(int i = 0; i < values.Length; i ++) {
			calcElements[i].setNumber(values[i]);
		}
		
		foreach(LeafNumber value in calcElements) { // sets all number blocks to visible / active
			value.background.setCurrentChildIndex(1);
			value.background.gameObject.SetActive(true);
			value.highlight.SetActive(false);
		}
		
		
		
		// getLastBlock returns the index just drawn, so the next lines act on the same hidden
		// element. Both of its digit slots are hidden.
		calcElements[elementRandom.getRandom(false)].numbers[0].gameObject.SetActive(false); // set the first questionmark 
		calcElements[elementRandom.randomRule.getLastBlock()].numbers[1].gameObject.SetActive(false);
		calcElements[elementRandom.randomRule.getLastBlock()].background.setCurrentChildIndex(0);
		
		//Choose a random nr for the ? that isnt the element itself
		//aka: 0 = 1 * 2 (2,3,1) // now ? = 0 you cant pick 0, only left and right of it
		//-- so in this case you can only take 2,3 or 1
		List<int> options = new List<int>();
		// The answer and its neighbours are blocked in r, so random fillers can't repeat them.
		// With factors of 2 or more the hidden value is at least 2, so three options exist before
		// the loop.
		hiddenNumber = calcElements[elementRandom.randomRule.getLastBlock()].number;
		Randomizer r = new Randomizer(1, 9, false);
		
		options.Add(hiddenNumber);
		r.randomRule.addBlock(hiddenNumber);
		if(hiddenNumber > 1) {
			options.Add(hiddenNumber - 1);
			r.randomRule.addBlock(hiddenNumber - 1);
		}
		
		 
		options.Add(hiddenNumber + 1);
		r.randomRule.addBlock(hiddenNumber + 1);
		
		while(options.Count < 3) {
			options.Add(r.getRandom(false));
		}
		
		// Shuffled so the correct leaf isn't always first.
		ArrayUtils.randomizeList<int>(ref options);
		
		// variants may hold no more entries than options, which is three here.
		for(int i = 0; i < variants.Length; i ++) { //since array length is 3
			variants[i].setNumber(options[i]); // adds number to setNumber function at bottom
			variants[i].highlight.SetActive(false);
			variants[i].background.gameObject.SetActive(true);
			variants[i].background.setCurrentChildIndex(1);
		}
		//end choose random
		
		asked ++; //increase amount of asked by 1
		
		canClick = true;
		
		stopWatch.StartWatch(secondsPerCalc);
	}
}

public class LeafMouseEvent : GenericMouseEvent<LeafNumber> { //Mouse Events for Green Leef

}
