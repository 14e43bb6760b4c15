/*
 * Calls backToWalk on the referenced PlatformRunning whenever this collider touches an object
 * whose name lacks "horik".
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;

public class JumpDetect : MonoBehaviour
{
	public PlatformRunning reference;
	
	void OnCollisionEnter2D(Collision2D other)
	{
		if(!other.gameObject.name.Contains("horik"))
		{
			reference.backToWalk();
		}
	}
}
