using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class MailShooterTests {
	private static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	// The number shown by three digits, -1 while they are hidden.
	private static int Number(string name) {
		Transform number = GameObject.Find(name).transform;
		int n = 0;
		// Digits are read hundreds first, so 1, 2, 3 give 123.
		for (int i = 0; i < 3; i++) {
			ObjectSequence digit = number.GetChild(i).GetComponent<ObjectSequence>();
			if (!digit.gameObject.activeSelf) return -1;
			n = n * 10 + int.Parse(digit.CurrentChild.name);
		}
		return n;
	}

	// The box of the cannon's number, counted from a box that shows its own.
	private static string RightBox() {
		int i = 0;
		while (Number("number" + i) < 0) i++;
		return "number" + (i + Number("cannonNumber") - Number("number" + i));
	}

	// Waits until the arrow points at the spot, then shoots with space.
	private static void ShootAt(Vector3 spot) {
		Vector3 cannon = At("cannon"), aim = spot - cannon;
		for (int i = 0; ; i++) {
			// The test fails if the arrow has not lined up within 600 frames.
			Assert.True(i < 600);
			if (GameObject.Find("arrow") != null) {
				Vector3 a = At("arrow") - cannon;
				// The cross product against the lengths is the sine of the angle. Below 0.03 the
				// arrow lies along the aim.
				if (Mathf.Abs(a.x * aim.y - a.y * aim.x) < 0.03f * a.magnitude * aim.magnitude) break;
			}
			Player.Wait(1 / 60f);
		}
		Player.Key(KeyCode.Space);
	}

	[Fact]
	public void RightBoxesThroughTheThreeLevelsEndGood() {
		MailShooter game = (MailShooter)Player.Start("MailShooter");
		bool bees = false;
		for (int shot = 0; shot < 30 && !Player.over; shot++) {
			ShootAt(At(RightBox()));
			bees |= GameObject.Find("bee(Clone)") != null;
			Player.Wait(1);
		}
		Assert.True(bees);
		Assert.NotNull(GameObject.Find("heart3"));
		// 117 points, 9 per right box over 13 boxes.
		Assert.Equal(9 * 13, game.points);
		Assert.Equal(1, game.result);
	}

	[Fact]
	public void AWallGivesTheLetterBackAndAWrongBoxCostsALife() {
		MailShooter game = (MailShooter)Player.Start("MailShooter");
		Vector3 start = At("letter");
		// Aiming straight up sends the letter into the wall.
		ShootAt(new Vector3(0, 10));
		Player.Wait(0.1f);
		Assert.True(At("letter").y > start.y + 2);
		// a second shot while the letter flies does nothing
		Player.Key(KeyCode.Space);
		Player.Wait(0.5f);
		Assert.Equal(start, At("letter"));
		Assert.NotNull(GameObject.Find("arrow"));
		Assert.NotNull(GameObject.Find("heart3"));
		// box 0 shows its number, so it is never the cannon's
		ShootAt(At("number0"));
		Player.Wait(1);
		Assert.Null(GameObject.Find("heart3"));
		Assert.Equal(0, game.points);
	}
}
