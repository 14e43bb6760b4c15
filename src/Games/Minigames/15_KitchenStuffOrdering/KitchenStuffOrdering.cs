/*
 * Runs bottle sorting rounds. Each round places one randomly chosen bottle prefab at every
 * position, each copy showing a random variant from its ObjectSequence. The player swaps bottles
 * by clicking two of them and then presses OK. A round is won when the variant indices never
 * decrease along instantiatedBottles, which SwitchComplete keeps in step with the swaps. A win
 * adds points and plays an effect whose end starts the next round or ends the game. A wrong OK
 * costs a life and locks OK until the next swap.
 */
using EduUtils.Visual;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EduUtils.Main;
using EduUtils.Events;
using EduUtils.Events.MouseEvents;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Runtime;
using EduUtils.Sound;
using DG.Tweening;

public class KitchenStuffOrdering : DetectiveGameBaseClass
{
	public StarAndPoints starAndPoints;
	public LifeHUD lifeHUD;
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;
	public ParticleSystemCleaner goodEffectPrefab;
	public int pointsToGive = 10;
	public GameObject[] bottlePrefabs;
	public Transform[] bottlePositions;
	public GameObject okButton;
	public bool canClick;
	/// <summary>
	/// Draws 1-based prefab numbers; putQ subtracts one to index bottlePrefabs.
	/// </summary>
	private Randomizer rndBottle;
	private Randomizer rndBottleType;
	private int currentBottle = 0;
	
	private GameObject[] instantiatedBottles;
	private GameObject clickedBottle;
	/// <summary>
	/// Faded copies of each bottle's visible variant, sharing indices with instantiatedBottles and
	/// shown as the selection highlight.
	/// </summary>
	[ReadOnly]public GameObject[] clickedSprites;
	private int clickedBottleIndex;
	
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip clickFXClip;
	private SoundClip bgClip;
	private TimeCalculator timeCalc = new TimeCalculator(1, .05f);
	/// <summary>
	/// Set false after a wrong OK and true again after a swap or at a new round, so the same wrong
	/// order cannot be submitted twice.
	/// </summary>
	private bool canOKClick = true;
	
	private void Start() 
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();       
		bgClip = sManager.addSound(bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");
		sManager.Play(bgClip).loop = true;
		rndBottle = new Randomizer(1, bottlePrefabs.Length);
		okButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += OkButtonClicked;
		putQ();
	}

	private void OkButtonClicked(GameObject target, MouseEventType type)
	{
		if (!canClick || !canOKClick)
		{
			return;
		}
		
		if (type != MouseEventType.DOWN)
		{
			return;
		}

		bool isGood = true;
		//check if we won
		for (int i = 1; i < instantiatedBottles.Length; i++)
		{
			for (int j = 0; j < i; j++)
			{
				if (instantiatedBottles[j].GetComponent<ObjectSequence>().CurrentChildIndex > instantiatedBottles[i].GetComponent<ObjectSequence>().CurrentChildIndex)
				{
					isGood = false;
					break;
				}
			}
		}
		
		if (isGood)
		{
			Debug.Log("GOOD CLICK");
			sManager.Play(goodFXClip);
			canClick = false;
			// The effect appears 1.5 units above the third position, so at least three positions
			// are needed.
			var pos = bottlePositions[2].transform.position;
			pos.y += 1.5f ;
			
			points += pointsToGive;
			// The second argument is pointsToGive divided by 100, so 10 points give 0.1.
			starAndPoints.IncreasePoints(points, (float)pointsToGive / 100);
			
			Instantiate(goodEffectPrefab,pos,Quaternion.identity).ParticleSystemDone += GoodEffectDone;
		}
		else
		{
			Debug.Log("BAD CLICK");
			sManager.Play(badFXClip);
			canOKClick = false;
			// The game ends when decreaseLifes returns 0.
			if (lifeHUD.decreaseLifes() == 0)
			{
				Debug.Log("END GAME BAD");
				die();
			}
		}
	}

	private void GoodEffectDone(ParticleSystemEvent target)
	{
		// The game ends once rndBottle reports no numbers left. Otherwise this round's bottles and
		// highlights are destroyed before putQ builds the next round.
		if (!rndBottle.randomRule.hasNumbersLeft())
		{
			Debug.Log("END GAME GOOD");
			die();
		}
		else
		{
			//cleanup prev game
			for (int i = 0; i < instantiatedBottles.Length; i++)
			{
				Destroy(instantiatedBottles[i]);
				Destroy(clickedSprites[i]);
			}
			putQ();
		}
	}
	
