// Platform Course: the runner suri goes along the ground and over platforms, hits barrels, passes checkpoints.
using UnityEngine;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class PlatformRunningScene {
		public static MonoBehaviour Build() {
			PlatformRunning game = Obj("PlatformRunning").AddComponent<PlatformRunning>();
			game.pickupFX = Clip("pickupFX");
			GameObject suri = Obj("suri", null, -8, -3);
			Box(suri);
			// Body returns the Rigidbody2D whose velocity the runner's script sets each frame.
			game.suri = Body(suri, false);
			game.suriAnimator = suri.AddComponent<Animator>();
			suri.AddComponent<JumpDetect>().reference = game;
			// Centred at x 25 with width 70, the ground runs from -10 to 60, under the start at -8
			// and under both checkpoints.
			Box(Obj("ground", null, 25, -4), 70, 1);
			Box(Obj("platform1", null, 10, -1.75f), 4, 0.5f);
			Box(Obj("horik1", null, 18, -1.75f), 4, 0.5f);
			// Both checkpoints share this one effect prefab.
			ParticleSystemCleaner effect = Effect("checkpointEffect", 2);
			// Index i pairs barrel i + 1 with checkpoint i + 1: the first barrel at x -3 comes
			// before the first checkpoint at 3, and the second at 27 before the one at 32.
			float[] barrels = { -3, 27 }, checkpoints = { 3, 32 };
			for (int i = 0; i < 2; i++) {
				GameObject barrel = Obj("barrel" + (i + 1), null, barrels[i], -3);
				Box(barrel, 1, 1, true);
				barrel.AddComponent<PlatformColAndAnim>().mainReference = game;
				CheckPointController checkpoint = Obj("checkpoint" + (i + 1), null, checkpoints[i], -3).AddComponent<CheckPointController>();
				Box(checkpoint.gameObject, 3, 1, true);
				checkpoint.mainScript = game;
				checkpoint.checkpointEffectPrefab = effect;
			}
			return game;
		}
	}
}
