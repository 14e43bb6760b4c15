// Stand-in for the Unity engine (UnityEngine): the frame loop that the host runs, messages, invokes,
// coroutines, time, input and the log. A frame is 1/60 s of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		private class Timer { public MonoBehaviour owner; public MethodInfo method; public float time, repeat; }
		private class Routine { public MonoBehaviour owner; public IEnumerator body; public float wake; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Object> destroyQueue = new List<Object>();
		private static List<Timer> timers = new List<Timer>();
		private static List<Routine> routines = new List<Routine>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int hold;
		private static bool loading;
		private static int frame;

		public static List<GameObject> roots { get { return objects.FindAll(go => go.transform.parent == null); } }

		// Clears the scene; the objects made until the next frame are the scene, and wake at that frame.
		public static void Reset() {
			foreach (Component c in components) c.destroyed = true;
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			timers.Clear();
			routines.Clear();
			Physics2D.contacts.Clear();
			Input.Reset();
			frame = 0;
			Time.time = 0;
			loading = true;
		}

		public static void Frame() {
			if (loading) {
				loading = false;
				foreach (GameObject go in roots) Awaken(go);
			}
			frame++;
			Time.time = frame / 60f;
			Input.NextFrame();
			for (bool any = true; any; ) {
				any = false;
				foreach (Component c in components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.started && mb.awakened && Live(mb)) {
						mb.started = true;
						any = true;
						Send(mb, "Start");
					}
				}
			}
			Physics2D.Step();
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.started && Live(mb)) Send(mb, "Update");
			}
			RunTimers();
			Flush();
		}

		private static bool Live(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Awaken(GameObject go) {
			if (loading || hold > 0 || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				if (!c.awakened && !c.destroyed) {
					c.awakened = true;
					Send(c, "Awake");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
		}

		// Messages are found by name on the concrete type or its bases, private or not.
		internal static MethodInfo Method(Type type, string name, int args) {
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == args) found = m;
				}
			}
			return methods[key] = found;
		}

		internal static void Send(Component c, string message, params object[] args) {
			MethodInfo m = Method(c.GetType(), message, args.Length);
			if (m != null) Call(() => m.Invoke(c, args));
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		private static bool Call(Action action) {
			try {
				action();
				return true;
			} catch (Exception e) {
				Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
				return false;
			}
		}

		internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat) {
			timers.Add(new Timer { owner = owner, method = Method(owner.GetType(), method, 0), time = Time.time + delay, repeat = repeat });
		}

		internal static void CancelTimers(MonoBehaviour owner) { timers.RemoveAll(t => t.owner == owner); }

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
			return new Coroutine();
		}

		internal static void StopRoutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == owner); }

		private static bool Step(Routine r) {
			bool more = false;
			Call(() => more = r.body.MoveNext());
			if (!more) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.wake = Time.time + (wait != null ? wait.seconds : 1 / 120f);
			return true;
		}

		private static void RunTimers() {
			foreach (Timer t in timers.ToArray()) {
				if (!timers.Contains(t) || t.time > Time.time + 1e-4f) continue;
				if (t.owner.destroyed) {
					timers.Remove(t);
					continue;
				}
				if (t.repeat > 0) t.time += t.repeat; else timers.Remove(t);
				Call(() => t.method.Invoke(t.owner, null));
			}
			foreach (Routine r in routines.ToArray()) {
				if (!routines.Contains(r) || r.wake > Time.time + 1e-4f) continue;
				// A routine is dropped here only when its owner is destroyed, so it keeps running
				// while its object is inactive, unlike Unity, which stops coroutines when the
				// object is deactivated.
				if (r.owner.destroyed || !Step(r)) routines.Remove(r);
			}
		}

		// Destroyed objects go at the end of the frame, with OnDestroy.
		private static void Flush() {
			while (destroyQueue.Count > 0) {
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				List<Component> dying = new List<Component>();
				foreach (Object o in queue) {
					GameObject go = o as GameObject;
					if (o == null) continue;
					if (go == null) {
						dying.Add((Component)o);
						continue;
					}
					if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
					Collect(go, dying);
				}
				foreach (Component c in dying) {
					if (c.awakened) Send(c, "OnDestroy");
				}
				foreach (Component c in dying) {
					c.destroyed = true;
					c.gameObject.components.Remove(c);
					if (c is Transform) c.gameObject.destroyed = true;
				}
				components.RemoveAll(c => c.destroyed);
				objects.RemoveAll(go => go.destroyed);
			}
		}

		private static void Collect(GameObject go, List<Component> dying) {
			dying.AddRange(go.components);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, dying);
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time) { Engine.AddTimer(this, methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddTimer(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelTimers(this); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopRoutines(this); }
	}

	public class Coroutine { }

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1 / 60f; } }
	}

	public static class Debug {
		/// <summary>
		/// Log, LogWarning and LogError all just print the message with no level marked, unlike
		/// Unity's console.
		/// </summary>
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow, W, A, S, D, Space }

	// The host sets what is held; GetKeyDown and GetMouseButtonDown are true for the one frame of the change.
	public static class Input {
		private static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		private static bool mouseHeld, mouseNow, mouseBefore;

		public static Vector3 mousePosition { get; set; }

		public static void SetKey(KeyCode key, bool down) {
			if (down) held.Add(key); else held.Remove(key);
		}

		public static void SetMouseButton(bool down) { mouseHeld = down; }

		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
		/// <summary>
		/// The button index is ignored and only one mouse button is tracked, unlike Unity, which
		/// reads buttons 0, 1 and 2 apart.
		/// </summary>
		public static bool GetMouseButton(int button) { return mouseNow; }
		public static bool GetMouseButtonDown(int button) { return mouseNow && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return !mouseNow && mouseBefore; }

		internal static void NextFrame() {
			before = now;
			now = new HashSet<KeyCode>(held);
			mouseBefore = mouseNow;
			mouseNow = mouseHeld;
		}

		internal static void Reset() {
			held.Clear();
			now.Clear();
			before.Clear();
			mouseHeld = mouseNow = mouseBefore = false;
			mousePosition = Vector3.zero;
		}
	}
}
