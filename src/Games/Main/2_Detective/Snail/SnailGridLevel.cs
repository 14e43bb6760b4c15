/*
 * Runs one snail grid puzzle. The snail moves one square per step, from the arrow or WASD keys or
 * from a click on a square next to it, and must collect every cabbage before it reaches home.
 * Rocks cancel a step. Stepping onto a square whose first child marker is already active sends the
 * snail back to the start and restores the cabbages. Each step is a DOTween move, and its
 * completion runs CheckMove. snailIsMoving stops a second step from starting until then. Finishing
 * the level raises SnailGridLevelDone.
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
using DG.Tweening;

public class SnailGridLevel : MonoBehaviour
{
	public SnailGridLevelManager mainScript;
	public ParticleSystemCleaner goodEffectPrefab,badEffectPrefab;
	public GridRep grid;
	public GameObject snail;
	public Animator snailAnimator;
	/// <summary>
	/// The snail's current square. x indexes the grid row and y the column, so grid[x][y] is its
	/// square. The move methods change these values before the tween starts.
	/// </summary>
	public SnailGridCoord snailCoord;
	/// <summary>
	/// Each of these objects needs a SnailGridCoord. Start reparents it under that square, where it
	/// becomes the square's second child (index 1), which the move methods inspect by name.
	/// </summary>
	public GameObject[] badRocks,cabbages;
	public GameObject homePortal;
	public float snailMoveSpeed = .3f;
	
	/// <summary>
	/// Gates both keyboard and click input. It is cleared while the snail disappears or the level
	/// ends, and putQ sets it again.
	/// </summary>
	public bool canClick;
	private KeyboardEventSystem keyboard;
	
	public bool snailIsMoving;
	
	private Randomizer rndBadRock;

	private MainScript mainBehaviour;
	/// <summary>
	/// Start square, saved in Start so that ResetSnail can return the snail there.
	/// </summary>
	private int initialXCoord, initialYCoord;
	/// <summary>
	/// Cabbages taken on the current attempt; home finishes the level only once this reaches
	/// cabbages.Length.
	/// </summary>
	private int cabbageCollected;
	
	// Event delegate
	public event UnityAction SnailGridLevelDone;
	
	private void Start()
	{
		// W, S, D and A are mapped onto the arrow keys, so the handler only compares arrow key
		// codes.
		keyboard = gameObject.AddComponent<KeyboardEventSystem>();
		keyboard.addKey(KeyCode.UpArrow);
		keyboard.addKey(KeyCode.DownArrow);
		keyboard.addKey(KeyCode.RightArrow);
		keyboard.addKey(KeyCode.LeftArrow);
		keyboard.addMap(KeyCode.W, KeyCode.UpArrow);
		keyboard.addMap(KeyCode.S, KeyCode.DownArrow);
		keyboard.addMap(KeyCode.D, KeyCode.RightArrow);
		keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);  
		keyboard.KeyBoardEvent += Keyboard_KeyBoardEvent;
		
		// Activating the start square's first child counts that square as visited, so walking back
		// onto it triggers a reset.
		snail.transform.parent = grid[snailCoord.x][snailCoord.y].transform;
		snail.transform.localPosition = Vector3.zero;
		grid[snailCoord.x][snailCoord.y].transform.GetChild(0).gameObject.SetActive(true);
		
		foreach (var bG in badRocks)
		{
			var coordClass = bG.GetComponent<SnailGridCoord>();
			bG.transform.parent = grid[coordClass.x][coordClass.y].transform;
			bG.transform.localPosition = Vector3.zero;
		}
		
		foreach (var cG in cabbages)
		{
			var coordClass = cG.GetComponent<SnailGridCoord>();
			cG.transform.parent = grid[coordClass.x][coordClass.y].transform;
			cG.transform.localPosition = Vector3.zero;
		}
		
		// Every square gets a mouse listener, and GridSquareClick works out which square was hit
		// from that square's name.
		for (int i = 0; i < grid.rows; i++)
		{
			for (int j = 0; j < grid.cols; j++)
			{
				grid[i][j].GetOrAddComponent<MouseEventSystem>().MouseEvent += GridSquareClick;
			}
		}
		var coordClass2 = homePortal.GetComponent<SnailGridCoord>();
		homePortal.transform.parent = grid[coordClass2.x][coordClass2.y].transform;
		homePortal.transform.localPosition = Vector3.zero;
		
		
		initialXCoord = snailCoord.x;
		initialYCoord = snailCoord.y;
		snailAnimator.Play("apare_snail", 0);
		// Input stays closed for 1.02 seconds after the appear animation is started.
		Invoke("putQ",1.02f);
	}

	/// <summary>
	/// Reads the row and column from the square's name split on underscores, so a name such as
	/// "cell_2_3" gives x 2 and y 3. It moves only when that square is directly beside the snail;
	/// the snail's own square or a diagonal one does nothing.
	/// </summary>
	private void GridSquareClick(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.DOWN)
		{
			if (canClick)
			{
				string[] parts = target.name.Split('_');     
				int x = int.Parse(parts[1]);
				int y = int.Parse(parts[2]);
				// Same row with the column one less means the square to the left.
				if (x == snailCoord.x && y == snailCoord.y - 1)
				{
					moveLeft();
				}
				if (x == snailCoord.x && y == snailCoord.y + 1)
				{
					moveRight();
				}												 
				// x is the row, so one row less is treated as up.
				if (x == snailCoord.x - 1 && y == snailCoord.y)
				{
					moveUp();
				}
				if (x == snailCoord.x + 1 && y == snailCoord.y)
				{
					moveDown();
				}
			}
		}
	}
	
	private void putQ()
	{
		canClick = true;
	}

	/// <summary>
	/// Only PRESSED events move. Each move method also refuses while a step is in progress.
	/// </summary>
	private void Keyboard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode)
	{
		if (canClick)
		{
			if (keyboardEventType == KeyboardEventType.PRESSED)
			{
				if (keyCode == KeyCode.LeftArrow)
				{
					moveLeft();
				}	
				if (keyCode == KeyCode.RightArrow)
				{
					moveRight();
				}	
				if (keyCode == KeyCode.DownArrow)
				{
					moveDown();
				}							
				if (keyCode == KeyCode.UpArrow)
				{
					moveUp();
				}
			}
		}
	}
	
	/// <summary>
	/// Steps one column left unless the snail is already at column 0. The target square's second
	/// child decides the outcome: a name containing "badRock" cancels the step, and "cabbage" or
	/// "home" is handed to CheckMove. The other move methods follow the same steps with a different
	/// neighbour and bound.
	/// </summary>
	public void moveLeft()
	{
		if (!snailIsMoving)
		{
			if (snailCoord.y > 0)
			{
				GameObject foundCabbageOrPortal = null;
				var child = grid[snailCoord.x][snailCoord.y-1].transform;
				// Child 0 is the visited marker, so only a count above one means something else
				// sits on the square.
				if (child.childCount > 1)
				{
					if (child.GetChild(1).name.Contains("badRock"))
					{
						return;
					}
					if (child.GetChild(1).name.Contains("cabbage") || child.GetChild(1).name.Contains("home"))
					{
						foundCabbageOrPortal = child.GetChild(1).gameObject;
					}
				}
				snailIsMoving = true;
				snailCoord.y--;
				// The direction is taken before reparenting, from the snail's current world
				// position to the new square.
				var dir = grid[snailCoord.x][snailCoord.y].transform.position - snail.transform.position;
				// Atan2 gives 0 degrees for a step towards +x, and subtracting 90 makes facing +y
				// the zero rotation. A step right in world space therefore gives -90, and a step
				// up gives 0.
				var angle = Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg - 90;
				snail.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
				// Reparenting first and then tweening localPosition to zero slides the snail from
				// its old spot into the new square's centre.
				snail.transform.parent = grid[snailCoord.x][snailCoord.y].transform;
				snailAnimator.Play("walking_snail", 0);
				mainScript.sManager.Play(mainScript.clickFXClip);
				snail.transform.DOLocalMove(Vector3.zero, snailMoveSpeed).SetEase(Ease.Linear).OnComplete(()=>CheckMove(foundCabbageOrPortal));
			}
		}
	}
	
	public void moveRight()
	{
		if (!snailIsMoving)
		{
			// Bounded by the last column, cols - 1.
			if (snailCoord.y<grid.cols-1)
			{
				GameObject foundCabbageOrPortal = null;
				var child = grid[snailCoord.x][snailCoord.y+1].transform;
				if (child.childCount > 1)
				{
					if (child.GetChild(1).name.Contains("badRock"))
					{
						return;
					}
					if (child.GetChild(1).name.Contains("cabbage") || child.GetChild(1).name.Contains("home"))
					{
						foundCabbageOrPortal = child.GetChild(1).gameObject;
					}
				}
				snailIsMoving = true;
				snailCoord.y++;
				var dir = grid[snailCoord.x][snailCoord.y].transform.position - snail.transform.position;
				var angle = Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg - 90;
				snail.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
				snail.transform.parent = grid[snailCoord.x][snailCoord.y].transform;
				snailAnimator.Play("walking_snail", 0);
				mainScript.sManager.Play(mainScript.clickFXClip);
				snail.transform.DOLocalMove(Vector3.zero, snailMoveSpeed).SetEase(Ease.Linear).OnComplete(()=>CheckMove(foundCabbageOrPortal));
			}
		}
	}
	
	public void moveUp()
	{
		if (!snailIsMoving)
		{
			if (snailCoord.x > 0)
			{
				GameObject foundCabbageOrPortal = null;
				var child = grid[snailCoord.x-1][snailCoord.y].transform;
				if (child.childCount > 1)
				{
					if (child.GetChild(1).name.Contains("badRock"))
					{
						return;
					}
					if (child.GetChild(1).name.Contains("cabbage") || child.GetChild(1).name.Contains("home"))
					{
						foundCabbageOrPortal = child.GetChild(1).gameObject;
					}
				}
				snailIsMoving = true;
				snailCoord.x--;
				var dir = grid[snailCoord.x][snailCoord.y].transform.position - snail.transform.position;
				var angle = Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg - 90;
				snail.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
				snail.transform.parent = grid[snailCoord.x][snailCoord.y].transform;
				snailAnimator.Play("walking_snail", 0);
				mainScript.sManager.Play(mainScript.clickFXClip);
				snail.transform.DOLocalMove(Vector3.zero, snailMoveSpeed).SetEase(Ease.Linear).OnComplete(()=>CheckMove(foundCabbageOrPortal));
			}
		}
	}
	
	public void moveDown()
	{
		if (!snailIsMoving)
		{
			// Bounded by the last row, rows - 1.
			if (snailCoord.x < grid.rows-1)
			{
				GameObject foundCabbageOrPortal = null;
				var child = grid[snailCoord.x+1][snailCoord.y].transform;
				if (child.childCount > 1)
				{
					if (child.GetChild(1).name.Contains("badRock"))
					{
						return;
					}
					if (child.GetChild(1).name.Contains("cabbage") || child.GetChild(1).name.Contains("home"))
					{
						foundCabbageOrPortal = child.GetChild(1).gameObject;
					}
				}
				snailIsMoving = true;
				snailCoord.x++;
				var dir = grid[snailCoord.x][snailCoord.y].transform.position - snail.transform.position;
				var angle = Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg - 90;
				snail.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
				snail.transform.parent = grid[snailCoord.x][snailCoord.y].transform;
				snailAnimator.Play("walking_snail", 0);
				mainScript.sManager.Play(mainScript.clickFXClip);
				snail.transform.DOLocalMove(Vector3.zero, snailMoveSpeed).SetEase(Ease.Linear).OnComplete(()=>CheckMove(foundCabbageOrPortal));
			}
		}
	}

	/// <summary>
	/// Runs when a step's tween finishes. If the new square's marker is already active, input
	/// closes, the disappear animation plays and ResetSnail runs 1.02 seconds later. Otherwise the
	/// square is marked visited and a still-active cabbage is collected and counted. Reaching home
	/// with every cabbage collected plays the effect whose end finishes the level.
	/// </summary>
	private void CheckMove(GameObject foundCabbageOrPortal)
	{
		snailIsMoving = false;
		snailAnimator.Play("idle_snail", 0);
		var badRock = grid[snailCoord.x][snailCoord.y].transform.GetChild(0).gameObject;
		if (badRock.activeSelf)
		{
			canClick = false;
			snailAnimator.Play("dispare_snail", 0);
			Debug.Log("BAD GROUND HIT, RESET");
			mainScript.sManager.Play(mainScript.badFXClip);
			Invoke("ResetSnail",1.02f);
		}
		else
		{
			grid[snailCoord.x][snailCoord.y].transform.GetChild(0).gameObject.SetActive(true);
			if (foundCabbageOrPortal != null)
			{
				if (foundCabbageOrPortal.name.Contains("cabbage"))
				{
					// A cabbage already hidden gives no effect, no sound and no count.
					if (!foundCabbageOrPortal.activeSelf)
					{
						return;
					}
					Instantiate(goodEffectPrefab,foundCabbageOrPortal.transform.position,Quaternion.identity);
					foundCabbageOrPortal.SetActive(false);
					mainScript.sManager.Play(mainScript.goodFXClip);
					cabbageCollected++;
				}
				else if (foundCabbageOrPortal.name.Contains("home"))
				{
					//no winning before collecting cabbages
					if (cabbageCollected < cabbages.Length)
					{
						// canClick stays true, so play goes on from the home square.
						return;
					}
					canClick = false;
					snailAnimator.Play("dispare_snail", 0);
					mainScript.sManager.Play(mainScript.goodFXClip);
					// The level ends only when this particle system reports that it is done,
					// through GoodEffectDone.
					Instantiate(goodEffectPrefab,foundCabbageOrPortal.transform.position,Quaternion.identity).ParticleSystemDone += GoodEffectDone;
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the start of the attempt. It reactivates every cabbage and zeroes the count, and
	/// clears every visited marker. It then parents the snail back on the saved square, sets that
	/// square's marker, and reopens input 1.02 seconds after the appear animation starts.
	/// </summary>
	private void ResetSnail()
	{
		cabbageCollected = 0;
		foreach (var cGo in cabbages)
		{
			if (!cGo.activeSelf)
			{
				cGo.SetActive(true);
			}
		}
		
		for (int i = 0; i < grid.rows; i++)
		{
			for (int j = 0; j < grid.cols; j++)
			{
				var child = grid[i][j].transform.GetChild(0).gameObject;
				if (child.activeSelf)
				{
					child.SetActive(false);
				}
			}
		}
		//put snail at initial position
		snailCoord.x = initialXCoord;
		snailCoord.y = initialYCoord;
		snail.transform.parent = grid[initialXCoord][initialYCoord].transform;
		snail.transform.localPosition = Vector3.zero;
		grid[snailCoord.x][snailCoord.y].transform.GetChild(0).gameObject.SetActive(true);
		
		snailAnimator.Play("apare_snail", 0);
		Invoke("putQ",1.02f);
	}

	/// <summary>
	/// Hides the snail and raises SnailGridLevelDone. The manager destroys this instance when it
	/// next runs addNextLevel.
	/// </summary>
	private void GoodEffectDone(ParticleSystemEvent target)
	{
		snail.SetActive(false);
		Debug.Log("CHANGE LEVEL");
		LevelDone();
	}

	private void LevelDone()
	{
		if (SnailGridLevelDone != null)
			SnailGridLevelDone();
	}
	
	/// <summary>
	/// Unsubscribes the handlers added in Start. GetOrAddComponent returns the listener each square
	/// already received there.
	/// </summary>
	private void OnDestroy()
	{
		keyboard.KeyBoardEvent -= Keyboard_KeyBoardEvent;
		for (int i = 0; i < grid.rows; i++)
		{
			for (int j = 0; j < grid.cols; j++)
			{
				grid[i][j].GetOrAddComponent<MouseEventSystem>().MouseEvent -= GridSquareClick;
			}
		}
	}
}
