using EduUtils.Interface;

public class DetectiveGameBaseClass : MainGameScript {
	public int points;
	public int MinimumGoodPointsThreshold = 50;

	// a good end when the points reach the threshold
	public void die() {
		die(points >= MinimumGoodPointsThreshold ? 1 : 0);
	}
}
