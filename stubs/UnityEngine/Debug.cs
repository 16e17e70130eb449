// Stand-in for the Unity engine: Debug, Random, WWW (escaping) and the inspector attributes.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Player.print(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Prints to the same output as Log with an "Error: " prefix, where Unity logs the message
		/// with the error log type.
		/// </summary>
		public static void LogError(object message) { Player.print("Error: " + (message == null ? "Null" : message.ToString())); }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();

		public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }

		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static float Range(float min, float max) { return min + value * (max - min); }
	}

	public sealed class WWW
	{
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MultilineAttribute : Attribute
	{
		public MultilineAttribute(int lines) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}
}
