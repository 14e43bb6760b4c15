using UnityEngine;
using DG.Tweening;

public class Platform : MonoBehaviour {
	
	public bool isFinal; //ends game
	
	// Moving platform and its speed !
	public bool isMoving;
	public float minX;
	public float maxX;
	public float speed;
	
	private int state;
	
	public void Start () { // if its moving animate speed !
		if(isMoving) {
			// Starting at minX with state 0 makes the first leg head towards maxX.
			transform.position = new Vector3(minX, transform.position.y);
			animate();
		}
	}
	
	private void animate() { // Flower will go left and right
		Vector3 targetPos;
		
		if(state == 0) {
			targetPos = new Vector3(maxX, transform.position.y);
			state = 1;
		} else {
			targetPos = new Vector3(minX, transform.position.y);
			state = 0;
		}
		
		// Each leg's OnComplete calls animate again, so the platform swings between minX and maxX
		// forever. Speed is the duration of one leg in seconds, not a velocity.
		transform.DOMove(targetPos, speed).SetEase(Ease.Linear).OnComplete(animate); // moves flower
	}
	
	public virtual void addPlayer(FrogJumper player){ // adds frog and makes platform parent. Read
		player.transform.parent = transform;
	}
}
