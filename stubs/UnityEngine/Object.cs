// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

		/// <summary>
		/// Only components are searched, so asking for GameObject gives an empty array here, unlike
		/// Unity.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (Component c in Engine.components.ToArray()) {
				if (c is T && !c.destroyed && c.gameObject.activeInHierarchy) found.Add((T)(Object)c);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		// Copies the object tree with every component; references into the copied tree point at the copies.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Engine.hold++;
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			}
			Engine.hold--;
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeSelf) Engine.Awaken(copy);
			return (T)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (!(c is Transform) && !c.destroyed) map[c] = copy.Attach(c.GetType());
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		// The fields Unity serializes: public or [SerializeField], not [NonSerialized].
		internal static List<FieldInfo> SerializedFields(Type type) {
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly) fields.Add(f);
				}
			}
			return fields;
		}

		private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in SerializedFields(type)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value == null) return null;
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null)) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			if (type.IsArray) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && type.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsClass && type.IsSerializable && type != typeof(string)) {
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, type, map);
				return copy;
			}
			// Any other object, such as a dictionary or a class without [Serializable], is shared
			// between the original and the copy here. Unity does not serialize such fields, so a
			// Unity clone keeps whatever its own construction set.
			return value;
		}
	}

	public class GameObject : Object {
		internal bool active = true;
		internal List<Component> components = new List<Component>();
		private Transform ownTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			ownTransform = (Transform)Attach(typeof(Transform));
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			if (value) {
				Engine.Awaken(this);
			} else {
				// the body leaves the simulation, as Unity does
				Rigidbody2D body = GetComponent<Rigidbody2D>();
				if (body != null) body.velocity = Vector2.zero;
			}
		}

		public T AddComponent<T>() where T : Component {
			Component c = Attach(typeof(T));
			if (activeInHierarchy) Engine.Awaken(this);
			return (T)c;
		}

		internal Component Attach(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			// as in Unity, serialized arrays, lists and classes are never null
			foreach (FieldInfo f in SerializedFields(type)) {
				Type ft = f.FieldType;
				if (f.GetValue(c) != null || typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)) continue;
				if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsClass && ft.IsSerializable && ft != typeof(string)) f.SetValue(c, Activator.CreateInstance(ft, true));
			}
			c.owner = this;
			components.Add(c);
			Engine.components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>
		/// The name is compared whole, so a name containing '/' matches nothing here, where Unity
		/// reads it as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.objects) {
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject owner;
		internal bool awakened;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Transform : Component {
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		private Vector3 localPos;
		private Quaternion localRot = Quaternion.identity;
		private Vector3 localScl = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// As with GameObject.Find, a '/' path is not followed here, unlike Unity. Only direct
		/// children are compared.
		/// </summary>
		public Transform Find(string name) {
			return children.Find(c => c.name == name);
		}

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScl = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
			}
			if (newParent != null && gameObject.activeInHierarchy) Engine.Awaken(gameObject);
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>
		/// Scales are multiplied component by component and rotation is ignored. Under a rotated
		/// parent with non-uniform scale, this value and TransformPoint therefore differ from
		/// Unity, which uses the full matrix.
		/// </summary>
		public Vector3 lossyScale {
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
		}

		private static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class PropertyAttribute : Attribute { }
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.UI { internal class Namespace { } }
namespace UnityEngine.EventSystems { internal class Namespace { } }
namespace UnityEngine.SceneManagement { internal class Namespace { } }
