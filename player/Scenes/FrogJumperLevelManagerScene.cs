// Frog Jumper: level 1, the frog jumps up platforms to the final one and collects signs; level 2 matches
// each question symbol with its bottom symbol.
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Scenes.Scene;

namespace Scenes {

	public static class FrogJumperLevelManagerScene {
		public static MonoBehaviour Build() {
			FrogJumperLevelManager game = Obj("FrogJumperLevelManager").AddComponent<FrogJumperLevelManager>();
			game.bg = Clip("bg", 30);
			game.goodFX = Clip("goodFX");
			game.badFX = Clip("badFX");
			game.clickFX = Clip("clickFX");
			game.jumpFX = Clip("jumpFX");
			game.starAndPoints = Points();
			game.lifeHUD = Lives();
			game.mainCamera = Obj("Main Camera").AddComponent<Camera>();
			game.mainCamera.transform.position = new Vector3(0, 0, -10);
			game.mainCamera.gameObject.AddComponent<EDUCam>();
			Box(Obj("close", game.mainCamera.transform, 7, 4)).gameObject.AddComponent<GameCloseButton>();

			GameObject level1 = Obj("level1");
			// The first platform lies at y -3, 4 wide, moving between x -4 and 4, with 4 seconds a
			// way.
			Platform first = Platform(level1, "platform1", -3, 4, -4, 4, 4);
			// With minX equal to maxX this platform stays still.
			Platform(level1, "platform2", 0, 3, 0, 0, 0);
			Platform(level1, "platform3", 3, 5, -1, 1, 2);
			// Only the top platform, at y 6, is final.
			Platform(level1, "platform4", 6, 3, 0, 0, 0).isFinal = true;
			// The two signs are triggers at y 1.8 and 4.8, between the platform heights.
			Box(Obj("signs1", level1.transform, 0, 1.8f), 0.5f, 0.5f, true);
			Box(Obj("signs2", level1.transform, 0, 4.8f), 0.5f, 0.5f, true);
			// The frog starts as a child of the first platform, 0.75 above it.
			FrogJumper frog = Obj("frog", first.transform, 0, 0.75f).AddComponent<FrogJumper>();
			Box(frog.gameObject);
			Body(frog.gameObject, false);
			frog.animator = frog.gameObject.AddComponent<Animator>();
			frog.mainScript = game;
			frog.jumpForce = 450;
			frog.goodEffectPrefab = Effect("goodEffect");
			frog.starsPrefab = Effect("stars").gameObject;
			frog.mainCamera = game.mainCamera;
			game.frogJumperScript = frog;

			GameObject level2 = Obj("level2");
			FrogTextCorrecter correcter = level2.AddComponent<FrogTextCorrecter>();
			correcter.mainScript = game;
			// The second level reuses the frog's good effect.
			correcter.goodEffectPrefab = frog.goodEffectPrefab;
			string[] shapes = { "circle", "square", "triangle" };
			correcter.bottomSymbols = new GameObject[3];
			// The bottom symbols sit at x -3, 0 and 3 along y -3.
			for (int i = 0; i < 3; i++) correcter.bottomSymbols[i] = Symbol(shapes[i], level2, i * 3 - 3, -3);
			// Question 1 asks for a circle and a triangle, question 2 a square and a circle.
			string[][] asked = { new[] { "circle", "triangle" }, new[] { "square", "circle" } };
			correcter.questions = new GameObject[2];
			correcter.symbols = new MultiDimensionalGameObjectArray[2];
			for (int q = 0; q < 2; q++) {
				GameObject question = correcter.questions[q] = Obj("question" + (q + 1), level2.transform);
				correcter.symbols[q] = new MultiDimensionalGameObjectArray { elements = new GameObject[2] };
				for (int s = 0; s < 2; s++) {
					// Symbols take their question's number, as "circle1" or "circle2", so no name
					// clashes with a bottom symbol; they sit at x -2 and 2.
					GameObject symbol = correcter.symbols[q].elements[s] = Symbol(asked[q][s] + (q + 1), question, s * 4 - 2, 1);
					// Each asked symbol gets a hidden "done" child.
					Obj("done", symbol.transform).SetActive(false);
				}
				question.SetActive(false);
			}
			// The second level starts hidden, so only the first shows at the start.
			level2.SetActive(false);
			game.levels = new[] { level1, level2 };
			return game;
		}

		// a platform moves between minX and maxX when they differ, taking `speed` seconds a way
		private static Platform Platform(GameObject level, string name, float y, float width, float minX, float maxX, float speed) {
			Platform platform = Obj(name, level.transform, 0, y).AddComponent<Platform>();
			Box(platform.gameObject, width, 0.5f);
			// A platform moves only when its bounds differ.
			platform.isMoving = minX != maxX;
			platform.minX = minX;
			platform.maxX = maxX;
			platform.speed = speed;
			return platform;
		}

		private static GameObject Symbol(string name, GameObject parent, float x, float y) {
			ObjectSequence symbol = Seq(name, parent.transform, x, y, "normal", "selected");
			Box(symbol.gameObject);
			return symbol.gameObject;
		}
	}
}
