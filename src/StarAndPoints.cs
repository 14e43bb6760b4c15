/*
 * Points are replaced with the passed total, while the star fill is added to or taken from.
 */
using UnityEngine;

public class StarAndPoints : MonoBehaviour {
	public int points;
	public float starFill;

	public void IncreasePoints(int points, float fill) {
		this.points = points;
		starFill += fill;
	}

	public void DecreasePoints(int points, float fill) {
		this.points = points;
		starFill -= fill;
	}
}
