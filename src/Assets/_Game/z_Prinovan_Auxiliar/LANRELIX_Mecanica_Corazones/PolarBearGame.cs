/*
 * Plays one level of a grid-walking game. Start parents the obstacles, pickups, end object and
 * bear into grid cells from their GridCoordonates and gives each cell a random tile image. It then
 * routes arrow or WASD presses, and clicks on cells next to the bear, into the four move methods.
 * A move first asks CheckObstacleHit about the target cell: obstacles block, plus and minus
 * pickups change the bear's number, and the end object raises PolarBearLevelDone. The bear is then
 * re-parented and tweened into place, and CheckMove sets its face and takes 1 from the number,
 * which at 0 makes the level ask mainScript to replay it.
 */
using UnityEngine;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Sound;
using DG.Tweening;
using UnityEngine.Events;

public class PolarBearGame : MainGameScript {

	public event UnityAction PolarBearLevelDone;

	public PolarBearLevelManager mainScript;

	public float moveSpeed = 0.3f;

	public ParticleSystemCleaner goodEffectPrefab;

	public GridRep grid;
	public GameObject bear;
	/// <summary>
	/// The bear's current cell; xCoord is the row and yCoord the column, updated by each move
	/// before its tween starts.
	/// </summary>
	public GridCoordonates bearCoords;

	public GameObject bearHappy;
	public GameObject bearSad;
	public GameObject bearIdle;
	public GameObject bearWalk;
	/// <summary>
	/// Element 0 is the tens digit, hidden below 10, element 1 the units digit.
	/// </summary>
	public ObjectSequence[] bearNumbers;

	public GameObject[] goodPickups;
	public GameObject[] badPickups;
	public GameObject endObject;
	public GameObject[] obstacles;
	public bool canClick = false;

	/// <summary>
	/// Set while a move tween runs; every move method returns early while it is true.
	/// </summary>
	public bool bearIsMoving = false;

	private KeyboardEventSystem keyboard;
	private bool isEnd = false;
	private bool isHappy = false;
	private bool isSad = false;

	private AudibleSound goodEffectSound;

	void Start() {
		foreach(GameObject g in this.obstacles)
		{
			InsertIntoGrid(g);
		}
		if(this.goodPickups.Length > 0)
		{
			foreach(GameObject g in this.goodPickups)
			{
				if(g != null)
				{
					InsertIntoGrid(g);
				}
			}
		}
		if(this.badPickups.Length > 0)
		{
			foreach(GameObject g in this.badPickups)
			{
				if(g != null)
				{
					InsertIntoGrid(g);
				}
			}
		}
		InsertIntoGrid (this.endObject);
		InsertIntoGrid (this.bear);
		keyboard = this.gameObject.AddComponent<KeyboardEventSystem>();
		keyboard.addKey(KeyCode.UpArrow);
		keyboard.addKey(KeyCode.DownArrow);
		keyboard.addKey(KeyCode.RightArrow);
		keyboard.addKey(KeyCode.LeftArrow);
		keyboard.addMap(KeyCode.W, KeyCode.UpArrow);
		keyboard.addMap(KeyCode.S, KeyCode.DownArrow);
		keyboard.addMap(KeyCode.D, KeyCode.RightArrow);
		keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);
		
