// Stand-in for the HOTween library's core: the callback type, the frame driver and the tweened member of a target.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	internal sealed class HOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			HOTween.update();
		}
	}

	internal sealed class PropTween
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private readonly PropertyInfo _property;
		private readonly FieldInfo _field;
		private readonly object _endValue;
		private readonly bool _relative;
		private ABSTweenPlugin _plugin;

		internal PropTween(Type type, string name, object endValue, bool relative)
		{
			for (Type t = type; t != null && _property == null && _field == null; t = t.BaseType)
			{
				_property = t.GetProperty(name, Members);
				_field = t.GetField(name, Members);
			}
			if (_property == null && _field == null)
			{
				throw new ArgumentException("HOTween: " + type.Name + " has no field or property " + name);
			}
			_endValue = endValue;
			_relative = relative;
		}

		internal void start(object target)
		{
			object current = _property != null ? _property.GetValue(target) : _field.GetValue(target);
			_plugin = ABSTweenPlugin.create(current, _endValue, _relative);
		}

		internal void apply(object target, float eased)
		{
			object value = _plugin.at(eased);
			if (_property != null)
			{
				_property.SetValue(target, value);
			}
			else
			{
				_field.SetValue(target, value);
			}
		}
	}
}
