// Stand-in for the HOTween library's plugins: one per value kind (float, Vector2, Vector3, Quaternion, Color).
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public abstract class ABSTweenPlugin
	{
		/// <summary>
		/// The plugin is chosen only from the runtime type of the property's start value, and the
		/// plugin classes are internal. HOTween itself also accepts a plugin object as the end
		/// value of Prop, which this stub cannot take.
		/// </summary>
		internal static ABSTweenPlugin create(object start, object end, bool relative)
		{
			switch (start)
			{
				case float f:
					return new PlugFloat(f, Convert.ToSingle(end), relative);
				case Vector2 v2:
					return new PlugVector2(v2, (Vector2)end, relative);
				case Vector3 v3:
					return new PlugVector3(v3, (Vector3)end, relative);
				case Quaternion q:
					return new PlugQuaternion(q, end, relative);
				case Color c:
					return new PlugColor(c, (Color)end, relative);
			}
			throw new NotSupportedException("HOTween: cannot tween a " + start.GetType().Name);
		}

		internal abstract object at(float t);
	}

	internal sealed class PlugFloat : ABSTweenPlugin
	{
		private readonly float _start, _change;

		internal PlugFloat(float start, float end, bool relative)
		{
			_start = start;
			_change = relative ? end : end - start;
		}

		internal override object at(float t)
		{
			return _start + _change * t;
		}
	}

	internal sealed class PlugVector2 : ABSTweenPlugin
	{
		private readonly Vector2 _start, _change;

		internal PlugVector2(Vector2 start, Vector2 end, bool relative)
		{
			_start = start;
			_change = relative ? end : end - start;
		}

		internal override object at(float t)
		{
			return _start + _change * t;
		}
	}

	internal sealed class PlugVector3 : ABSTweenPlugin
	{
		private readonly Vector3 _start, _change;

		internal PlugVector3(Vector3 start, Vector3 end, bool relative)
		{
			_start = start;
			_change = relative ? end : end - start;
		}

		internal override object at(float t)
		{
			return _start + _change * t;
		}
	}

	internal sealed class PlugQuaternion : ABSTweenPlugin
	{
		private readonly Vector3 _start, _change;

		internal PlugQuaternion(Quaternion start, object end, bool relative)
		{
			_start = start.eulerAngles;
			if (end is Vector3 euler)
			{
				_change = relative ? euler : euler - _start;
				return;
			}
			Vector3 e = ((Quaternion)end).eulerAngles;
			_change = relative ? e : new Vector3(shortest(e.x - _start.x), shortest(e.y - _start.y), shortest(e.z - _start.z));
		}

		private static float shortest(float degrees)
		{
			degrees %= 360f;
			return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
		}

		internal override object at(float t)
		{
			return Quaternion.Euler(_start + _change * t);
		}
	}

	internal sealed class PlugColor : ABSTweenPlugin
	{
		private readonly Color _start, _end;

		internal PlugColor(Color start, Color end, bool relative)
		{
			_start = start;
			_end = relative ? new Color(start.r + end.r, start.g + end.g, start.b + end.b, start.a + end.a) : end;
		}

		internal override object at(float t)
		{
			return new Color(_start.r + (_end.r - _start.r) * t, _start.g + (_end.g - _start.g) * t, _start.b + (_end.b - _start.b) * t, _start.a + (_end.a - _start.a) * t);
		}
	}
}
