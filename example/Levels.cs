/*
 * Builds the two playable character rigs with their physics, plus the level around them. Each leg
 * is a chain: part makes a rigidbody sprite, hinge pins it to the body or to the upper leg, and
 * foot adds angle limits, a sole collider and markers to the lower leg. hinge and part return the
 * body so calls can nest. foot must follow hinge, because it reads the HingeJoint2D that hinge
 * added. Both characters end by calling level, which adds camera follow, the ground and the fall
 * message.
 */
using UnityEngine;

static class Levels
{
	public static void daddy()
	{
		Transform root = Build.make("daddy").transform;
		// Body centre is at (0, 0.5) relative to the root.
		Rigidbody2D body = part("char-body", root, 0f, 0.5f);
		body.gameObject.AddComponent<CircleCollider2D>().radius = 0.6f;
		head(root, body.transform, 0.1f, 0.9f);
		// Anchors line up at scale 1. The upper leg's (0, 0.8) on a centre at y -0.7 gives y 0.1,
		// and the body's (-0.35, -0.4) on a centre at y 0.5 also gives y 0.1.
		Rigidbody2D leftUpper = hinge(part("char-leg-left-1", root, -0.35f, -0.7f), 0.8f, body, new Vector2(-0.35f, -0.4f));
		Rigidbody2D rightUpper = hinge(part("char-leg-right-1", root, 0.35f, -0.7f), 0.8f, body, new Vector2(0.35f, -0.4f));
		// The lower leg's anchor (0, 1) at y -2.5 gives y -1.5, which equals the upper leg's (0,
		// -0.8) at y -0.7. The hinge can swing up to 60 degrees either way.
		foot(hinge(part("char-leg-left-2", root, -0.35f, -2.5f), 1f, leftUpper, new Vector2(0f, -0.8f)), 60f);
		foot(hinge(part("char-leg-right-2", root, 0.35f, -2.5f), 1f, rightUpper, new Vector2(0f, -0.8f)), 60f);
		graphic("leg-left-1-graphic", root, -0.35f, -0.7f);
		graphic("leg-right-1-graphic", root, 0.35f, -0.7f);
		shadows(root, "char-shadow-body", "char-shadow-leg-left", "char-shadow-leg-right");
		Build.make("costume-applier", root).AddComponent<CostumeApplier>();
		root.gameObject.AddComponent<Daddy>();
		level();
	}

