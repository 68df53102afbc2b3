// Stand-in for the Unity engine: not Unity's code. Objects, components and game objects with the
// members the game calls, behaving as Unity documents them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static implicit operator bool(Object o) { return !isNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object o) { if (!isNull(o)) Engine.pendingDestroy.Add(o); }
		public static void DestroyImmediate(Object o) { if (!isNull(o)) Engine.destroyNow(o); }

		/// <summary>Copies a game object with its children and components; references inside the copy
		/// point at the copy.</summary>
		public static Object Instantiate(Object original)
		{
			// Only a GameObject or Component can be copied here: any other Object fails the cast,
			// while Unity copies any Object, such as a material.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Engine.cloneTree(source, null, map);
			foreach (Object o in map.Values) Engine.remapFields(o, map);
			Engine.awakeTree(copy);
			return original is GameObject ? copy : map[original];
		}

		internal Object shallowCopy() { return (Object)MemberwiseClone(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Animation animation { get { return go.GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return go.GetComponent<ParticleEmitter>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal long order;
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.go = this;
			components.Add(ownTransform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value && activeInHierarchy) Engine.awakeTree(this);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return (T)c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T && !c.destroyed) found.Add((T)c);
			}
			return found.ToArray();
		}

		/// <summary>Awake runs at once on an active object; null public arrays, lists and strings
		/// are given empty values, as Unity's serializer does.</summary>
		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.go = this;
			components.Add(c);
			fillSerialized(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !asset) {
				Engine.register(mb);
				if (activeInHierarchy) Engine.awake(mb);
			}
			return c;
		}

		static void fillSerialized(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		/// <summary>Finds an active object by name.</summary>
		public static GameObject Find(string name)
		{
			// Compares whole names only; Unity also accepts a path such as parent/child, which
			// this loop treats as a plain name.
			foreach (GameObject g in Engine.objects) {
				if (g.name == name && g.activeInHierarchy) return g;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
