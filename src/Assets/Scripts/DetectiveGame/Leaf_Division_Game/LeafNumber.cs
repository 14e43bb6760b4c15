/*
 * Shows numbers 0 to 99 with two digit slots: 0 hides both, 1 to 9 use only the second slot, and
 * 42 shows 4 then 2.
 */
using UnityEngine;
using EduUtils.Visual ;

public class LeafNumber : MonoBehaviour {
	public ObjectSequence[] numbers;
	public ObjectSequence background;
	
	public GameObject highlight;
	
	public int number;
	
	public void setNumber(int nr){
		// The value is stored before the range check, so a number over 99 is kept even though it
		// throws.
		number = nr;
		if(nr > 99) throw new System.Exception("Number to big!");
		
		if(nr == 0) {
			numbers[0].gameObject.SetActive(false);
			numbers[1].gameObject.SetActive(false);
			return;
		}
		
		if(nr < 10) {
			numbers[0].gameObject.SetActive(false);
			numbers[1].gameObject.SetActive(true);
			numbers[1].setCurrentChildIndex(nr);
			return; //if nr is big and smaller then 10 unhide the second array elements
		}
		
		char[] chars = nr.ToString().ToCharArray();
		
		for(int i = 0; i < chars.Length; i ++) { //from 86 and lower
			numbers[i].gameObject.SetActive(true);
			numbers[i].setCurrentChildIndex(int.Parse(chars[i] + ""));
		}
	}
}
