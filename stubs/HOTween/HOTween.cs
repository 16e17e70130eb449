// Stand-in for the HOTween library: HOTween.To, TweenParms and Tweener, tweens advanced by the engine's frames.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// This stub lists only part of HOTween's EaseType; the library also has cubic, elastic and
	/// other curves.
	/// </summary>
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInOutQuart, EaseOutSine, EaseInOutSine, EaseOutExpo, EaseInOutExpo, EaseInBack, EaseOutBack, EaseOutBounce }

	public enum LoopType { Restart, Yoyo }

	public static class HOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		private static HOTweenComponent _component;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (_component == null)
			{
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_component = go.AddComponent<HOTweenComponent>();
			}
			Tweener tweener = new Tweener(target, duration, parms);
			tweens.Add(tweener);
			return tweener;
		}

		internal static void update()
		{
			float now = Time.time;
			float dt = Time.deltaTime;
			foreach (Tweener tweener in tweens.ToArray())
			{
				if (!tweener.killed && tweener.created < now)
				{
					tweener.update(dt);
				}
			}
		}
	}

	public class TweenParms
	{
		internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
		internal float delay;
		internal EaseType ease = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool autoKill = true;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			return Prop(p_propName, p_endVal, false);
		}

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add((p_propName, p_endVal, p_isRelative));
			return this;
		}

		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			ease = p_easeType;
			return this;
		}

		/// <summary>
		/// A count of -1, which HOTween treats as endless looping, ends the tween on its first
		/// update here.
		/// </summary>
		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		public TweenParms AutoKill(bool p_active)
		{
			autoKill = p_active;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback p_function)
		{
			onStart = p_function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}

	public class Tweener
	{
		private readonly object _target;
		private readonly float _duration;
		private readonly TweenParms _parms;
		private readonly List<PropTween> _props = new List<PropTween>();
		private float _elapsed;
		internal readonly float created = Time.time;
		internal bool killed;

		public bool hasStarted { get; private set; }
		public bool isComplete { get; private set; }

		internal Tweener(object target, float duration, TweenParms parms)
		{
			_target = target;
			_duration = duration;
			_parms = parms;
			foreach (var p in parms.props)
			{
				_props.Add(new PropTween(target.GetType(), p.name, p.value, p.relative));
			}
		}

		public void Kill()
		{
			killed = true;
			HOTween.tweens.Remove(this);
		}

		private bool targetDestroyed()
		{
			return _target is UnityEngine.Object o && o == null;
		}

		internal void update(float dt)
		{
			if (targetDestroyed())
			{
				Kill();
				return;
			}
			_elapsed += dt;
			if (_elapsed < _parms.delay)
			{
				return;
			}
			if (!hasStarted)
			{
				hasStarted = true;
				foreach (PropTween p in _props)
				{
					p.start(_target);
				}
				_parms.onStart?.Invoke();
				if (killed)
				{
					return;
				}
			}
			float position = _elapsed - _parms.delay;
			bool done = position >= _duration * _parms.loops;
			int loop = _parms.loops - 1;
			float t = _duration;
			if (!done)
			{
				loop = (int)(position / _duration);
				t = position - loop * _duration;
			}
			if (_parms.loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				t = _duration - t;
			}
			float eased = EaseEquations.ease(_parms.ease, _duration > 0f ? t / _duration : 1f);
			foreach (PropTween p in _props)
			{
				p.apply(_target, eased);
			}
			if (done)
			{
				isComplete = true;
				if (_parms.autoKill)
				{
					Kill();
				}
				_parms.onComplete?.Invoke();
			}
		}
	}
}
