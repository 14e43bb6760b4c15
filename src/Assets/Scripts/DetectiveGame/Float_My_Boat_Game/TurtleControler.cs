/*
 * Moves the turtle along x at moveSpeed units per second, right or left depending on goingRight,
 * and skips any step that would reach minX or maxX.
 */
using UnityEngine;
using EduUtils.Visual ;

public class TurtleControler : MonoBehaviour {
	public float moveSpeed = 2f;
	
	public bool goingRight;
	
	public float minX;
	public float maxX;
	
	public ObjectSequence word;
	
	public GameObject[] heads;
	
	void Start() {
		foreach(GameObject obj in heads) {
			obj.SetActive(false);
		}
		
		// Head 0 is the neutral face that the game scripts restore.
		heads[0].SetActive(true);
	}
	
	void Update () {
		float amountToMove = moveSpeed * Time.deltaTime;
		
		if(goingRight) {
			Vector3 v = transform.position;
			v.x += amountToMove;
			
			if(v.x < maxX)
				transform.position = v;
			
		} else {
			Vector3 v = transform.position;
			v.x -= amountToMove;
			
			if(v.x > minX)
				transform.position = v;
		}
	}
}
