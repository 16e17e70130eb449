// Stand-in for the Unity engine: Camera (orthographic only, rotation ignored, full screen).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;

		/// <summary>
		/// Read-only in this stub, while Unity's Camera.aspect can also be set.
		/// </summary>
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.live)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * h * aspect, c.y + (p.y / Screen.height * 2f - 1f) * h, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			float h = orthographicSize;
			return new Vector3(((w.x - c.x) / (h * aspect) + 1f) * 0.5f * Screen.width, ((w.y - c.y) / h + 1f) * 0.5f * Screen.height, w.z - c.z);
		}
	}
}
