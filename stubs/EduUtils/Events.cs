// Working replacement of the maker's EduUtils library (EduUtils.Events): mouse, keyboard and collider
// events, and the GameObject and Transform helpers. Only the members the games call.
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;

namespace EduUtils.Events {

	public enum MouseEventType { DOWN, UP, CLICK, PRESSED, MouseDown = DOWN, MOUSE_DOWN = DOWN, MouseUp = UP }

	internal interface IMouseTarget {
		Collider2D Collider { get; }
		void Send(MouseEventType type);
	}

	public class GenericMouseEvent<T> : MonoBehaviour, IMouseTarget {
		public delegate void MouseDelegate(T target, MouseEventType type);
		public event MouseDelegate MouseEvent;

		protected Collider2D spriteCollider;
		protected T actualTarget;

		protected virtual void Awake() {
			if (MouseEventProccessor.Instance == null) {
				MouseEventProccessor.createInstance();
			}
			spriteCollider = GetComponent<Collider2D>();
			actualTarget = gameObject is T ? (T)(object)gameObject : GetComponent<T>();
		}

		Collider2D IMouseTarget.Collider { get { return spriteCollider; } }

		void IMouseTarget.Send(MouseEventType type) {
			if (MouseEvent != null) MouseEvent(actualTarget, type);
		}
	}

	public class MouseEventSystem : GenericMouseEvent<GameObject> { }

	public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence> { }

	// Sends DOWN when the button goes down over an object's collider, UP when it goes up there, CLICK on an
	// UP over the object that had the DOWN and, with captureMouseMouveEvents, PRESSED while held over it.
	public class MouseEventProccessor : MonoBehaviour {
		public static MouseEventProccessor Instance { get; private set; }

		public bool captureMouseMouveEvents;
		private List<IMouseTarget> pressed = new List<IMouseTarget>();

		public static void createInstance() {
			Instance = new GameObject("MouseEventProccessor").AddComponent<MouseEventProccessor>();
		}

		private void Update() {
			Vector3 mouse = Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
			List<IMouseTarget> over = new List<IMouseTarget>();
			foreach (MonoBehaviour mb in FindObjectsOfType<MonoBehaviour>()) {
				IMouseTarget target = mb as IMouseTarget;
				if (target != null && mb.enabled && target.Collider != null && target.Collider.enabled && target.Collider.OverlapPoint(mouse)) over.Add(target);
			}
			if (Input.GetMouseButtonDown(0)) {
				pressed = over;
				foreach (IMouseTarget t in over) t.Send(MouseEventType.DOWN);
			} else if (Input.GetMouseButtonUp(0)) {
				foreach (IMouseTarget t in over) {
					t.Send(MouseEventType.UP);
					if (pressed.Contains(t)) t.Send(MouseEventType.CLICK);
				}
				pressed = new List<IMouseTarget>();
			} else if (Input.GetMouseButton(0) && captureMouseMouveEvents) {
				foreach (IMouseTarget t in over) t.Send(MouseEventType.PRESSED);
			}
		}
	}

	public enum KeyboardEventType { PRESSED, RELEASED }

	// PRESSED on key down, RELEASED on key up; a mapped key reports as the key it maps to.
	public class KeyboardEventSystem : MonoBehaviour {
		public delegate void KeyBoardDelegate(KeyboardEventType keyboardEventType, KeyCode keyCode);
		public event KeyBoardDelegate KeyBoardEvent;

		private Dictionary<KeyCode, KeyCode> keys = new Dictionary<KeyCode, KeyCode>();

		public void addKey(KeyCode key) { keys[key] = key; }
		public void addMap(KeyCode from, KeyCode to) { keys[from] = to; }

		private void Update() {
			foreach (KeyValuePair<KeyCode, KeyCode> key in new List<KeyValuePair<KeyCode, KeyCode>>(keys)) {
				if (KeyBoardEvent == null) return;
				if (Input.GetKeyDown(key.Key)) KeyBoardEvent(KeyboardEventType.PRESSED, key.Value);
				if (Input.GetKeyUp(key.Key)) KeyBoardEvent(KeyboardEventType.RELEASED, key.Value);
			}
		}
	}

	public class ColliderEventSystem : MonoBehaviour {
		public delegate void ColliderDelegate(ColliderEventSystem eventTarget, Collider2D other);
		public event ColliderDelegate TriggerEntered;
		public event ColliderDelegate ColliderEntered;

		private void OnTriggerEnter2D(Collider2D other) {
			if (TriggerEntered != null) TriggerEntered(this, other);
		}

		private void OnCollisionEnter2D(Collision2D collision) {
			if (ColliderEntered != null) ColliderEntered(this, collision.collider);
		}
	}

	public static class GameObjectExtensions {
		public static T GetOrAddComponent<T>(this GameObject go) where T : Component {
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		// Turns the transform about z so that its up axis points at the target.
		public static void LookAt2D(this Transform transform, Transform target) { transform.LookAt2D(target.position); }

		public static void LookAt2D(this Transform transform, Vector3 target) {
			Vector3 dir = target - transform.position;
			transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90, Vector3.forward);
		}
	}
}

namespace EduUtils.Events.MouseEvents { internal class Namespace { } }
