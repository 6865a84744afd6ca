// Stand-in for the HOTween tweening library: only the members this game calls.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseInOutSine, EaseInOutQuint }

	public class Tweener
	{
		internal object target;
		internal float duration;
		internal float elapsed;
		internal TweenParms parms;
		internal Vector3 start;
		internal bool started;
	}

	public class TweenParms
	{
		internal string property;
		internal object endValue;
		internal EaseType easeType;
		internal float delay;
		internal System.Action onComplete;
		internal System.Action onUpdate;

		public TweenParms Prop(string name, object value)
		{
			property = name;
			endValue = value;
			return this;
		}

		public TweenParms Ease(EaseType ease)
		{
			easeType = ease;
			return this;
		}

		public TweenParms Delay(float seconds)
		{
			delay = seconds;
			return this;
		}

		public TweenParms OnComplete(System.Action callback)
		{
			onComplete = callback;
			return this;
		}

		public TweenParms OnUpdate(System.Action callback)
		{
			onUpdate = callback;
			return this;
		}
	}

	public static class HOTween
	{
		static Runner runner;
		static List<Tweener> tweens = new();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (runner == null)
			{
				tweens.Clear();
				var runnerObject = new GameObject("HOTween");
				Object.DontDestroyOnLoad(runnerObject);
				runner = runnerObject.AddComponent<Runner>();
			}
			var tween = new Tweener { target = target, duration = duration, parms = parms };
			tweens.Add(tween);
			return tween;
		}

		public static void Kill(object target) => tweens.RemoveAll(tween => tween.target == target);

		static object Get(object target, string name)
		{
			var type = target.GetType();
			return type.GetProperty(name)?.GetValue(target) ?? type.GetField(name).GetValue(target);
		}

		static void Set(object target, string name, object value)
		{
			var type = target.GetType();
			var property = type.GetProperty(name);
			if (property != null)
				property.SetValue(target, value);
			else
				type.GetField(name).SetValue(target, value);
		}

		static float Ease(EaseType ease, float progress)
		{
			if (ease == EaseType.EaseInOutQuint)
				return progress < .5f ? 16 * progress * progress * progress * progress * progress : 1 - System.MathF.Pow(2 - 2 * progress, 5) / 2;
			if (ease == EaseType.EaseInOutSine)
				return (1 - System.MathF.Cos(System.MathF.PI * progress)) / 2;
			return progress;
		}

		class Runner : MonoBehaviour
		{
			void Update()
			{
				float deltaTime = Time.deltaTime;
				foreach (var tween in tweens.ToArray())
				{
					if (!tweens.Contains(tween))
						continue;
					if (tween.target is Object unityObject && unityObject == null)
					{
						tweens.Remove(tween);
						continue;
					}
					var parms = tween.parms;
					tween.elapsed += deltaTime;
					if (tween.elapsed < parms.delay)
						continue;
					if (!tween.started)
					{
						tween.started = true;
						tween.start = (Vector3)Get(tween.target, parms.property);
					}
					float progress = System.Math.Min(1, (tween.elapsed - parms.delay) / tween.duration);
					if (progress < 1)
						Set(tween.target, parms.property, Vector3.LerpUnclamped(tween.start, (Vector3)parms.endValue, Ease(parms.easeType, progress)));
					else
						Set(tween.target, parms.property, parms.endValue);
					parms.onUpdate?.Invoke();
					if (progress < 1)
						continue;
					tweens.Remove(tween);
					parms.onComplete?.Invoke();
				}
			}
		}
	}
}
