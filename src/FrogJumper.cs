/*
 * Controls a frog that jumps straight up with one force impulse when Space or the left mouse
 * button is pressed while grounded, unless the mouse ray hits a GameCloseButton. Update flags a
 * fall once vertical velocity turns negative, marks the frog scared after falling longer than
 * fallingAnimThreshold, and ends the game through mainScript.die() if a scared frog drops below y
 * = -12. Landing while falling regrounds the frog on a Platform, and a final platform ends the
 * level. Sign triggers award points, and the camera follows the frog's height, never going below
 * 0.
 */
using DG.Tweening;
using EduUtils.Audio;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Games;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Scores;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Sound;

public class FrogJumper : MonoBehaviour {

	public FrogJumperLevelManager mainScript;

	public event UnityAction FrogJumperLevelDone;
	public float jumpForce;
	public ParticleSystemCleaner goodEffectPrefab;
	public Animator animator;
	public bool falling, jumping, scared, dead;
	public Camera mainCamera;
	public GameObject starsPrefab;

	private Rigidbody2D body;
	public bool grounded=true;
	public float fallingAnimThreshold=0.5f;
	private float fallStarted;
	private Vector3 cameraPos;
	public int singPointsToGive = 15;
	private bool isEnd;

	void Awake () {
		body = GetComponent<Rigidbody2D>();
		animator.Play("idle");
	}

	private bool checkHit(RaycastHit2D hit) {
		return hit.collider != null;
	}

	void Update() {

		if (isEnd) {
			return;
		}
		// The close-button ray is cast for Space presses too, using the current mouse position.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
			if (grounded) {
				bool isOverCloseButton = false;
				Vector3 mousePosition = EDUCam.Instance.mousePosition;
				Ray ray = Camera.main.ScreenPointToRay(mousePosition);
				RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

				if (this.checkHit(hit)) {
					GameCloseButton gcb = hit.collider.gameObject.GetComponent<GameCloseButton>();
					if (gcb != null) {
						isOverCloseButton = true;
					}
				}
				if (!isOverCloseButton) {
					this.Jump();
				}
			}
		}

		// The small negative tolerance keeps near-zero velocity from counting as a fall; falling
		// is set once per descent and cleared only on landing.
		if (body.velocity.y < -0.0001 && !falling) {
			Debug.Log("Setting falling to true because:"+body.velocity.y);
			animator.Play("land");
			jumping = false;
			falling = true;
			fallStarted = Time.time;
		}

		if (falling) {
			if (Time.time-fallStarted>fallingAnimThreshold && !scared) {
				scared = true;
			}
			if (scared && !dead) {
				if (transform.position.y < -12 ) {
					body.isKinematic = true;
					dead = true;
					isEnd = true;
					Debug.Log("End game bad!");
					mainScript.die();
				}
			}
		}

		// Camera x is fixed at 0 and y follows the frog but is clamped at 0, so the view never
		// scrolls below the start.
		cameraPos = new Vector3(0, transform.position.y, mainCamera.transform.position.z);
		if (cameraPos.y < 0) {
			cameraPos.y = 0;
		}
		mainCamera.transform.position = cameraPos;
	}

	public void OnCollisionEnter2D(Collision2D col) {
		// Collisions count only while falling, so contact during the rise leaves grounded false;
		// the collided object must carry a Platform component.
		if (falling) {
			grounded = true;
			Debug.Log("stoped falling at:"+Time.time+" because:"+col.gameObject.name);
			falling=false;
			scared=false;
			Platform platform =col.gameObject.GetComponent<Platform>();
			platform.addPlayer(this);
			
			
			if (platform.isFinal) {
				mainScript.sManager.Play(mainScript.goodFXClip);
				body.isKinematic = true;
				dead = true;
				isEnd = true;
				Debug.Log("Change level!");
				Instantiate(goodEffectPrefab, transform.position, Quaternion.identity);
				this.LevelDone();
			}
		}
	}

	public void OnTriggerEnter2D(Collider2D trigger) {
		if (trigger.name.StartsWith("signs")) {
			mainScript.points+=singPointsToGive;
			Debug.Log("points: " + mainScript.points);
			// The bonus fraction is the award divided by 100, e.g. 15 points gives 0.15.
			mainScript.starAndPoints.IncreasePoints(mainScript.points, singPointsToGive/100f);
			Instantiate(starsPrefab, trigger.transform.position, Quaternion.identity);
			mainScript.sManager.Play(mainScript.goodFXClip);
			Destroy(trigger.gameObject);
		}
	}

	private void Jump() {
		grounded = false;
		animator.enabled = true;
		animator.Play("jump");
		jumping=true;
		mainScript.sManager.Play(this.mainScript.jumpFXClip);
		addJumpForce();
	}

	private void addJumpForce() {
		// Clearing the parent first makes the frog move in world space instead of following
		// whatever it was attached to.
		transform.parent = null;
		//Jump the character!
		body.AddForce(new Vector2(0, jumpForce));
	}

	//animation events
	public void logAnim(string anim) {

	}

	public void doneLand() {
		animator.Play("idle");
	}

	private void LevelDone() {
		if (FrogJumperLevelDone != null) {
			FrogJumperLevelDone();
		}
	}
}
