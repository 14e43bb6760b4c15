/*
 * Turns the hand one full turn clockwise over the given seconds, then raises StopwatchDone;
 * StopWatch kills the tween without completing it and resets the hand.
 */
using UnityEngine;
using DG.Tweening;

public class Stopwatch : MonoBehaviour {
	public Transform hand ;
	
	// Use this for initialization
	void Start () {
		StartWatch(10);
	}
	
	public void StartWatch(int seconds) {
		hand.DORotate(new Vector3(0,0,-360), seconds, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(doneTimer);
	}
	
	public void StopWatch() {
		hand.DOKill(false);
		hand.transform.eulerAngles = Vector3.zero;
	}
	
	//-------- Stopwatch Done event -----------
	public event UnityEngine.Events.UnityAction<Stopwatch> StopwatchDone;

	private void doneTimer() {
		if(StopwatchDone != null)
			StopwatchDone(this);
	}
}
