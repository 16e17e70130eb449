// Stand-in for the Android Native plugin's event system (UnionAssets.FLE): singletons that dispatch named events.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public readonly object data;

		internal CEvent(object data)
		{
			this.data = data;
		}
	}

	public class EventDispatcher
	{
		private readonly List<(string name, Delegate handler)> _listeners = new List<(string, Delegate)>();

		public void addEventListener(string eventName, Action handler)
		{
			_listeners.Add((eventName, handler));
		}

		public void addEventListener(string eventName, Action<CEvent> handler)
		{
			_listeners.Add((eventName, handler));
		}

		public void removeEventListener(string eventName, Action handler)
		{
			_listeners.Remove((eventName, handler));
		}

		internal void dispatch(string eventName, object data = null)
		{
			foreach (var listener in _listeners.ToArray())
			{
				if (listener.name != eventName)
				{
					continue;
				}
				if (listener.handler is Action action)
				{
					action();
				}
				else
				{
					((Action<CEvent>)listener.handler)(new CEvent(data));
				}
			}
		}
	}

	public class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new()
	{
		private static T _instance;

		public static T instance
		{
			get { return _instance ??= new T(); }
		}
	}
}
