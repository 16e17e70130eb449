// Stand-in for the Unity engine: Object (name, fake null, Instantiate, Destroy, DontDestroyOnLoad).
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool isNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = isNull(a), bn = isNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !isNull(o); }

		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static T Instantiate<T>(T original) where T : Object { return Engine.instantiate(original); }

		public static void Destroy(Object obj) { Engine.destroyLater(obj); }

		public static void DontDestroyOnLoad(Object obj) { Engine.keep(obj); }
	}
}
