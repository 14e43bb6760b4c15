/*
 * Plays a one-time checkpoint effect. The first trigger entry by an object whose name contains
 * "suri" or "tes" spawns the effect prefab here and plays the main script's pickup sound.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;

public class CheckPointController : MonoBehaviour
{
	public PlatformRunning mainScript;
	public ParticleSystemCleaner checkpointEffectPrefab;

	private bool effectAlreadyDone = false;

	void OnTriggerEnter2D(Collider2D other)
	{
		if(effectAlreadyDone)
			return;

		if(other.gameObject.name.Contains("suri") || other.gameObject.name.Contains("tes"))
		{
			Instantiate(checkpointEffectPrefab, transform.position, Quaternion.identity);
			effectAlreadyDone = true;
			mainScript.sManager.Play(mainScript.pickupFXClip);
		}

	}
}
