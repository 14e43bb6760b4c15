// Stand-in for the Unity engine (UnityEngine): camera, animator, particles, sprites and sounds kept as
// plain state; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {

	// Screen and world coordinates are the same, so a click lands on the object it names.
	public class Camera : Behaviour {
		public static Camera main {
			get {
				Camera[] cameras = FindObjectsOfType<Camera>();
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
	}

	public class Animator : Behaviour {
		private string state;
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void Play(string stateName, int layer = -1) { state = stateName; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	// Plays for its duration from Awake or Play.
	public class ParticleSystem : Component {
		public float duration = 1;
		private float end = -1;

		public bool isPlaying { get { return Time.time < end; } }

		private void Awake() { Play(); }
		public void Play() { end = Time.time + duration; }
		public void Stop() { end = -1; }
		public void Clear() { }
	}

	public class SpriteRenderer : Component {
		public bool enabled = true;
		public Color color = Color.white;
		public string sortingLayerName = "Default";
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}
}
