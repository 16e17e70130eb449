// Stand-in for the Unity engine: GameObject (components, active state, layer, tag, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, kept;
		internal bool active = true;
		Transform _transform;
		string _name;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			_name = name;
			Engine.register(this);
			_transform = new Transform();
			attach(_transform);
		}

		public override string name { get { return _name; } set { _name = value; } }

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parentTransform)
					if (!t.gameObject.active) return false;
				return true;
			}
		}

		/// <summary>
		/// This matches the name only. Unity's GameObject.Find also treats a name that contains '/'
		/// as a path through the hierarchy, and this stub does not.
		/// </summary>
		public static GameObject Find(string name) { return Player.find(name); }

		internal static IEnumerable<GameObject> live { get { return Engine.liveObjects(); } }

		internal void attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			Engine.added(c);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			attach(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			if (activeInHierarchy)
				foreach (GameObject g in Engine.hierarchy(this, true))
					foreach (Component c in g.components)
						if (!c.destroyed && c is T t) found.Add(t);
			return found.ToArray();
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			if (!value && activeInHierarchy) Engine.deactivating(this);
			active = value;
			if (value && activeInHierarchy) Engine.activated(this);
		}

		internal void sendMessage(string method, object arg)
		{
			if (destroyed || prefab || !activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && b.enabled && !b.destroyed) Engine.send(b, method, arg);
		}
	}
}
