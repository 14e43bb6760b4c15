// Working replacement of the maker's EduUtils library: the game's end, the flappy character, array and
// launch helpers. Only the members the games call; namespaces that hold nothing else are declared here.
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Interface {

	public class MainGameScript : MonoBehaviour {
		public bool gameIsDead;
		public int result;

		// Ends the game with its result.
		public void die(int result) {
			if (gameIsDead) return;
			gameIsDead = true;
			this.result = result;
			Debug.Log("die(" + result + ")");
		}
	}
}

namespace EduUtils.Characters {

	// Flies right, flaps up on a click or space and falls otherwise; still while dead.
	public class FlappyChar : MonoBehaviour {
		public float speed = 3;
		public float flapSpeed = 5;
		private bool isDead;
		private float fall;

		public bool dead {
			get { return isDead; }
			set {
				isDead = value;
				fall = 0;
			}
		}

		private void Update() {
			if (dead) return;
			fall += Physics2D.gravity.y * Time.deltaTime;
			if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space)) fall = flapSpeed;
			transform.position += new Vector3(speed, fall) * Time.deltaTime;
		}
	}
}

namespace EduUtils.Common {

	public static class ArrayUtils {
		public static void randomizeList<T>(ref List<T> list) {
			for (int i = list.Count - 1; i > 0; i--) {
				int k = Random.Range(0, i + 1);
				T item = list[i];
				list[i] = list[k];
				list[k] = item;
			}
		}
	}
}

namespace EduUtils {

	public static class Geom {
		// Sends the object's body from `from` through `to`, covering that distance in the given seconds.
		public static void launchObj(GameObject obj, Vector3 from, Vector3 to, float seconds) {
			obj.GetComponent<Rigidbody2D>().velocity = (to - from) / seconds;
		}
	}
}

namespace EduUtils.Main { public class MainScript : MonoBehaviour { } }
namespace EduUtils.Runtime { internal class Namespace { } }
namespace EduUtils.Scores { internal class Namespace { } }
namespace EduUtils.Scene { internal class Namespace { } }
namespace EduUtils.Scene.CardLoader { internal class Namespace { } }
namespace EduUtils.ServerRequest { internal class Namespace { } }
namespace EduUtils.Cache { internal class Namespace { } }
namespace EduUtils.Level { internal class Namespace { } }
namespace EduUtils.Helpers { internal class Namespace { } }
namespace EduUtils.Games { internal class Namespace { } }
namespace EduUtils.Audio { internal class Namespace { } }
namespace EduUtils.Actions { internal class Namespace { } }