	private void putQ()
	{
		canOKClick = true;
		instantiatedBottles = new GameObject[bottlePositions.Length];
		clickedSprites = new GameObject[bottlePositions.Length];
		currentBottle = rndBottle.getRandom(false)-1;
		for (int i = 0; i < instantiatedBottles.Length; i++)
		{
			instantiatedBottles[i] = Instantiate(bottlePrefabs[currentBottle],bottlePositions[i].position,Quaternion.identity);
			ObjectSequence os = instantiatedBottles[i].GetComponent<ObjectSequence>();
			//first bottle define the possible types of bottles
			if(i == 0)
				rndBottleType = new Randomizer(1, os.children.Length);
			// Variants are drawn 1-based from rndBottleType and shifted to a zero-based child
			// index.
			os.setCurrentChildIndex (rndBottleType.getRandom(false)-1);
			instantiatedBottles[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += BottleClicked;
			
			// The highlight copies the bottle's current child at the same spot. It is tinted white
			// by _2dxFX_Color, moved to the Foreground2 sorting layer and made partly transparent,
			// then hidden until the bottle is selected.
			clickedSprites[i] = Instantiate(os.CurrentChild,instantiatedBottles[i].transform.position,Quaternion.identity);
			clickedSprites[i].AddComponent<_2dxFX_Color>()._Color = Color.white;
			var spriteRenderer = clickedSprites[i].GetComponent<SpriteRenderer>();
			spriteRenderer.sortingLayerName = "Foreground2";
			var color = spriteRenderer.color;
			spriteRenderer.color  = new Color(color.r,color.g,color.b,0.3882353f);
			clickedSprites[i].SetActive(false);
		}
		canClick = true;
	}
	
	/// <summary>
	/// Handles three cases. With no selection, the click selects the bottle and shows its
	/// highlight. Clicking the selected bottle again clears the selection. Clicking another bottle
	/// swaps the two.
	/// </summary>
	private void BottleClicked(GameObject target, MouseEventType type)
	{
		if (!canClick)
		{
			return;
		}
		
		if (type != MouseEventType.DOWN)
		{
			return;
		}
		
		int targetIndex = Array.IndexOf(instantiatedBottles, target);
		if(clickedBottle == null)
		{
			sManager.Play(clickFXClip);
			clickedBottleIndex = targetIndex;
			clickedBottle = target;
			clickedSprites[targetIndex].SetActive(true);		
		}
		else if(clickedBottle == target)
		{
			clickedSprites[targetIndex].SetActive(false);	
			clickedBottle = null;
		}
		else
		{
			sManager.Play(clickFXClip);
			// Bottle clicks are ignored during the swap, so clickedBottleIndex still holds the
			// selected slot when the completion lambda reads it.
			canClick = false;
			canOKClick = true;
			
			// Both tweens share one duration so the bottles arrive together. Only x changes, so
			// each bottle keeps its height.
			var time = timeCalc.calcTime(target.transform.position,clickedBottle.transform.position);
			var x1 = clickedBottle.transform.position.x;
			var x2 = target.transform.position.x;
			target.transform.DOMoveX(x1, time).SetEase(Ease.Linear);
			clickedBottle.transform.DOMoveX(x2, time).SetEase(Ease.Linear).OnComplete(()=>SwitchComplete(targetIndex, clickedBottleIndex));
			
			clickedSprites[clickedBottleIndex].SetActive(false);		
		}
	}

	/// <summary>
	/// Swaps the two array entries so that index order follows the bottles' new places. It also
	/// swaps the highlights and their positions, so each highlight stays over its own bottle, then
	/// reopens clicks.
	/// </summary>
	private void SwitchComplete(int targetIndex, int clickedBottleIndex)
	{
		clickedBottle = null;
		GameObject tmpGameObject = instantiatedBottles[targetIndex];
		instantiatedBottles[targetIndex] = instantiatedBottles[clickedBottleIndex];
		instantiatedBottles[clickedBottleIndex] = tmpGameObject;
		
		GameObject tmpClickedSprite = clickedSprites[targetIndex];
		var tmpPos = clickedSprites[targetIndex].transform.position;
		clickedSprites[targetIndex].transform.position = clickedSprites[clickedBottleIndex].transform.position;
		clickedSprites[targetIndex] = clickedSprites[clickedBottleIndex];
		clickedSprites[clickedBottleIndex].transform.position = tmpPos;
		clickedSprites[clickedBottleIndex] = tmpClickedSprite;
		
		canClick = true;
	}
}