	public static void horse()
	{
		Transform root = Build.make("horse").transform;
		Rigidbody2D body = part("char-body", root, 0f, 0.5f);
		// The horse body is a 3 by 0.8 box, with left and right markers at its ends, x -1.5 and
		// 1.5.
		body.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.8f);
		Build.at("left", body.transform, -1.5f, 0f);
		Build.at("right", body.transform, 1.5f, 0f);
		head(root, body.transform, 1.9f, 0.8f);
		Rigidbody2D frontUpper = hinge(part("leg-1-1", root, 1.2f, -0.7f), 0.8f, body, new Vector2(1.2f, -0.4f));
		Rigidbody2D backUpper = hinge(part("leg-2-1", root, -1.2f, -0.7f), 0.8f, body, new Vector2(-1.2f, -0.4f));
		Rigidbody2D front = foot(hinge(part("leg-1-2", root, 1.2f, -2.5f), 1f, frontUpper, new Vector2(0f, -0.8f)), 45f);
		// Only the front lower leg gets this DistanceJoint2D. It ties the leg's local (0, -1) to
		// the body point (1.2, -0.4), where the front upper leg is hinged.
		DistanceJoint2D keep = front.gameObject.AddComponent<DistanceJoint2D>();
		keep.connectedBody = body;
		keep.anchor = new Vector2(0f, -1f);
		keep.connectedAnchor = new Vector2(1.2f, -0.4f);
		foot(hinge(part("leg-2-2", root, -1.2f, -2.5f), 1f, backUpper, new Vector2(0f, -0.8f)), 45f);
		graphic("leg-1-1-graphic", root, 1.2f, -0.7f);
		graphic("leg-2-1-graphic", root, -1.2f, -0.7f);
		shadows(root, "char-shadow-body", "shadow-leg-1", "shadow-leg-2");
		Build.make("costume-applier", root).AddComponent<CostumeApplier>();
		root.gameObject.AddComponent<Horse>();
		level();
	}

	/// <summary>
	/// Three ground sprites, 19.5 by 2 each, all start at the same local position one unit below
	/// Scenes.groundTop.
	/// </summary>
	static void level()
	{
		Scenes.mainCamera().AddComponent<CameraFollow>();
		GameObject ground = Build.make("ground");
		for (int i = 1; i <= 3; i++)
		{
			GameObject floor = Build.sprite("ground-" + i, ground.transform, 19.5f, 2f, Prefabs.GROUND);
			floor.transform.localPosition = new Vector3(0f, Scenes.groundTop - 1f, 0f);
			floor.AddComponent<BoxCollider2D>();
		}
		ground.AddComponent<Ground>();

		// The fall message is on the UI layer, and its collider lets it be hit-tested.
		GameObject message = Build.sprite("fall-message", null, 5f, 2f, Prefabs.UI);
		message.transform.localPosition = new Vector3(0f, 1f, 0f);
		message.AddComponent<BoxCollider2D>();
		Build.text("text", message.transform, "WATCH A VIDEO FOR 5 PACKS", Prefabs.UI);
		message.AddComponent<FallMessageAd>();
	}

	static Rigidbody2D part(string name, Transform root, float x, float y)
	{
		GameObject go = Build.sprite(name, root, 1f, 1f);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go.AddComponent<Rigidbody2D>();
	}

	static Rigidbody2D hinge(Rigidbody2D part, float top, Rigidbody2D to, Vector2 at)
	{
		HingeJoint2D joint = part.gameObject.AddComponent<HingeJoint2D>();
		joint.connectedBody = to;
		joint.anchor = new Vector2(0f, top);
		joint.connectedAnchor = at;
		return part;
	}

	/// <summary>
	/// Sets limits from -limit to +limit degrees. It also adds an end marker at y -1 and a
	/// 0.1-radius sole collider at y -0.9, just above that end. The leg's accessory point uses sort
	/// 25.
	/// </summary>
	static Rigidbody2D foot(Rigidbody2D leg, float limit)
	{
		HingeJoint2D joint = leg.GetComponent<HingeJoint2D>();
		joint.useLimits = true;
		joint.limits = new JointAngleLimits2D { min = -limit, max = limit };
		Build.at("end", leg.transform, 0f, -1f);
		CircleCollider2D sole = leg.gameObject.AddComponent<CircleCollider2D>();
		sole.radius = 0.1f;
		sole.offset = new Vector2(0f, -0.9f);
		point("acc-leg-pos", leg.transform, 0f, -0.5f, 25);
		return leg;
	}

	/// <summary>
	/// A sprite placed over an upper leg, with its own accessory point at sort 24, one below the
	/// lower-leg points.
	/// </summary>
	static void graphic(string name, Transform root, float x, float y)
	{
		GameObject go = Build.sprite(name, root, 1f, 1f);
		go.transform.localPosition = new Vector3(x, y, 0f);
		point("acc-leg-pos", go.transform, 0f, 0f, 24);
	}

	/// <summary>
	/// The face mesh is a quad spanning -0.5 to 0.5 in x and y, with matching UVs. A kinematic
	/// anchor and a dynamic hook are both placed at the head's world position and joined by a
	/// spring with distance 0. MeshDistort receives the hook.
	/// </summary>
	static void head(Transform root, Transform body, float x, float y)
	{
		Transform head = Build.at("head", body, x, y).transform;
		GameObject face = Build.make("base", head);
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
		mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		face.AddComponent<MeshFilter>().mesh = mesh;
		face.AddComponent<MeshRenderer>();
		Build.at("front-of-mouth", head, 0.6f, -0.1f);
		Build.sprite("eye-left", head, 1f, 1f).transform.localPosition = new Vector3(-0.15f, 0.2f, 0f);
		Build.sprite("eye-right", head, 1f, 1f).transform.localPosition = new Vector3(0.2f, 0.2f, 0f);
		point("acc-head-pos", head, 0f, 0.5f, 30);

		// The anchor and hook are children of root, not of the body, and their world positions are
		// copied from the head after it has been placed.
		Rigidbody2D anchor = Build.make("head-anchor", root).AddComponent<Rigidbody2D>();
		anchor.transform.position = head.position;
		anchor.isKinematic = true;
		GameObject hook = Build.make("head-hook", root);
		hook.transform.position = head.position;
		hook.AddComponent<Rigidbody2D>();
		SpringJoint2D spring = hook.AddComponent<SpringJoint2D>();
		spring.connectedBody = anchor;
		spring.distance = 0f;
		face.AddComponent<MeshDistort>().hook = hook;
	}

	static void shadows(Transform root, params string[] names)
	{
		foreach (string name in names)
		{
			Build.sprite(name, root, 1f, 0.3f);
		}
	}

	/// <summary>
	/// The head point uses sort 30, above every leg point.
	/// </summary>
	static void point(string name, Transform parent, float x, float y, int sort)
	{
		Build.at(name, parent, x, y).AddComponent<CustumePoint>().sort = sort;
	}
}
