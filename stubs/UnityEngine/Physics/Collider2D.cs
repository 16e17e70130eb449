// Stand-in for the Unity engine: Collider2D, BoxCollider2D, CircleCollider2D (world shapes from the transform: position, rotation, lossyScale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		public bool OverlapPoint(Vector2 point) { return enabled && gameObject.activeInHierarchy && contains(point); }

		/// <summary>
		/// In this stub a collider of any type other than box or circle never contains a point,
		/// unlike Unity, which tests its real shape.
		/// </summary>
		internal virtual bool contains(Vector2 p) { return false; }

		internal virtual float raycast(Vector2 origin, Vector2 dir) { return -1f; }

		internal virtual float top(float x) { return float.NaN; }

		internal virtual void points(List<Vector2> centers, List<float> radii) { }

		internal static float cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		Vector2[] corners()
		{
			Vector2 h = size * 0.5f;
			return new Vector2[] {
				transform.TransformPoint(offset + new Vector2(-h.x, -h.y)), transform.TransformPoint(offset + new Vector2(h.x, -h.y)),
				transform.TransformPoint(offset + new Vector2(h.x, h.y)), transform.TransformPoint(offset + new Vector2(-h.x, h.y)) };
		}

		internal override bool contains(Vector2 p)
		{
			Vector2 local = (Vector2)transform.InverseTransformPoint(p) - offset;
			return Math.Abs(local.x) <= size.x * 0.5f && Math.Abs(local.y) <= size.y * 0.5f;
		}

		internal override float raycast(Vector2 origin, Vector2 dir)
		{
			if (contains(origin)) return 0f;
			Vector2[] c = corners();
			float best = -1f;
			for (int i = 0; i < 4; i++)
			{
				Vector2 a = c[i], e = c[(i + 1) % 4] - a;
				float den = cross(dir, e);
				if (Math.Abs(den) < 1e-9f) continue;
				float t = cross(a - origin, e) / den, s = cross(a - origin, dir) / den;
				if (t >= 0f && s >= 0f && s <= 1f && (best < 0f || t < best)) best = t;
			}
			return best;
		}

		internal override float top(float x)
		{
			Vector2[] c = corners();
			float y = float.NaN;
			for (int i = 0; i < 4; i++)
			{
				Vector2 a = c[i], b = c[(i + 1) % 4];
				if (a.x == b.x || x < Math.Min(a.x, b.x) || x > Math.Max(a.x, b.x)) continue;
				float v = a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x);
				if (float.IsNaN(y) || v > y) y = v;
			}
			return y;
		}

		internal override void points(List<Vector2> centers, List<float> radii)
		{
			foreach (Vector2 p in corners()) { centers.Add(p); radii.Add(0f); }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		Vector2 center { get { return transform.TransformPoint(offset); } }

		float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		internal override bool contains(Vector2 p) { return (p - center).magnitude <= worldRadius; }

		internal override float raycast(Vector2 origin, Vector2 dir)
		{
			Vector2 m = origin - center;
			float r = worldRadius, c = Vector2.Dot(m, m) - r * r;
			if (c <= 0f) return 0f;
			float b = Vector2.Dot(m, dir), disc = b * b - c;
			if (b > 0f || disc < 0f) return -1f;
			return -b - (float)Math.Sqrt(disc);
		}

		internal override float top(float x)
		{
			float r = worldRadius, dx = x - center.x;
			return Math.Abs(dx) > r ? float.NaN : center.y + (float)Math.Sqrt(r * r - dx * dx);
		}

		internal override void points(List<Vector2> centers, List<float> radii)
		{
			centers.Add(center);
			radii.Add(worldRadius);
		}
	}
}
