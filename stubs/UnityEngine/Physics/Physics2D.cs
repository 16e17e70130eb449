// Stand-in for the Unity engine: Physics2D, RaycastHit2D, Collision2D (plain position-based bodies, joints and static ground, no body-body contacts).
using System;
using System.Collections.Generic;
using System.Linq;
using static UnityEngine.Collider2D;

namespace UnityEngine
{
	/// <summary>
	/// Only point is filled in; unlike Unity's, this struct has no collider, normal or distance and
	/// no bool conversion, so a miss just leaves point at zero.
	/// </summary>
	public struct RaycastHit2D
	{
		public Vector2 point;
	}

	/// <summary>
	/// Carries no data here, while Unity's gives the other collider, the relative velocity and the
	/// contact points.
	/// </summary>
	public class Collision2D
	{
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		const int uiLayer = 5, substeps = 10;
		const float slop = 0.02f, reach = 0.1f, friction = 0.4f, drag = 0.5f, rolling = 2f, restSpeed = 0.05f, restTime = 0.5f;

		sealed class Body
		{
			public Rigidbody2D rb;
			public Vector2 x0, x, prev, from, v;
			public float a0, a, aPrev, aFrom, w, invM, invI, z0;
			public Quaternion rot0;
			public int id, depth;
			public bool awake;
			public readonly List<Point> points = new List<Point>();
		}

		sealed class Point
		{
			public Body body;
			public Vector2 local;
			public float radius, y0, load;
		}

