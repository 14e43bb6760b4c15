using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;

public class PlatformColAndAnim : MonoBehaviour
{
	public PlatformRunning mainReference;
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// check if i am a barrel
		if(gameObject.name.Contains("barrel"))
		{
			// check if i collided with the player
			if(other.gameObject.name.Contains("suri") || other.gameObject.name.Contains("tes"))
			{
				Debug.Log(gameObject.name);
				// The hit is reported only when this object is a barrel and the other object's
				// name passes the player checks.
				mainReference.hitBarrel(this.gameObject);
			}
		}
	}
}
