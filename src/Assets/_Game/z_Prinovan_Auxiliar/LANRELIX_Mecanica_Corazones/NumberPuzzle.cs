/*
 * Runs a two-stage number minigame. First a spoken prompt picks even or odd and cubes with
 * three-digit numbers scroll past. Clicking a cube whose third digit has that parity scores and
 * reveals a piece, while a wrong click costs a life, and zero lives calls die. When rndPiece has
 * no draws left, CheckIfDone clears the cubes and shows the next level. There a selected piece
 * must go on the grid cell whose index equals its image index, and filling every cell adds final
 * points and ends through die.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Visual;
using System;
using DG.Tweening;
using EduUtils;

public class NumberPuzzle : DetectiveGameBaseClass {

	public StarAndPoints starAndPoints;
	/// <summary>
	/// Seconds between spawns, used as the InvokeRepeating rate for GenerateCube.
	/// </summary>
	public float cubeGenerateSpeed = 1.0f;
	/// <summary>
	/// Seconds a cube takes to cross the screen, so a larger value is slower; CubeMoveDone waits
	/// the same time before destroying the cube.
	/// </summary>
	public float cubeMoveSpeed = 8.0f;
	/// <summary>
	/// Points per correct cube; IncreasePoints also receives it divided by 100, so 6 becomes 0.06.
	/// </summary>
	public int pointsToGive = 6;
	public int pointsToGiveFinalStage = 10;

	public LifeHUD lifeHUD;

	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;
	public AudioClip[] speechFX;

	public GameObject reListenButton;

	public ParticleSystemCleaner[] goodEffectPrefabs;
	public ParticleSystemCleaner endEffectPrefab;

	public GameObject[] levels;

	public Transform boxPosition;
	public GameObject cubePrefab;
	/// <summary>
	/// A piece showing image i belongs on gridCells[i]; GridCellClicked compares against the cell's
	/// position in this array.
	/// </summary>
	public ObjectSequence[] pieces;
	public GameObject[] gridCells;

	public bool canClick = false;

	private int currentLvl = 0;

    private List<GameObject> cubes;
	private Randomizer rndCubeBg;
	private Randomizer rndPiece;
	private Randomizer rndLvl2Piece;
	/// <summary>
	/// 0 asks for an even third digit, 1 for an odd one; also indexes speechFXClip.
	/// </summary>
	private int currentNumberType;
	private GameObject currentLvl2Clicked;
	private int lvl2GoodClicks;
	/// <summary>
	/// Cells already tried wrongly for the current selection, ignored on further clicks; cleared
	/// whenever a piece is selected or placed.
	/// </summary>
	private List<GameObject> clickedGridCells;

	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip clickFXClip;
	private SoundClip bgClip;
	private SoundClip[] speechFXClip;
	private AudibleSound reListenSound;

	/// <summary>
	/// Sounds are registered after SoundManager.reset, and the randomizers are created before putQ
	/// because the cube spawning it starts reads rndPiece and rndCubeBg.
	/// </summary>
	void Start () {
		SoundManager.reset();
		this.sManager = SoundManager.getInstance();
		this.bgClip = this.sManager.addSound (this.bg, SoundManager.SoundType.BACKGROUND);
		this.bgClip.RelativeVolume = 0.126f;
		this.goodFXClip = this.sManager.addSound (this.goodFX, SoundManager.SoundType.SFX);
		this.badFXClip = this.sManager.addSound (this.badFX, SoundManager.SoundType.SFX);
		this.clickFXClip = this.sManager.addSound (this.clickFX, SoundManager.SoundType.SFX);
		this.speechFXClip = new SoundClip[speechFX.Length];
		for(int i = 0; i < speechFX.Length; i++)
		{
			this.speechFXClip[i] = this.sManager.addSound (this.speechFX[i], SoundManager.SoundType.VOICE);
		}
		this.sManager.Play (this.bgClip).loop = true;
		rndCubeBg = new Randomizer (1, 4);
		rndPiece = new Randomizer (1, 16);
		reListenButton.GetOrAddComponent<MouseEventSystem> ().MouseEvent += RelistenButtonClicked;
		putQ ();
	}

	/// <summary>
	/// Replays the current prompt, restarting the existing sound only when it has finished so
	/// voices do not overlap, or playing the clip for currentNumberType when none exists.
	/// </summary>
	private void RelistenButtonClicked (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK) 
		{
			if(reListenSound != null)
			{
				if(!reListenSound.isPlaying)
					reListenSound.Play ();
			}
			else
			{
				reListenSound = this.sManager.Play (this.speechFXClip[currentNumberType]);
				Debug.Log("Big wheels");
			}
		}
	}

	private void putQ()
	{
		this.cubes = new List<GameObject> ();
		this.currentNumberType = UnityEngine.Random.Range(0, 2);
		Debug.Log ("currentNumberType: " + currentNumberType + " (0 = par; 1 = impar)");
		this.reListenSound = this.sManager.Play (this.speechFXClip[currentNumberType]);
		InvokeRepeating ("GenerateCube", 0, this.cubeGenerateSpeed);
		this.canClick = true;
	}
	
	private void GenerateCube()
	{
		if(!this.rndPiece.randomRule.hasNumbersLeft())
		{
			this.CancelInvoke();
			return;
		}
		Vector3 position = new Vector3 (11.0f, UnityEngine.Random.Range(-0.78f, 3.0f), 0);
		GameObject cube = GameObject.Instantiate (this.cubePrefab, position, Quaternion.identity);
		cube.AddComponent<MouseEventSystem> ().MouseEvent += CubeClicked;
		int subtractNumber = 0;
		// Fills digit children 2, 1, 0; child 0 uses a minimum of 1 so the leading digit is 1 to 9
		// while the others are 0 to 9, the int maximum 10 being exclusive.
		for (int i = 2; i >= 0; i--) 
		{
			if(i == 0)
			{
				subtractNumber = 1;
			}
			cube.transform.GetChild(i).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(UnityEngine.Random.Range(subtractNumber, 10));
		}
		// Backgrounds are recycled by resetting their randomizer, whereas rndPiece is never reset,
		// so it alone bounds stage one.
		if (!this.rndCubeBg.randomRule.hasNumbersLeft ()) 
		{
			this.rndCubeBg.randomRule.Reset ();
		}
		// The randomizer is built from 1, so subtracting 1 gives a zero-based child index.
		cube.transform.GetChild (3).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(this.rndCubeBg.getRandom(false) - 1);
		cube.transform.DOMoveX (-11.0f, this.cubeMoveSpeed).SetEase(Ease.Linear);
		this.StartCoroutine (CubeMoveDone (cube, this.cubeMoveSpeed));
		cubes.Add (cube);
	}

	private void CubeClicked (GameObject target, MouseEventType type)
	{
		if (!this.rndPiece.randomRule.hasNumbersLeft ()) {
			return;		
		}
		if (type == MouseEventType.CLICK)
		{
			if(this.canClick)
			{
				// Removing the handler first means each cube is judged only once, right or wrong.
				target.GetComponent<MouseEventSystem>().MouseEvent -= CubeClicked;
				int childIndex = target.transform.GetChild(2).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
				// Example: digit 7 gives 7 % 2 = 1, a match when odd numbers were asked.
				if(childIndex % 2 == this.currentNumberType)
				{
					DOTween.Kill(target.transform, false);
					Debug.Log("GOOD CLICK");
					this.sManager.Play(this.goodFXClip);
					GameObject showThis = target.transform.GetChild(4).gameObject;
					// Each correct cube uses one rndPiece draw, so the number of correct cubes in
					// stage one is bounded by rndPiece's draws.
					showThis.GetComponent<ObjectSequence>().setCurrentChildIndex(this.rndPiece.getRandom(false) - 1);
					showThis.SetActive(true);
					ObjectSequence bg = target.transform.GetChild(3).gameObject.GetComponent<ObjectSequence>();
					bg.CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground3";
					int currentBG = bg.CurrentChildIndex;
					GameObject.Instantiate (this.goodEffectPrefabs[currentBG], target.transform.position, Quaternion.identity);
					this.GoodEffectDone(target);
					this.points += pointsToGive;
					this.starAndPoints.IncreasePoints(this.points, this.pointsToGive / 100.0f);
				}
				else
				{
					Debug.Log("BAD CLICK");
					this.sManager.Play(this.badFXClip);
					// decreaseLifes returning 0 stops spawning and calls die before the wrong-cube
					// marker would be shown.
					if(this.lifeHUD.decreaseLifes() == 0)
					{
						Debug.Log("END GAME BAD");
						this.CancelInvoke();
						this.die();
						return;
					}
					// Child 5 marks a wrongly clicked cube; CubeMoveDone reads it to know the
					// handler is already removed.
					target.transform.GetChild(5).gameObject.SetActive(true);
				}
			}
		}
	}

	private void GoodEffectDone(GameObject target)
	{
		if(target != null)
		{
			target.transform.DOMove (this.boxPosition.position, 1.0f).SetEase(Ease.Linear);
			target.transform.DOScale (Vector3.zero, 1.0f).SetEase(Ease.Linear);
			// The extra 0.01 s lets both one-second tweens finish before the cube is destroyed.
			this.StartCoroutine(CheckIfDone(target, (1.0f+0.01f)));
		}
	}

	/// <summary>
	/// Only acts while a later level exists: destroys the finished cube, or, when rndPiece has no
	/// draws left, tears down stage one and sets up the piece and grid stage.
	/// </summary>
	private IEnumerator CheckIfDone(GameObject target, float waitTime)
	{
		if(this.currentLvl < this.levels.Length - 1)
		{
			yield return new WaitForSeconds(waitTime);
			if(!rndPiece.randomRule.hasNumbersLeft())
			{
				this.CancelInvoke();
				DOTween.KillAll(false);
				if(this.cubes != null)
				{
					foreach(GameObject cube in this.cubes)
					{
						if(cube != null)
						{
							Destroy(cube);
						}
					}
				}
				// Pending CubeMoveDone coroutines find their cubes destroyed by Unity's null check
				// and so never touch this list.
				this.cubes = null;
				this.clickedGridCells = new List<GameObject>();
				currentLvl++;
				if(currentLvl <= this.levels.Length - 1)
				{
					this.levels[currentLvl-1].SetActive(false);
					this.levels[currentLvl].SetActive(true);
					this.lifeHUD.gameObject.SetActive(false);
					this.reListenButton.SetActive(false);
					this.rndLvl2Piece = new Randomizer(1, this.pieces[0].children.Length);
					foreach(ObjectSequence oS in this.pieces)
					{
						oS.setCurrentChildIndex(this.rndLvl2Piece.getRandom(false) - 1);
						oS.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += PieceClicked;
					}
					foreach(GameObject gameO in this.gridCells)
					{
						gameO.GetOrAddComponent<MouseEventSystem>().MouseEvent += GridCellClicked;
					}
					this.canClick = true;
				}
			}
			else
			{
				this.cubes.Remove(target);
				Destroy(target);
			}
		}
	}

	private void GridCellClicked(GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK)
		{
			if(this.canClick && !this.clickedGridCells.Contains(target))
			{
				if(this.currentLvl2Clicked != null)
				{
					int cellNumber = Array.IndexOf (this.gridCells, target);
					// Example: a piece showing image 5 fits only gridCells[5]; a cell missing from
					// the array yields -1 and never matches.
					if(cellNumber ==  this.currentLvl2Clicked.GetComponent<ObjectSequence>().CurrentChildIndex)
					{
						target.GetComponent<MouseEventSystem>().MouseEvent -= GridCellClicked;
						this.currentLvl2Clicked.GetComponent<MouseEventSystem>().MouseEvent -= PieceClicked;
						Debug.Log("GOOD CLICK");
						this.sManager.Play(this.goodFXClip);
						this.lvl2GoodClicks++;
						// Input stays locked until the piece's one-second move ends in
						// PieceMoveDone.
						this.canClick = false;
						this.currentLvl2Clicked.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
						this.currentLvl2Clicked.transform.DOMove(target.transform.position, 1.0f).SetEase(Ease.Linear).OnComplete(this.PieceMoveDone);
						this.currentLvl2Clicked = null;
					}
					else
					{
						Debug.Log("BAD CLICK");
						this.sManager.Play(this.badFXClip);
						this.clickedGridCells.Add(target);
					}
				}
			}
		}
	}

	private void PieceMoveDone()
	{
		this.clickedGridCells = new List<GameObject>();
		// Handlers are removed on each success, so every cell and piece counts at most once.
		if(this.lvl2GoodClicks >= this.gridCells.Length)
		{
			this.points += pointsToGiveFinalStage;
			this.starAndPoints.IncreasePoints(this.points, this.pointsToGiveFinalStage / 100.0f);
			this.sManager.Play(this.goodFXClip);
			GameObject.Instantiate (this.endEffectPrefab, new Vector3(4.68f, 0, 0), Quaternion.identity).ParticleSystemDone += EndGame;
		}
		else
		{
			this.canClick = true;
		}
	}

	/// <summary>
	/// Selection toggle: a first click highlights the piece, clicking it again clears it, and
	/// clicking another moves the highlight; each new selection clears the wrongly tried cells.
	/// </summary>
	private void PieceClicked(GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK)
		{
			if(this.canClick)
			{
				this.sManager.Play(this.clickFXClip);
				Debug.Log("piece clicked");
				if(this.currentLvl2Clicked == null)
				{
					this.currentLvl2Clicked = target;
					this.currentLvl2Clicked.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().color = new Color(0.26666668f, 0.66666670f, 1.0f);
					this.clickedGridCells = new List<GameObject>();
				}
				else if(this.currentLvl2Clicked == target)
				{
					this.currentLvl2Clicked.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
					this.currentLvl2Clicked = null;
				}
				else
				{
					this.currentLvl2Clicked.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
					this.currentLvl2Clicked = target;
					this.currentLvl2Clicked.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().color = new Color(0.26666668f, 0.66666670f, 1.0f);
					this.clickedGridCells = new List<GameObject>();
				}
			}
		}
	}

	private void EndGame(ParticleSystemEvent target)
	{
		Debug.Log ("END GAME GOOD");
		this.die ();
	}
	
	/// <summary>
	/// Removes a cube that crossed the screen untouched or after a wrong click; cubes already
	/// destroyed by CheckIfDone are skipped.
	/// </summary>
	private IEnumerator CubeMoveDone(GameObject cube, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		if(cube != null)
		{
			// Wrong-clicked cubes, marked by child 5, had their handler removed in CubeClicked.
			if(!cube.transform.GetChild(5).gameObject.activeSelf)
			{
				cube.GetComponent<MouseEventSystem>().MouseEvent -= CubeClicked;
			}
			this.cubes.Remove(cube);
			Destroy(cube);
		}
	}
}
