/*
 * Drives a fan's animation, particles and looping sound from isRuning. Update acts only when the
 * flag differs from the last value it saw: a change to true starts the fan and a change to false
 * stops it.
 */
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.UI;
using EduUtils.Main;
using EduUtils.Events;
using EduUtils.Events.MouseEvents;
using EduUtils.Interface;
using EduUtils.Runtime;
using EduUtils.Sound;
using EduUtils.Scene;

public class TurtleFanControler : MonoBehaviour
{
	public FloatMyTurtleGame mainScript;
	public ParticleSystem effect;
	public Animator animControler;
	public bool isRuning;
	
	private bool oldState;
	private EduUtils.Sound.AudibleSound fanSound;

	private void Update()
	{
		if (isRuning != oldState)
		{
			oldState = isRuning;
			if (isRuning)
			{
				animControler.Play("fanstart",0);
				effect.Play();
				if (fanSound == null)
				{
					// The first start gets the sound from the sound manager; later starts replay
					// that same sound.
					fanSound = mainScript.sManager.Play(mainScript.fanFXClip);
				}
				else if (!fanSound.isPlaying)
				{
					fanSound.Play();
				}
				fanSound.loop = true;
			}
			else
			{
				animControler.Play("fanstop",0);
				if (fanSound != null && fanSound.isPlaying)
				{
					fanSound.Stop();
				}
			}
		}
	}

	private void MidAnim()
	{
		//if no turtle is passing
		if (!isRuning)
		{
			animControler.Play("fanstop", 0);
			if (fanSound != null && fanSound.isPlaying)
			{
				fanSound.Stop();
			}
		}
	}
	
	private void EndAnim()
	{
		// Clearing the flag makes the next Update see a change, so it plays "fanstop" and stops
		// the sound.
		isRuning = false;
		effect.Stop();
		effect.Clear();
	}
}