		keyboard.KeyBoardEvent += Keyboard_KeyBoardEvent;
		for(int i = 0; i < grid.rows; i ++)
		{
			for(int j = 0; j < grid.cols; j ++)
			{
				grid[i][j].GetOrAddComponent<MouseEventSystem>().MouseEvent += GridSquareClick;
				ObjectSequence o = grid[i][j].GetComponent<ObjectSequence>();
				o.setCurrentChildIndex(UnityEngine.Random.Range(0, o.children.Length));
			}
		}
		putQ();
	}

	/// <summary>
	/// Reads the object's GridCoordonates as grid[row][column], parents it to that cell and centres
	/// it there.
	/// </summary>
	private void InsertIntoGrid(GameObject target)
	{
		GridCoordonates gC = target.GetComponent<GridCoordonates>();
		gC.transform.parent = grid[gC.xCoord][gC.yCoord].transform;
		target.transform.localPosition = Vector3.zero;
	}
	
	private void GridSquareClick(GameObject target, MouseEventType type)
	{
		if(!this.canClick)
		{
			return;
		}
		if (type == MouseEventType.DOWN) {
			 
			// Cell names are split on '_', with parts 1 and 2 parsed as row and column, so a name
			// must carry both numbers in that order.
			string[] values = target.name.Split (new char[]{'_'});
			int xCoord = int.Parse (values [1]);
			int yCoord = int.Parse (values [2]);
			// Only the four orthogonal neighbours of the bear react; e.g. with the bear at 2,3,
			// cell 2,2 moves left and cell 3,3 moves down.
			if (xCoord == bearCoords.xCoord && yCoord == (bearCoords.yCoord - 1)) {
		
				moveLeft ();
			}
			if (xCoord == bearCoords.xCoord && yCoord == (bearCoords.yCoord + 1)) {
		
				moveRight ();
			}
			if (xCoord == (bearCoords.xCoord - 1) && yCoord == bearCoords.yCoord) {
	
				moveUp ();
			}
			if (xCoord == (bearCoords.xCoord + 1) && yCoord == bearCoords.yCoord) {
		
				moveDown ();
			}
		}
	}
	void Keyboard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode)
	{
		if(!this.canClick)
		{
			return;
		}
		if (keyboardEventType == KeyboardEventType.PRESSED) {
			if(keyCode == KeyCode.LeftArrow)
			{
				moveLeft();
			}
			else if(keyCode == KeyCode.RightArrow)
			{
				moveRight();
			}
			else if(keyCode == KeyCode.DownArrow)
			{
				moveDown();
			}
			else if(keyCode == KeyCode.UpArrow)
			{
				moveUp();
			}
		}
	}

	/// <summary>
	/// Returns true when the move must not happen; it treats child 3 of the target cell as the
	/// placed object and acts on its name.
	/// </summary>
	private bool CheckObstacleHit(Transform cellTransform)
	{
		if (cellTransform.childCount > 3)
		{
			GameObject hit = cellTransform.GetChild(3).gameObject;
			string hitName = hit.name;
			if(hitName.Contains("obstacle"))
			{
				return true;
			}
			else if(hitName.Contains("plus"))
			{
				this.isHappy = true;
				int addNumber = hit.GetComponent<ObjectSequence>().CurrentChildIndex;
				Destroy(hit.gameObject);
				// The pickup's image index is the amount: a number of 5 and a plus showing 3 give
				// 8, then CheckMove takes 1 for 7. The move is blocked only if ChangeBearNumber
				// stops the level.
				if(ChangeBearNumber(addNumber))
				{
					return true;
				}
			}
			else if(hitName.Contains("minus"))
			{
				this.isSad = true;
				int subtractNumber = hit.GetComponent<ObjectSequence>().CurrentChildIndex;
				Destroy(hit.gameObject);
				if(ChangeBearNumber(-1 * subtractNumber))
				{
					return true;
				}
			}
			else if(hitName.Contains("end"))
			{
				this.isHappy = true;
				this.bearHappy.SetActive(true);
				this.bearIdle.SetActive(false);
				LevelDone();
				this.isEnd = true;
				// Returning false lets the bear step onto the end cell; isEnd then makes that
				// step's ChangeBearNumber lock input.
				return false;
			}
		}
		return false;
	}

	public void moveLeft()
	{
		if(this.bearIsMoving)
		{
			return;
		}
		if (bearCoords.yCoord > 0)
		{
			if(CheckObstacleHit(grid[bearCoords.xCoord][bearCoords.yCoord - 1].transform))
			{
				return;
			}
			// Coordinates change before the tween, so a click during the move is judged against
			// the new cell but stopped by bearIsMoving until CheckMove runs.
			--bearCoords.yCoord;
			bear.transform.parent = grid[bearCoords.xCoord][bearCoords.yCoord].transform;
			this.bearWalk.SetActive(true);
			this.bearIdle.SetActive(false);
			this.mainScript.sManager.Play(this.mainScript.clickFXClip);
			bear.transform.DOLocalMove(Vector3.zero, this.moveSpeed).SetEase(Ease.Linear).OnComplete(() => CheckMove(3));
			this.bearIsMoving = true;
		}
	}
	
	public void moveRight()
	{
		if(this.bearIsMoving)
		{
			return;
		}
		if (bearCoords.yCoord < (grid.cols - 1))
		{
			if(CheckObstacleHit(grid[bearCoords.xCoord][bearCoords.yCoord + 1].transform))
			{
				return;
			}
			++bearCoords.yCoord;
			bear.transform.parent = grid[bearCoords.xCoord][bearCoords.yCoord].transform;
			this.bearWalk.SetActive(true);
			this.bearIdle.SetActive(false);
			this.mainScript.sManager.Play (this.mainScript.clickFXClip);
			bear.transform.DOLocalMove(Vector3.zero, this.moveSpeed).SetEase(Ease.Linear).OnComplete(() => CheckMove(1));
			this.bearIsMoving = true;
		}
	}
	
	public void moveUp()
	{
		if(this.bearIsMoving)
		{
			return;
		}
		if (bearCoords.xCoord > 0)
		{
			if(CheckObstacleHit(grid[bearCoords.xCoord - 1][bearCoords.yCoord].transform))
			{
				return;
			}
			--bearCoords.xCoord;
			bear.transform.parent = grid[bearCoords.xCoord][bearCoords.yCoord].transform;
			this.bearWalk.SetActive(true);
			this.bearIdle.SetActive(false);
			this.mainScript.sManager.Play (this.mainScript.clickFXClip);
			bear.transform.DOLocalMove(Vector3.zero, this.moveSpeed).SetEase(Ease.Linear).OnComplete(() => CheckMove(0));
			this.bearIsMoving = true;
		}
	}
	
	public void moveDown()
	{
		if(this.bearIsMoving)
		{
			return;
		}
		if (bearCoords.xCoord < (grid.rows - 1))
		{
			if(CheckObstacleHit(grid[bearCoords.xCoord + 1][bearCoords.yCoord].transform))
			{
				return;
			}
			++bearCoords.xCoord;
			bear.transform.parent = grid[bearCoords.xCoord][bearCoords.yCoord].transform;
			this.bearWalk.SetActive(true);
			this.bearIdle.SetActive(false);
			this.mainScript.sManager.Play (this.mainScript.clickFXClip);
			bear.transform.DOLocalMove(Vector3.zero, this.moveSpeed).SetEase(Ease.Linear).OnComplete(() => CheckMove(2));
			this.bearIsMoving = true;
		}
	}

	/// <summary>
	/// Runs when the step tween ends: frees movement, shows the happy, sad or idle bear from flags
	/// set by CheckObstacleHit, and charges 1 for the step.
	/// </summary>
	private void CheckMove(int direction)
	{
		this.bearIsMoving = false;
		if(this.isHappy)
		{
			this.isHappy = false;
			this.bearHappy.SetActive(true);
			if(this.bearSad.activeSelf)
			{
				this.bearSad.SetActive(false);
			}
			if(this.bearIdle.activeSelf)
			{
				this.bearIdle.SetActive(false);
			}
			if(this.goodEffectSound == null)
			{
				this.mainScript.sManager.Play(this.mainScript.goodFXClip);
			}
			else if(!this.goodEffectSound.isPlaying)
			{
				this.goodEffectSound.Play();
			}
		}
		else if(this.isSad)
		{
			this.isSad = false;
			this.bearSad.SetActive(true);
			this.bearIdle.SetActive(false);
			if(this.bearHappy.activeSelf)
			{
				this.bearHappy.SetActive(false);
			}
			if(this.bearIdle.activeSelf)
			{
				this.bearIdle.SetActive(false);
			}
		}
		else
		{
			this.bearIdle.SetActive(true);
			if(this.bearSad.activeSelf)
			{
				this.bearSad.SetActive(false);
			}
			if(this.bearHappy.activeSelf)
			{
				this.bearHappy.SetActive(false);
			}
		}
		this.bearWalk.SetActive(false);
		this.ChangeBearNumber(-1);
	}

	/// <summary>
	/// Rebuilds the shown number from the digit sequences, adds the amount and redraws it; e.g.
	/// tens 1 and units 2 with -1 give 11, and 10 with -1 gives 9 with the tens digit hidden.
	/// Returns true when the level stops.
	/// </summary>
	private bool ChangeBearNumber(int amountToIncrease)
	{
		int currentNumber = 0;
		if(this.bearNumbers[0].gameObject.activeSelf)
		{
			currentNumber += this.bearNumbers[0].CurrentChildIndex * 10;
		}
		currentNumber += this.bearNumbers[1].CurrentChildIndex;
		currentNumber += amountToIncrease;
		if(currentNumber >= 10)
		{
			if(!this.bearNumbers[0].gameObject.activeSelf)
			{
				this.bearNumbers[0].gameObject.SetActive(true);
			}
			this.bearNumbers[0].setCurrentChildIndex(currentNumber / 10);
			this.bearNumbers[1].setCurrentChildIndex(currentNumber % 10);
		}
		else
		{
			if(this.bearNumbers[0].gameObject.activeSelf)
			{
				this.bearNumbers[0].gameObject.SetActive(false);
			}
			// A negative total leaves the units digit as it was.
			if(currentNumber >= 0)
			{
				this.bearNumbers[1].setCurrentChildIndex(currentNumber);
			}
		}
		// isEnd is checked first, so reaching the end on the last point still finishes rather than
		// resets.
		if(this.isEnd)
		{
			this.canClick = false;
			return true;
		}
		else if(currentNumber <= 0)
		{
			this.bearSad.SetActive(true);
			this.bearIdle.SetActive(false);
			Debug.Log("BAD MOVES, RESET");
			this.canClick = false;
			this.mainScript.sManager.Play (this.mainScript.badFXClip);
			// Reset is invoked one second later; until then canClick keeps input locked.
			Invoke("Reset", 1.0f);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Passes CLICK so the manager's type check accepts it; the manager still ignores it while its
	/// own canClick is false.
	/// </summary>
	private void Reset()
	{
		this.mainScript.ReplayLevel(null, EduUtils.Events.MouseEventType.CLICK);
	}

    private void putQ()
    {
		this.canClick = true;
	}

	/// <summary>
	/// Raised only when a listener is attached, such as PolarBearLevelManager after instantiating
	/// this level.
	/// </summary>
	private void LevelDone()
	{
		if(this.PolarBearLevelDone != null)
		{
			this.PolarBearLevelDone();
		}
	}
}
