/*
 * Runs one level of a grid puzzle in which a piggy, steered by arrow keys, WASD or on-screen
 * buttons, slides in a straight line until the next cell holds a crate or the grid ends. Start
 * wires the input handlers and then calls putQ, which parents every piece to its grid cell and
 * only then sets canClick. Each move reparents the piggy to its destination cell and tweens it
 * there, with piggyIsMoving blocking further moves until the tween completes. Pigs are collected
 * through trigger events, and a star finishes the level and raises CollectPiggiesLevelDone only
 * after every pig is gone.
 */
using System.Collections;
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using EduUtils.Sound;
using EduUtils.GameUtil;

public class CollectPiggies : MonoBehaviour {

	/// <summary>
	/// Supplies the sound manager and the click and good-effect clips played here; moves and
	/// collections dereference it, so it must be set before play begins.
	/// </summary>
	public CollectPiggiesLevelManager mainScript;
	/// <summary>
	/// Raised by LevelDone when a star is entered with no pigs left; the level manager subscribes
	/// to it to advance.
	/// </summary>
	public event UnityAction CollectPiggiesLevelDone;

	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner starEffectPrefab;
	/// <summary>
	/// Cells are indexed grid[x][y], with x the row (changed by up/down, bounded by rows) and y the
	/// column (changed by left/right, bounded by cols).
	/// </summary>
	public GridRep grid;
	public GameObject piggy;
	public Animator piggyAnimator;

	public GameObject[] pigsToCollect;
	public GameObject[] crates;
	public GameObject[] stars;
	public GameObject[] buttons;

	/// <summary>
	/// Gates all keyboard and button input; false until putQ has placed the pieces, and set false
	/// again when the star ends the level.
	/// </summary>
	public bool canClick;
	/// <summary>
	/// True from the start of a slide until its tween calls CheckMove; each move method returns
	/// early while it is set.
	/// </summary>
	public bool piggyIsMoving;

	public int maxPoints = 30;

	private KeyboardEventSystem keyboard;
	private GridCoords piggyCoords;
	/// <summary>
	/// Counts pigs still on the board; StarEntered ignores the star until this reaches zero.
	/// </summary>
	private int pigsLeft;
	private TimeCalculator timeCalc = new TimeCalculator(1f, 0.1f);


	void Start() {
		// The keyboard component is added at runtime and kept in a field so OnDestroy can
		// unsubscribe from it.
		keyboard = gameObject.AddComponent<KeyboardEventSystem>();
		keyboard.addKey(KeyCode.UpArrow);
		keyboard.addKey(KeyCode.DownArrow);
		keyboard.addKey(KeyCode.RightArrow);
		keyboard.addKey(KeyCode.LeftArrow);

		// WASD keys are mapped onto the arrow keys, so the handler only tests arrow key codes.
		keyboard.addMap(KeyCode.W, KeyCode.UpArrow);
		keyboard.addMap(KeyCode.S, KeyCode.DownArrow);
		keyboard.addMap(KeyCode.D, KeyCode.RightArrow);
		keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);

		keyboard.KeyBoardEvent += this.Keyboard_KeyBoardEvent;

		foreach (GameObject button in buttons) {
			button.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += this.ButtonClicked;
		}

		MouseEventProccessor.Instance.captureMouseMouveEvents = true;

