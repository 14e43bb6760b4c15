/*
 * Holds an element's grid cell and whether it has scored.
 */
using UnityEngine;

public class ElementController : MonoBehaviour {
	public int xCoord;
	public int yCoord;
	public bool pointsGiven = false;
}
