// Stand-in for the Unity engine: Time (advanced by the player's frame).
namespace UnityEngine
{
	public static class Time
	{
		internal static int frame;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedTime { get { return time; } }
		public static float timeSinceLevelLoad { get; internal set; }
	}
}