		// piggyCoords must be read before putQ, which uses it to parent the piggy to its starting
		// cell.
		piggyCoords = piggy.GetComponent<GridCoords>();
		putQ();
	}

	private void Keyboard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode) {
		if (!canClick) {
			return;
		}
		// Only PRESSED events move the piggy; other keyboard event types are ignored.
		if (keyboardEventType == KeyboardEventType.PRESSED) {
			if (keyCode == KeyCode.LeftArrow) {
				moveLeft();
			} else if (keyCode == KeyCode.RightArrow) {
				moveRight();
			} else if (keyCode == KeyCode.DownArrow) {
				moveDown();
			} else if (keyCode == KeyCode.UpArrow) {
				moveUp();
			}
		}
	}

	private void ButtonClicked(ObjectSequence target, MouseEventType type) {
		if (!canClick) {
			return;
		}
		// DOWN and PRESSED both show the pressed frame (child 1) and try a move; while a slide is
		// running the move methods return without effect.
		if (type == MouseEventType.DOWN || type == MouseEventType.PRESSED) {
			target.setCurrentChildIndex(1);
			// The direction comes from the button's name prefix, so each button must be named
			// starting with up, down, left or right.
			if (target.name.StartsWith("up")) {
				this.moveUp();
			} else if (target.name.StartsWith("down")) {
				this.moveDown();
			} else if (target.name.StartsWith("left")) {
				this.moveLeft();
			} else if (target.name.StartsWith("right")) {
				this.moveRight();
			}
		}

		// UP restores the idle frame (child 0).
		if (type == MouseEventType.UP) {
			target.setCurrentChildIndex(0);
		}
	}

	private IEnumerator ButtonEffect(ObjectSequence buttonSequence) {
		buttonSequence.setCurrentChildIndex(1);
		yield return new WaitForSeconds(0.1f);
		buttonSequence.setCurrentChildIndex(0);
	}

	/// <summary>
	/// Counts how many cells the piggy can slide in a direction (0 up, 1 right, 2 down, 3 left),
	/// scanning outward from the neighbouring cell. A cell blocks only when its first child's name
	/// contains "crate"; empty cells and cells holding pigs or stars count as free. Example: piggy
	/// at x=3 moving up with a crate at x=1 checks x=2 (free, count 1), then x=1 (crate) and
	/// returns 1. With no crate the scan runs to the edge, so from x=3 the result is 3.
	/// </summary>
	private int GetCoordToMoveTo(int direction) {
		const int UP = 0, RIGHT = 1, DOWN = 2, LEFT = 3;
		int spacesToMove = 0;
		switch (direction) {
			case UP:
				for (int i = piggyCoords.x - 1; i >= 0; i--) {
					if (grid[i][piggyCoords.y].transform.childCount > 0) {
						if (grid[i][piggyCoords.y].transform.GetChild(0).name.Contains("crate")) {
							return spacesToMove;
						} else {
							spacesToMove++;
						}
					} else {
						spacesToMove++;
					}
				}
				break;
			case RIGHT:
				for(int i=piggyCoords.y+1; i<grid.cols; i++) {
					if (grid[piggyCoords.x][i].transform.childCount > 0) {
						if (grid[piggyCoords.x][i].transform.GetChild(0).name.Contains("crate")) {
							return spacesToMove;
						} else {
							spacesToMove++;
						}
					} else {
						spacesToMove++;
					}
				}
				break;
			case DOWN:
				for(int i=piggyCoords.x+1; i<grid.rows; i++) {
					if (grid[i][piggyCoords.y].transform.childCount > 0) {
						if (grid[i][piggyCoords.y].transform.GetChild(0).name.Contains("crate")) {
							return spacesToMove;
						} else {
							spacesToMove++;
						}
					} else {
						spacesToMove++;
					}
				}
				break;
			case LEFT:
				for (int i = piggyCoords.y - 1; i >= 0; i--) {
					if (grid[piggyCoords.x][i].transform.childCount > 0) {
						if (grid[piggyCoords.x][i].transform.GetChild(0).name.Contains("crate")) {
							return spacesToMove;
						} else {
							spacesToMove++;
						}
					} else {
						spacesToMove++;
					}
				}
				break;
		}
		// Reached when no crate was hit, so the count runs to the grid edge; a direction outside 0
		// to 3 gives 0.
		return spacesToMove;
	}

	/// <summary>
	/// Slides the piggy left as far as GetCoordToMoveTo allows; the other three move methods follow
	/// the same steps along their own axis and edge test.
	/// </summary>
	public void moveLeft() {
		if (piggyIsMoving) {
			return;
		}
		// The edge test skips the scan when the piggy is already in column 0; a result of 0 (crate
		// directly beside it) also returns before piggyIsMoving is set.
		if (piggyCoords.y > 0) {
			const int LEFT = 3;
			int spacesToMove = GetCoordToMoveTo(LEFT);
			if (spacesToMove == 0) {
				return;
			}
			piggyIsMoving = true;
			// The coordinates are updated before the tween starts, so they already name the
			// destination while the piggy is still moving.
			piggyCoords.y-=spacesToMove;
			piggy.transform.LookAt2D(grid[piggyCoords.x][piggyCoords.y].transform);
			// Reparenting keeps the world position, so localPosition now holds the offset to the
			// destination cell and tweening it to zero slides the piggy into that cell.
			piggy.transform.parent = grid[piggyCoords.x][piggyCoords.y].transform;
			piggyAnimator.enabled = true;
			this.mainScript.sManager.Play(this.mainScript.clickFXClip);

			// Duration is derived from the distance between the current local offset and the cell
			// centre; linear easing keeps the speed constant, and on completion CheckMove releases
			// the lock.
			float time = this.timeCalc.calcTime(piggy.transform.localPosition, Vector3.zero);
			piggy.transform.DOLocalMove(Vector3.zero, time)
					.SetEase(Ease.Linear)
					.OnComplete(() => this.CheckMove() );
		}
	}

	public void moveRight() {
		if (piggyIsMoving) {
			return;
		}
		// Right and down compare against cols - 1 and rows - 1, the last valid index on that axis.
		if (piggyCoords.y < grid.cols - 1) {
			const int RIGHT = 1;
			int spacesToMove = GetCoordToMoveTo(RIGHT);
			if (spacesToMove == 0) {
				return;
			}
			piggyIsMoving = true;
			piggyCoords.y += spacesToMove;
			piggy.transform.LookAt2D(grid[piggyCoords.x][piggyCoords.y].transform);
			piggy.transform.parent = grid[piggyCoords.x][piggyCoords.y].transform;
			piggyAnimator.enabled = true;
			this.mainScript.sManager.Play(this.mainScript.clickFXClip);

			float time = this.timeCalc.calcTime(piggy.transform.localPosition, Vector3.zero);
			piggy.transform.DOLocalMove(Vector3.zero, time)
					.SetEase(Ease.Linear)
					.OnComplete(() => this.CheckMove());
		}
	}

	public void moveUp() {
		if (piggyIsMoving) {
			return;
		}
		if (piggyCoords.x > 0) {
			const int UP = 0;
			int spacesToMove = GetCoordToMoveTo(UP);
			if (spacesToMove == 0) {
				return;
			}
			piggyIsMoving = true;
			piggyCoords.x-=spacesToMove;
			piggy.transform.LookAt2D(grid[piggyCoords.x][piggyCoords.y].transform);
			piggy.transform.parent = grid[piggyCoords.x][piggyCoords.y].transform;
			piggyAnimator.enabled = true;
			this.mainScript.sManager.Play(this.mainScript.clickFXClip);

			float time = this.timeCalc.calcTime(piggy.transform.localPosition, Vector3.zero);
			piggy.transform.DOLocalMove(Vector3.zero, time)
					.SetEase(Ease.Linear)
					.OnComplete(() => this.CheckMove());
		}
	}

	public void moveDown() {
		if (piggyIsMoving) {
			return;
		}
		if (piggyCoords.x < grid.rows - 1) {
			const int DOWN = 2;
			int spacesToMove = GetCoordToMoveTo(DOWN);
			if (spacesToMove == 0) {
				return;
			}
			piggyIsMoving = true;
			piggyCoords.x += spacesToMove;
			piggy.transform.LookAt2D(grid[piggyCoords.x][piggyCoords.y].transform);
			piggy.transform.parent = grid[piggyCoords.x][piggyCoords.y].transform;
			piggyAnimator.enabled = true;
			this.mainScript.sManager.Play(this.mainScript.clickFXClip);

			float time = this.timeCalc.calcTime(piggy.transform.localPosition, Vector3.zero);
			piggy.transform.DOLocalMove(Vector3.zero, time)
					.SetEase(Ease.Linear)
					.OnComplete(() => this.CheckMove());
		}
	}

	/// <summary>
	/// Tween completion callback: clears the move lock and stops the animator that each move
	/// enabled.
	/// </summary>
	private void CheckMove() {
		piggyIsMoving = false;
		piggyAnimator.enabled = false;
	}

	/// <summary>
	/// Places the piggy, pigs, stars and crates in their cells from each object's GridCoords and
	/// hooks the trigger handlers; input is enabled only at the end.
	/// </summary>
	private void putQ() {
		piggy.transform.parent = grid[piggyCoords.x][piggyCoords.y].transform;
		piggy.transform.localPosition = Vector3.zero;

		foreach (GameObject pigGO in pigsToCollect) {
			GridCoords coord = pigGO.GetComponent<GridCoords>();
			pigGO.transform.parent = grid[coord.x][coord.y].transform;
			pigGO.transform.localPosition = Vector3.zero;

			// Each pig and star gets a ColliderEventSystem if it lacks one; the handlers do not
			// inspect which collider entered.
			pigGO.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += this.PigToCollectEntered;
		}
		// Set from the array length, so every pig in pigsToCollect must be collected before the
		// star counts.
		pigsLeft = pigsToCollect.Length;

		foreach (GameObject starGO in stars) {
			GridCoords coord = starGO.GetComponent<GridCoords>();
			starGO.transform.parent = grid[coord.x][coord.y].transform;
			starGO.transform.localPosition = Vector3.zero;

			starGO.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += this.StarEntered;
		}

		// Crates get no handler; GetCoordToMoveTo detects them only by the first child's name
		// containing crate.
		foreach (GameObject crateGO in crates) {
			GridCoords coord = crateGO.GetComponent<GridCoords>();
			crateGO.transform.parent = grid[coord.x][coord.y].transform;
			crateGO.transform.localPosition = Vector3.zero;
		}

		canClick = true;
	}

	/// <summary>
	/// Returns while pigs remain without unsubscribing, so the same star can be entered again
	/// later.
	/// </summary>
	private void StarEntered(ColliderEventSystem eventTarget, Collider2D other) {
		if (pigsLeft > 0) {
			return;
		}

		// Input is disabled and the handler removed before the star is destroyed, so this star
		// ends the level only once.
		canClick = false;
		eventTarget.TriggerEntered -= this.StarEntered;
		mainScript.sManager.Play(this.mainScript.goodFXClip);
		Instantiate(starEffectPrefab, eventTarget.transform.position, Quaternion.identity);
		Destroy(eventTarget.gameObject);
		Debug.Log("CHANGE LEVEL");
		this.LevelDone();

	}

	/// <summary>
	/// Removing the handler first matters because Destroy takes effect at the end of the frame; a
	/// second trigger event on the same pig would otherwise decrement pigsLeft twice.
	/// </summary>
	private void PigToCollectEntered(ColliderEventSystem eventTarget, Collider2D other) {
		this.mainScript.sManager.Play(this.mainScript.goodFXClip);
		eventTarget.TriggerEntered -= this.PigToCollectEntered;
		Instantiate(goodEffectPrefab, eventTarget.transform.position, Quaternion.identity);
		this.pigsLeft--;
		Destroy(eventTarget.gameObject);
	}

	/// <summary>
	/// The null check avoids invoking the event when nothing has subscribed.
	/// </summary>
	private void LevelDone() {
		if (CollectPiggiesLevelDone != null) {
			CollectPiggiesLevelDone();
		}
	}

	/// <summary>
	/// Unsubscribes from buttons and keyboard; each reference is null-checked because a button or
	/// component may already be gone, or Start may never have run.
	/// </summary>
	void OnDestroy() {
		if (buttons == null) {
			return;
		}
		foreach (GameObject button in buttons) {
			if (button != null) {
				SequenceMouseEvent sme = button.GetComponent<SequenceMouseEvent>();
				if (sme != null) {
					sme.MouseEvent -= this.ButtonClicked;
				}
			}
		}
		if (keyboard != null) {
			keyboard.KeyBoardEvent -= this.Keyboard_KeyBoardEvent;
		}
	}
}