		sealed class Link
		{
			public AnchoredJoint2D joint;
			public Body a, b;
			public Vector2 la, lb;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			Vector2 dir = direction.normalized;
			foreach (GameObject go in GameObject.live)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (!(c is Collider2D col) || !col.enabled || col.destroyed) continue;
					float t = col.raycast(origin, dir);
					if (t >= 0f && t <= distance) { distance = t; hit.point = origin + dir * t; }
				}
			}
			return hit;
		}

		/// <summary>
		/// Bodies here meet only ground colliders (those with no Rigidbody2D on their object or a
		/// parent), treated as surfaces met from above; unlike Unity, bodies never collide with one
		/// another and no side or underside contacts are made.
		/// </summary>
		internal static void simulate(float dt)
		{
			if (dt <= 0f) return;
			Dictionary<Rigidbody2D, Body> bodies = new Dictionary<Rigidbody2D, Body>();
			List<Body> all = new List<Body>();
			List<Collider2D> colliders = new List<Collider2D>(), ground = new List<Collider2D>();
			List<AnchoredJoint2D> joints = new List<AnchoredJoint2D>();
			foreach (GameObject go in GameObject.live)
			{
				if (!go.activeInHierarchy) continue;
				// Colliders on layer 5 take no part in this step, whereas Unity simulates that
				// layer like any other unless the layer collision matrix excludes it.
				foreach (Component c in go.components)
				{
					if (c.destroyed) continue;
					if (c is Rigidbody2D rb) { Body b = body(rb, all.Count); bodies[rb] = b; all.Add(b); }
					else if (c is Collider2D col && col.enabled && go.layer != uiLayer) colliders.Add(col);
					else if (c is AnchoredJoint2D j && j.enabled) joints.Add(j);
				}
			}
			foreach (Collider2D col in colliders)
			{
				Rigidbody2D rb = owner(col);
				if (rb == null) ground.Add(col);
				else if (bodies.TryGetValue(rb, out Body b)) shape(col, b);
			}
			foreach (Body b in all) mass(b);
			int[] root = Enumerable.Range(0, all.Count).ToArray();
			List<Link> links = new List<Link>();
			foreach (AnchoredJoint2D j in joints)
			{
				Rigidbody2D ra = j.GetComponent<Rigidbody2D>();
				if (ra == null || j.connectedBody == null || !bodies.TryGetValue(ra, out Body a) || !bodies.TryGetValue(j.connectedBody, out Body b) || a == b) continue;
				root[find(root, a.id)] = find(root, b.id);
				links.Add(link(j, a, b));
			}
			List<List<Body>> islands = all.GroupBy(b => find(root, b.id)).Select(g => g.ToList()).Where(island => wake(island, ground)).ToList();
			links.RemoveAll(l => !l.a.awake);
			List<Body> moving = islands.SelectMany(island => island).ToList();
			foreach (List<Body> island in islands) prepare(island, ground);
			float h = dt / substeps;
			for (int s = 1; s <= substeps; s++)
			{
				foreach (Body b in moving) advance(b, h, (float)s / substeps);
				foreach (Link l in links) solve(l, h);
				foreach (Body b in moving) if (b.invM > 0f) land(b, ground, h);
				foreach (Link l in links) damp(l, h);
			}
			List<GameObject> hits = new List<GameObject>();
			foreach (List<Body> island in islands) settle(island, ground, dt, hits);
			foreach (Body b in all.OrderBy(b => b.depth))
			{
				if (b.awake && b.invM > 0f)
				{
					Transform t = b.rb.transform;
					t.position = new Vector3(b.x.x, b.x.y, b.z0);
					t.rotation = Quaternion.AngleAxis((b.a - b.a0) * Mathf.Rad2Deg, Vector3.forward) * b.rot0;
				}
				b.rb.lastPos = b.x;
				b.rb.lastAng = b.a;
				b.rb.lastFrame = Time.frame;
				b.rb.force = b.rb.impulse = new Vector2();
				b.rb.torque = 0f;
			}
			// OnCollisionEnter2D is sent here only when a body comes to touch ground, once at the
			// end of the step, and no Stay or Exit message is ever sent; Unity sends these for
			// contacts between any colliders.
			foreach (GameObject go in hits) go.sendMessage("OnCollisionEnter2D", new Collision2D());
		}

		static bool wake(List<Body> island, List<Collider2D> ground)
		{
			bool awake = island.Any(b => b.rb.isKinematic ? b.from != b.x0 || b.aFrom != b.a0 : !b.rb.sleeping)
				|| !island.Any(b => b.invM > 0f && b.points.Any(p => depth(p, b.x, b.a, ground, world(p, b.x, b.a).y) > -slop));
			foreach (Body b in island) b.awake = awake;
			return awake;
		}

		static void prepare(List<Body> island, List<Collider2D> ground)
		{
			float lift = 0f, weight = 0f;
			int touching = 0;
			foreach (Body b in island)
			{
				b.v += b.rb.impulse * b.invM;
				weight += b.invM * b.rb.gravityScale;
				foreach (Point p in b.points)
				{
					p.y0 = world(p, b.x, b.a).y;
					float d = depth(p, b.x, b.a, ground, p.y0);
					if (b.invM > 0f) lift = Math.Max(lift, d);
					if (d > -slop) touching++;
				}
			}
			foreach (Body b in island)
				foreach (Point p in b.points) p.load = weight / Math.Max(1, touching);
			if (island.Any(b => b.invM == 0f)) return;
			foreach (Body b in island) b.x.y += lift;
		}

		static void advance(Body b, float h, float part)
		{
			b.prev = b.x;
			b.aPrev = b.a;
			if (b.invM == 0f)
			{
				b.x = b.from + (b.x0 - b.from) * part;
				b.a = b.aFrom + (b.a0 - b.aFrom) * part;
				return;
			}
			b.v += (gravity * b.rb.gravityScale + b.rb.force * b.invM) * h;
			b.w += b.rb.torque * b.invI * h;
			b.x += b.v * h;
			b.a += b.w * h;
		}

		static void land(Body b, List<Collider2D> ground, float h)
		{
			List<Vector2> touched = new List<Vector2>();
			foreach (Point p in b.points) contact(p, ground, touched, h);
			b.v = (b.x - b.prev) / h;
			b.w = (b.a - b.aPrev) / h;
			foreach (Vector2 r in touched)
			{
				float up = b.v.y + b.w * r.x;
				if (up <= 0f) continue;
				float j = -up / (b.invM + b.invI * r.x * r.x);
				b.v.y += j * b.invM;
				b.w += b.invI * r.x * j;
			}
			b.w /= 1f + (touched.Count > 0 ? rolling + drag : drag) * h;
			b.v /= 1f + drag * h;
		}

		static void settle(List<Body> island, List<Collider2D> ground, float dt, List<GameObject> hits)
		{
			bool still = false, slow = true;
			foreach (Body b in island.Where(b => b.invM > 0f))
			{
				if (b.rb.rest == 0f) { b.rb.restPos = b.x0; b.rb.restAng = b.a0; }
				Collider2D on = null;
				foreach (Point p in b.points)
					if (on == null && depth(p, b.x, b.a, ground, p.y0, out Collider2D under) > -slop) on = under;
				if (on != null && !b.rb.touching) { hits.Add(b.rb.gameObject); hits.Add(on.gameObject); }
				b.rb.touching = on != null;
				still |= on != null;
				slow &= (b.x - b.rb.restPos).magnitude < restSpeed * restTime && Math.Abs(wrap(b.a - b.rb.restAng)) < restSpeed * restTime;
			}
			float rest = still && slow ? island.Min(b => b.rb.rest) + dt : 0f;
			foreach (Body b in island)
			{
				b.rb.rest = rest;
				b.rb.sleeping = rest >= restTime;
				if (b.invM > 0f) b.rb.settle(b.rb.sleeping ? new Vector2() : b.v, b.rb.sleeping ? 0f : b.w * Mathf.Rad2Deg);
			}
		}

		static Body body(Rigidbody2D rb, int id)
		{
			Transform t = rb.transform;
			Body b = new Body { rb = rb, id = id, x0 = t.position, z0 = t.position.z, rot0 = t.rotation, a0 = wrap(t.eulerAngles.z * Mathf.Deg2Rad), v = rb.velocity, w = rb.angularVelocity * Mathf.Deg2Rad };
			b.x = b.from = b.x0;
			b.a = b.aFrom = b.a0;
			if (rb.lastFrame == Time.frame - 1) { b.from = rb.lastPos; b.aFrom = b.a0 - wrap(b.a0 - rb.lastAng); }
			for (Transform u = t.parentTransform; u != null; u = u.parentTransform) b.depth++;
			return b;
		}

		static Rigidbody2D owner(Collider2D col)
		{
			for (Transform t = col.transform; t != null; t = t.parentTransform)
			{
				Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
				if (rb != null) return rb;
			}
			return null;
		}

		static void shape(Collider2D col, Body b)
		{
			List<Vector2> centers = new List<Vector2>();
			List<float> radii = new List<float>();
			col.points(centers, radii);
			for (int i = 0; i < centers.Count; i++) b.points.Add(new Point { body = b, local = rotate(centers[i] - b.x0, -b.a0), radius = radii[i] });
		}

		static void mass(Body b)
		{
			if (b.rb.isKinematic) return;
			// Every dynamic body gets mass 1 here and an inertia from its collider circles,
			// whereas Unity derives both from the Rigidbody2D mass settings and the collider
			// shapes and densities.
			b.invM = 1f;
			float spread = b.points.Count == 0 ? 0.1f : Math.Max(0.01f, b.points.Average(p => p.local.sqrMagnitude / 3f + p.radius * p.radius / 2f));
			b.invI = 1f / spread;
		}

		static Link link(AnchoredJoint2D j, Body a, Body b)
		{
			Link l = new Link { joint = j, a = a, b = b };
			l.la = rotate((Vector2)a.rb.transform.TransformPoint(j.anchor) - a.x0, -a.a0);
			l.lb = rotate((Vector2)b.rb.transform.TransformPoint(j.connectedAnchor) - b.x0, -b.a0);
			if (!j.seen)
			{
				j.seen = true;
				j.reference = wrap(a.a0 - b.a0);
				j.rest = (world(l.la, a) - world(l.lb, b)).magnitude;
			}
			return l;
		}

		static int find(int[] root, int i)
		{
			while (root[i] != i) i = root[i] = root[root[i]];
			return i;
		}

		static Vector2 rotate(Vector2 v, float radians)
		{
			float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
			return new Vector2(c * v.x - s * v.y, s * v.x + c * v.y);
		}

		static float wrap(float radians) { return radians - (float)Math.Round(radians / (2 * Math.PI)) * 2f * (float)Math.PI; }

		static Vector2 world(Vector2 local, Body b) { return b.x + rotate(local, b.a); }

		static Vector2 world(Point p, Vector2 x, float a) { return x + rotate(p.local, a) - new Vector2(0f, p.radius); }

		static float depth(Point p, Vector2 x, float a, List<Collider2D> ground, float above) { return depth(p, x, a, ground, above, out _); }

		static float depth(Point p, Vector2 x, float a, List<Collider2D> ground, float above, out Collider2D on)
		{
			Vector2 q = world(p, x, a);
			float best = float.NegativeInfinity;
			on = null;
			foreach (Collider2D g in ground)
			{
				float top = g.top(q.x);
				if (top <= above + reach && top > best) { best = top; on = g; }
			}
			return best - q.y;
		}

		static float weight(Body b, Vector2 r, Vector2 n) { return b.invM + b.invI * cross(r, n) * cross(r, n); }

		static void push(Body a, Vector2 ra, Body b, Vector2 rb, Vector2 n, float c, float compliance, float limit = float.MaxValue)
		{
			float wa = weight(a, ra, n), wb = b == null ? 0f : weight(b, rb, n);
			if (wa + wb + compliance <= 0f) return;
			Vector2 p = n * Mathf.Clamp(-c / (wa + wb + compliance), -limit, limit);
			a.x += p * a.invM;
			a.a += a.invI * cross(ra, p);
			if (b == null) return;
			b.x -= p * b.invM;
			b.a -= b.invI * cross(rb, p);
		}

		static void solve(Link l, float h)
		{
			Body a = l.a, b = l.b;
			Vector2 ra = rotate(l.la, a.a), rb = rotate(l.lb, b.a), d = a.x + ra - b.x - rb;
			float length = d.magnitude;
			AnchoredJoint2D j = l.joint;
			if (length > 1e-6f)
			{
				float target = 0f, compliance = 0f;
				if (j is SpringJoint2D spring)
				{
					float k = (float)Math.Pow(2 * Math.PI * Math.Max(spring.frequency, 0.01f), 2) / (a.invM + b.invM);
					target = spring.distance;
					compliance = 1f / (k * h * h);
				}
				else if (j is DistanceJoint2D) target = j.rest;
				push(a, ra, b, rb, d / length, length - target, compliance);
			}
			if (j is HingeJoint2D hinge && hinge.useLimits && a.invI + b.invI > 0f)
			{
				float angle = wrap(a.a - b.a - j.reference) * Mathf.Rad2Deg, lo = Math.Min(hinge.limits.min, hinge.limits.max), hi = Math.Max(hinge.limits.min, hinge.limits.max);
				float c = (angle - Mathf.Clamp(angle, lo, hi)) * Mathf.Deg2Rad, turn = -c / (a.invI + b.invI);
				a.a += a.invI * turn;
				b.a -= b.invI * turn;
			}
		}

		static void damp(Link l, float h)
		{
			if (!(l.joint is SpringJoint2D spring)) return;
			Body a = l.a, b = l.b;
			Vector2 ra = rotate(l.la, a.a), rb = rotate(l.lb, b.a), d = a.x + ra - b.x - rb;
			if (d.magnitude < 1e-6f) return;
			Vector2 n = d.normalized;
			float wa = weight(a, ra, n), wb = weight(b, rb, n);
			if (wa + wb <= 0f) return;
			float closing = Vector2.Dot(a.v + new Vector2(-a.w * ra.y, a.w * ra.x) - b.v - new Vector2(-b.w * rb.y, b.w * rb.x), n);
			Vector2 p = n * (-closing * Math.Min(1f, 4f * (float)Math.PI * spring.frequency * spring.dampingRatio * h) / (wa + wb));
			a.v += p * a.invM;
			a.w += a.invI * cross(ra, p);
			b.v -= p * b.invM;
			b.w -= b.invI * cross(rb, p);
		}

		static void contact(Point p, List<Collider2D> ground, List<Vector2> touched, float h)
		{
			Body b = p.body;
			float d = depth(p, b.x, b.a, ground, p.y0);
			if (d <= -slop) return;
			Vector2 q = world(p, b.x, b.a);
			if (d > 0f) push(b, q - b.x, null, default, new Vector2(0f, -1f), d, 0f);
			q = world(p, b.x, b.a);
			push(b, q - b.x, null, default, new Vector2(1f, 0f), q.x - world(p, b.prev, b.aPrev).x + p.radius * (b.a - b.aPrev), 0f, friction * p.load * gravity.magnitude * h * h);
			touched.Add(q - b.x);
		}
	}
}
