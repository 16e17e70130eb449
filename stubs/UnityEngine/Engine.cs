// Stand-in for the Unity engine: the player loop (lifecycle messages, Invoke, coroutines, Destroy, Instantiate, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Component> held = new List<Component>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int holding;
		static Collider2D pressed;

		internal static void register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> liveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.prefab && !go.destroyed) yield return go;
		}

		internal static void added(Component c)
		{
			components.Add(c);
			if (c.owner.prefab) return;
			if (holding > 0) { c.waiting = true; held.Add(c); return; }
			if (c.owner.activeInHierarchy) awake(c);
		}

		internal static void build(Action make)
		{
			holding++;
			try { make(); }
			finally { release(); }
		}

		static void release()
		{
			if (--holding > 0) return;
			Component[] list = held.ToArray();
			held.Clear();
			foreach (Component c in list) c.waiting = false;
			foreach (Component c in list)
				if (!c.destroyed && !c.awoken && !c.owner.prefab && c.owner.activeInHierarchy) awake(c);
		}

		static void awake(Component c)
		{
			c.awoken = true;
			if (!(c is MonoBehaviour b)) return;
			send(b, "Awake", null);
			if (b.enabled && !b.destroyed && !b.on && b.owner.activeInHierarchy) enable(b);
		}

		static void enable(MonoBehaviour b) { b.on = true; send(b, "OnEnable", null); }

		static void disable(MonoBehaviour b) { b.on = false; send(b, "OnDisable", null); }

		internal static void makePrefab(GameObject root)
		{
			root.prefab = true;
			foreach (Transform child in root.transform.children) makePrefab(child.gameObject);
		}

		internal static List<GameObject> hierarchy(GameObject go, bool activeOnly)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform child in go.transform.children)
				if (!activeOnly || child.gameObject.activeSelf) list.AddRange(hierarchy(child.gameObject, activeOnly));
			return list;
		}

		internal static void activated(GameObject go)
		{
			if (go.prefab) return;
			foreach (GameObject g in hierarchy(go, true))
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed || c.waiting || !g.activeInHierarchy) continue;
					if (!c.awoken) awake(c);
					else if (c is MonoBehaviour b && b.enabled && !b.on) enable(b);
				}
		}

		internal static void deactivating(GameObject go)
		{
			if (go.prefab) return;
			foreach (GameObject g in hierarchy(go, true))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b)
					{
						stopAll(b);
						if (b.on) disable(b);
					}
		}

		internal static void enabledChanged(Behaviour be)
		{
			if (!(be is MonoBehaviour b) || !b.awoken || b.destroyed || !b.owner.activeInHierarchy) return;
			if (b.enabled && !b.on) enable(b);
			else if (!b.enabled && b.on) disable(b);
		}

		static MethodInfo find(Type type, string name)
		{
			if (!methods.TryGetValue(type, out Dictionary<string, MethodInfo> byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			if (byName.TryGetValue(name, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) { found = m; break; }
			byName[name] = found;
			return found;
		}

		static object call(MonoBehaviour b, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				report(e.InnerException ?? e);
				return null;
			}
		}

		static void report(Exception e)
		{
			string trace = e.StackTrace ?? "";
			int at = trace.IndexOf(" at ", StringComparison.Ordinal), end = trace.IndexOf('\n', at < 0 ? 0 : at);
			string where = at < 0 ? "" : " " + (end < 0 ? trace.Substring(at + 1) : trace.Substring(at + 1, end - at - 1)).Trim();
			Player.print(e.GetType().Name + ": " + e.Message + where);
		}

		internal static void send(MonoBehaviour b, string method, object arg)
		{
			MethodInfo m = find(b.GetType(), method);
			if (m != null && call(b, m, arg) is IEnumerator routine) startCoroutine(b, routine, null);
		}

		internal static void invoke(MonoBehaviour b, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = b, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void cancelInvoke(MonoBehaviour b, string method)
		{
			invocations.RemoveAll(i => i.owner == (object)b && (method == null || i.method == method));
		}

		internal static Coroutine startCoroutine(MonoBehaviour b, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!b.owner.activeInHierarchy)
			{
				Player.print("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = b, routine = routine, method = method };
			coroutines.Add(co);
			step(co);
			return co;
		}

		internal static Coroutine startCoroutine(MonoBehaviour b, string method, object value)
		{
			MethodInfo m = find(b.GetType(), method);
			if (m == null) { Player.print("Coroutine '" + method + "' couldn't be started!"); return null; }
			return startCoroutine(b, call(b, m, value) as IEnumerator, method);
		}

		internal static void stopCoroutines(MonoBehaviour b, string method, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)b && (method != null ? co.method == method : co.routine == routine)) co.done = true;
		}

		static void stopAll(MonoBehaviour b)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)b) co.done = true;
		}

		static void step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				report(e);
				co.done = true;
				return;
			}
			co.waitFor = co.routine.Current;
			co.frame = Time.frame + 1;
			if (co.waitFor is WaitForSeconds w) co.until = Time.time + w.seconds;
		}

		static bool ready(Coroutine co)
		{
			if (Time.frame < co.frame) return false;
			if (co.waitFor is WaitForSeconds) return Time.time >= co.until;
			if (co.waitFor is Coroutine child) return child.done;
			if (co.waitFor is AsyncOperation op) return op.done;
			// Any other yielded value, WaitForEndOfFrame included, resumes in the next frame's
			// coroutine pass; Unity resumes WaitForEndOfFrame at the end of the same frame.
			return true;
		}

		internal static T instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Only GameObjects and Components can be cloned here; Unity's Instantiate also copies
			// other objects, such as ScriptableObjects or materials.
			if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			build(() =>
			{
				List<Component> pairs = new List<Component>();
				GameObject clone = cloneObject(source, null, map, pairs);
				clone.name = source.name + "(Clone)";
				clone.transform.localPosition = source.transform.position;
				clone.transform.localRotation = source.transform.rotation;
				for (int i = 0; i < pairs.Count; i += 2) copyFields(pairs[i], pairs[i + 1], map);
				for (int i = 1; i < pairs.Count; i += 2) pairs[i].cloned();
			});
			return (T)map[original];
		}

		static GameObject cloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject dst = new GameObject(src.name);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.active = src.activeSelf;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			if (parent != null)
			{
				dst.transform.parentTransform = parent;
				parent.children.Add(dst.transform);
			}
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = n;
				pairs.Add(c);
				pairs.Add(n);
				dst.attach(n);
			}
			foreach (Transform child in src.transform.children.ToArray())
				if (!child.destroyed) cloneObject(child.gameObject, dst.transform, map, pairs);
			return dst;
		}

		static void copyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
			bool script = src is MonoBehaviour;
			Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && !serialized(f)) continue;
					f.SetValue(dst, copyValue(f.GetValue(src), map, script, 0));
				}
		}

		static bool serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return serializable(f.FieldType);
		}

		static bool serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object copyValue(object v, Dictionary<Object, Object> map, bool script, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(copyValue(a.GetValue(i), map, script, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) copy.Add(copyValue(e, map, script, depth));
				return copy;
			}
			if (!script || depth > 7 || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t)) return v;
			object n = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (serialized(f)) f.SetValue(n, copyValue(f.GetValue(v), map, script, depth + 1));
			return n;
		}

		internal static void destroyLater(Object obj)
		{
			// Destroying a Transform is silently ignored here; Unity refuses it too, but logs an
			// error.
			if (obj == null || obj is Transform || doomed.Contains(obj)) return;
			doomed.Add(obj);
		}

		internal static void keep(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.kept = true;
		}

		internal static GameObject nextFrame(string name, Action action)
		{
			GameObject go = new GameObject(name);
			keep(go);
			go.AddComponent<NextFrame>().action = action;
			return go;
		}

		static void destroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is Component c)
			{
				retire(new List<Component> { c });
				c.owner.components.Remove(c);
				return;
			}
			if (!(obj is GameObject go)) { obj.destroyed = true; return; }
			List<GameObject> list = hierarchy(go, false);
			List<Component> all = new List<Component>();
			foreach (GameObject g in list) all.AddRange(g.components);
			retire(all);
			foreach (GameObject g in list) g.destroyed = true;
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
		}

		static void retire(List<Component> list)
		{
			foreach (Component c in list)
				if (c is MonoBehaviour b && b.on && !b.destroyed) disable(b);
			foreach (Component c in list)
				if (c is MonoBehaviour b && b.awoken && !b.destroyed) send(b, "OnDestroy", null);
			foreach (Component c in list)
			{
				c.destroyed = true;
				if (c is MonoBehaviour b)
				{
					stopAll(b);
					cancelInvoke(b, null);
				}
			}
		}

		static void flush()
		{
			while (doomed.Count > 0)
			{
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list) destroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		internal static void loadLevel(string name, bool first)
		{
			foreach (GameObject go in liveObjects())
				if (go.transform.parentTransform == null && !go.kept) destroyNow(go);
			flush();
			Player.print("scene: " + name);
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0f;
			build(() => Player.buildScene?.Invoke(name));
			if (first) return;
			int index = Player.levels == null ? -1 : Array.IndexOf(Player.levels, name);
			foreach (GameObject go in liveObjects()) go.sendMessage("OnLevelWasLoaded", index);
		}

		static bool working(Behaviour b) { return b.enabled && !b.destroyed && !b.owner.prefab && b.owner.activeInHierarchy; }

		internal static IEnumerable<Camera> cameras()
		{
			List<Camera> list = new List<Camera>();
			foreach (Component c in components)
				if (c is Camera cam && working(cam)) list.Add(cam);
			list.Sort((a, b) => b.depth.CompareTo(a.depth));
			return list;
		}

		static Collider2D hit()
		{
			Collider2D best = null;
			float bestDepth = 0f, bestZ = 0f;
			foreach (Component c in components)
			{
				if (!(c is Collider2D col) || !working(col)) continue;
				Camera cam = Player.cameraFor(col.gameObject);
				if (cam == null || !col.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition))) continue;
				float z = col.transform.position.z;
				if (best == null || cam.depth > bestDepth || (cam.depth == bestDepth && z < bestZ)) { best = col; bestDepth = cam.depth; bestZ = z; }
			}
			return best;
		}

		/// <summary>
		/// Only OnMouseUpAsButton is sent, to the collider hit at both press and release. Unity
		/// also sends OnMouseDown, OnMouseUp, OnMouseDrag and the enter, over and exit messages.
		/// </summary>
		static void mouse()
		{
			if (Input.GetMouseButtonDown(0)) pressed = hit();
			if (!Input.GetMouseButtonUp(0)) return;
			Collider2D up = hit();
			if (up != null && up == pressed) up.gameObject.sendMessage("OnMouseUpAsButton", null);
			pressed = null;
		}

		/// <summary>
		/// Of the per-frame script messages only Start and Update are sent, and Physics2D gets the
		/// whole frame delta once. Unity also calls FixedUpdate and LateUpdate, and runs physics on
		/// a fixed timestep, zero or more steps per frame.
		/// </summary>
		internal static void frame(float dt)
		{
			Time.frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			Time.timeSinceLevelLoad += dt;
			Input.advance();
			Physics2D.simulate(dt);
			mouse();
			for (int i = 0; i < components.Count; i++)
				if (components[i] is MonoBehaviour b && b.on && !b.started && !b.destroyed)
				{
					b.started = true;
					send(b, "Start", null);
				}
			int count = components.Count;
			for (int i = 0; i < count; i++)
				if (components[i] is MonoBehaviour b && b.on && b.started && !b.destroyed) send(b, "Update", null);
			foreach (Invocation inv in invocations.ToArray())
			{
				if (inv.due > Time.time || !invocations.Contains(inv)) continue;
				if (inv.repeat > 0f) inv.due += inv.repeat;
				else invocations.Remove(inv);
				// A name that matches no method is skipped silently here, where Unity logs that
				// the invoked method couldn't be called.
				if (!inv.owner.destroyed) send(inv.owner, inv.method, null);
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed) co.done = true;
				else if (ready(co)) step(co);
			}
			coroutines.RemoveAll(co => co.done);
			flush();
			if (Application.pending == null) return;
			string level = Application.pending;
			AsyncOperation op = Application.pendingOperation;
			Application.pending = null;
			Application.pendingOperation = null;
			loadLevel(level, false);
			if (op != null) op.done = true;
		}
	}

	internal sealed class NextFrame : MonoBehaviour
	{
		internal Action action;

		private void Update()
		{
			Destroy(gameObject);
			action();
		}
	}
}
