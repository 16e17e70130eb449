// Stand-in for the Unity engine: Rect and Bounds.
namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { }
	}

	public struct Bounds
	{
		public Vector3 size;

		public Bounds(Vector3 size) { this.size = size; }
	}
}
