/*
 * Moves the runner at a fixed horizontal speed each frame; a click or Space starts a jump, and
 * further jumps stay blocked until backToWalk clears the flag and restores the walk animation.
 */
using UnityEngine;
using EduUtils.Sound;

public class PlatformRunning : MonoBehaviour {
	public AudioClip pickupFX;
	public Rigidbody2D suri;
	public Animator suriAnimator;
	public float speed = 2f;
	public float jumpForce = 350f;

	[HideInInspector]
	public SoundManager sManager;
	[HideInInspector]
	public SoundClip pickupFXClip;

	private bool jumping;

	void Start() {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		pickupFXClip = sManager.addSound(pickupFX, "SFX");
		suriAnimator.Play("walk");
	}

	void Update() {
		// Only x is set, so the vertical velocity from gravity and the jump force carries on.
		suri.velocity = new Vector2(speed, suri.velocity.y);
		if (!jumping && (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))) {
			jumping = true;
			suriAnimator.Play("jump");
			suri.AddForce(new Vector2(0, jumpForce));
		}
	}

	public void backToWalk() {
		jumping = false;
		suriAnimator.Play("walk");
	}

	public void hitBarrel(GameObject barrel) {
		Destroy(barrel);
	}
}
