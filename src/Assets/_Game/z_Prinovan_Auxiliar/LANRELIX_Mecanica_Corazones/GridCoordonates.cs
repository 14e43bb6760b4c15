/*
 * Stores an object's grid row (xCoord) and column (yCoord) for PolarBearGame.
 */
using UnityEngine;

public class GridCoordonates : MonoBehaviour {

	public int xCoord;
	public int yCoord;

}
