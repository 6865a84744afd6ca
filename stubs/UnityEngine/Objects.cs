// Stand-in for the Unity engine's object model: Object, GameObject, components, MonoBehaviour and the
// transform hierarchy, with Instantiate, Destroy and DontDestroyOnLoad as Unity has them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int count;
		internal int id = ++count;
		internal void Renumber() => id = ++count;
		internal bool destroyed;
		string n;
		public virtual string name { get => n; set => n = value; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		public static void Destroy(Object o, float t = 0) => Loop.Destroy(o, t);

		/// <summary>
		/// The root of the hierarchy is kept even when the object is a child; Unity keeps only root
		/// objects this way and only warns for a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			var t = o is GameObject g ? g.transform : ((Component)o).transform;
			while (t.p is not null) t = t.p;
			t.gameObject.kept = true;
		}

		public static Object Instantiate(Object original)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = GameObject.CopyTree(src, null, map);
			foreach (var c in map.Values.OfType<Component>()) c.Remap(map);
			copy.name = src.name + "(Clone)";
			Loop.Wake(copy);
			return map[original];
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
	}

	public class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool active = true, kept;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) => Attach(new Transform());
		GameObject(string name, bool bare) { this.name = name; Loop.objects.Add(this); }

		internal void Attach(Component c) { c.gameObject = this; comps.Add(c); if (c is Transform t) transform = t; }

		internal static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var n = new GameObject(g.name, true) { tag = g.tag, layer = g.layer, active = g.active };
			map[g] = n;
			foreach (var c in g.comps)
			{
				var k = c.Copy();
				n.Attach(k);
				map[c] = k;
			}
			n.transform.kids = new List<Transform>();
			n.transform.p = parent;
			parent?.kids.Add(n.transform);
			foreach (var kid in g.transform.kids) CopyTree(kid.gameObject, n.transform, map);
			return n;
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.p is null || transform.p.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Loop.Wake(this);
			else Loop.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			if (c is Transform t)
			{
				// A RectTransform takes the place of the plain Transform, keeping its place in the hierarchy.
				var old = transform;
				t.p = old.p; t.kids = old.kids; t.localPosition = old.localPosition; t.localScale = old.localScale;
				foreach (var k in t.kids) k.p = t;
				if (t.p is not null) t.p.kids[t.p.kids.IndexOf(old)] = t;
				comps.Remove(old);
			}
			Attach(c);
			if (activeInHierarchy) Loop.Wake(this);
			return c;
		}

		public T GetComponent<T>() => comps.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			void Walk(GameObject g)
			{
				if (!includeInactive && !g.activeInHierarchy) return;
				list.AddRange(g.GetComponents<T>());
				foreach (var k in g.transform.kids) Walk(k.gameObject);
			}
			Walk(this);
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (var c in comps.OfType<MonoBehaviour>().ToArray()) Loop.Message(c, methodName, value);
		}

		public static GameObject Find(string name) => Loop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

		internal virtual Component Copy()
		{
			var k = (Component)MemberwiseClone();
			k.Renumber();
			return k;
		}

		// References into the copied hierarchy are pointed at the copies, as Unity's Instantiate does.
		internal virtual void Remap(Dictionary<Object, Object> map)
		{
			for (var t = GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly) continue;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue(this) is Object o && map.TryGetValue(o, out var n)) f.SetValue(this, n);
			}
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: setting it calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override Component Copy()
		{
			var k = (MonoBehaviour)base.Copy();
			k.awoken = k.started = false;
			return k;
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Loop.Start(this, routine);
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Loop.invokes.Add(new Loop.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		public void CancelInvoke(string methodName) => Loop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		// Rotation is kept per object: no script here rotates a parent of something it positions.
		public Quaternion rotation = Quaternion.identity;

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => p is null ? localScale : Vector3.Scale(p.lossyScale, localScale);

		public Vector3 position
		{
			get => p is null ? localPosition : p.position + Vector3.Scale(p.lossyScale, localPosition);
			set => localPosition = p is null ? value : Divide(value - p.position, p.lossyScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

		public Transform parent { get => p; set => SetParent(value); }

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			p?.kids.Remove(this);
			p = parent;
			parent?.kids.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			localScale = parent is null ? scale : Divide(scale, parent.lossyScale);
		}

		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		/// <summary>
		/// Matches direct children by name only; Unity's Transform.Find also takes a path such as
		/// "a/b".
		/// </summary>
		public Transform Find(string name) => kids.FirstOrDefault(k => k.name == name);
		public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}
}
