/*
 * Stores the row x and column y an object occupies on a grid.
 */
using UnityEngine;

public class GridCoords : MonoBehaviour {
	public int x, y;

}
