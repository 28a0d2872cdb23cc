// Stand-in for the Unity engine (UnityEngine): objects, components and the transform tree,
// enough for the game's scripts to run from the console host. Not Unity's own code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) {} }

	public class Object {
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>
		/// Only GameObjects can be cloned in this stub, while Unity's Instantiate also clones
		/// components and other objects.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Engine.Clone((GameObject)(Object)original); }
		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj as GameObject, t); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		/// <summary>
		/// A component argument fails this cast in the stub, whereas Unity also accepts a component
		/// and keeps its GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { ((GameObject)obj).keep = true; }
		public static Object FindObjectOfType(Type type) {
			foreach (var go in Engine.Live()) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, prefab;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			// Every GameObject starts with a RectTransform in this stub, while Unity gives a plain
			// Transform to objects not made for UI.
			Attach(new RectTransform());
			Engine.Created(this);
		}
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { activeSelf = value; }
		internal Component Attach(Component c) { c.go = this; components.Add(c); return c; }
		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type, true)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default(T);
		}
		public T[] GetComponents<T>() { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<T>(components)); }
		public T GetComponentInParent<T>() {
			for (var t = transform; t != null; t = t.parent) {
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public void Invoke(string methodName, float time) {
			Engine.Schedule(time, 0f, () => Engine.Send(this, methodName), this, methodName);
		}
		public void CancelInvoke(string methodName) { Engine.Cancel(this, methodName); }
	}

	/// <summary>Position = parent position + parent scale × localPosition; rotation is kept, not applied.</summary>
	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		Transform _parent;
		readonly List<Transform> _children = new List<Transform>();

		public Transform parent { get { return _parent; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(_children).GetEnumerator(); }

		public Vector3 lossyScale {
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set { localPosition = _parent == null ? value : Vector3.Unscale(value - _parent.position, _parent.lossyScale); }
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			var world = position;
			if (_parent != null) _parent._children.Remove(this);
			_parent = parent;
			if (parent != null) parent._children.Add(this);
			if (worldPositionStays) position = world;
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetSiblingIndex(int index) {
			if (_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
	}
}
