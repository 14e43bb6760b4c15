using UnityEngine;
using EduUtils.Sound;

public class PlatformRunning : MonoBehaviour {
	[HideInInspector]
	public SoundManager sManager;
	[HideInInspector]
	public SoundClip pickupFXClip;

	public void backToWalk() {
	}

	public void hitBarrel(GameObject barrel) {
	}
}
