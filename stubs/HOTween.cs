// Stand-in for the HOTween tweening library: only the members this game calls.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
namespace Holoville.HOTween {
public enum EaseType { Linear, EaseInOutSine, EaseInOutQuint }
public class Tweener {
	internal object t; internal float d, e; internal TweenParms p; internal Vector3 a; internal bool on;
}
public class TweenParms {
	internal string n; internal object v; internal EaseType ea; internal float de; internal System.Action done, up;
	public TweenParms Prop(string name, object value) { n = name; v = value; return this; }
	public TweenParms Ease(EaseType e) { ea = e; return this; }
	public TweenParms Delay(float s) { de = s; return this; }
	public TweenParms OnComplete(System.Action cb) { done = cb; return this; }
	public TweenParms OnUpdate(System.Action cb) { up = cb; return this; }
}
public static class HOTween {
	static Runner r; static List<Tweener> all = new();
	public static Tweener To(object target, float duration, TweenParms p) {
		if (r == null) { all.Clear(); var g = new GameObject("HOTween"); Object.DontDestroyOnLoad(g); r = g.AddComponent<Runner>(); }
		var w = new Tweener { t = target, d = duration, p = p }; all.Add(w); return w;
	}
	public static void Kill(object target) => all.RemoveAll(w => w.t == target);
	static object Get(object t, string n) { var ty = t.GetType(); return ty.GetProperty(n)?.GetValue(t) ?? ty.GetField(n).GetValue(t); }
	static void Set(object t, string n, object v) { var ty = t.GetType(); var pi = ty.GetProperty(n); if (pi != null) pi.SetValue(t, v); else ty.GetField(n).SetValue(t, v); }
	static float Ease(EaseType e, float k) => e == EaseType.EaseInOutQuint ? (k < .5f ? 16 * k * k * k * k * k : 1 - System.MathF.Pow(2 - 2 * k, 5) / 2)
		: e == EaseType.EaseInOutSine ? (1 - System.MathF.Cos(System.MathF.PI * k)) / 2 : k;
	class Runner : MonoBehaviour {
		void Update() {
			float dt = Time.deltaTime;
			foreach (var w in all.ToArray()) {
				if (!all.Contains(w)) continue;
				if (w.t is Object o && o == null) { all.Remove(w); continue; }
				var p = w.p;
				if ((w.e += dt) < p.de) continue;
				if (!w.on) { w.on = true; w.a = (Vector3)Get(w.t, p.n); }
				float k = System.Math.Min(1, (w.e - p.de) / w.d);
				Set(w.t, p.n, k < 1 ? Vector3.LerpUnclamped(w.a, (Vector3)p.v, Ease(p.ea, k)) : p.v);
				p.up?.Invoke();
				if (k < 1) continue;
				all.Remove(w); p.done?.Invoke();
			}
		}
	}
}
}
