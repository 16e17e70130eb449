// Stand-in for the Unity engine: 2D joints (anchors in each body's local space; Physics2D.simulate keeps them together).
namespace UnityEngine
{
	public struct JointAngleLimits2D
	{
		public float min;
		public float max;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		internal bool seen;
		internal float reference, rest;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	public class HingeJoint2D : AnchoredJoint2D
	{
		public bool useLimits;
		public JointAngleLimits2D limits;
	}

	public class SpringJoint2D : AnchoredJoint2D
	{
		public float dampingRatio;
		public float distance = 1f;
		public float frequency = 10f;
	}

	/// <summary>
	/// Unlike Unity's, it has no distance property.
	/// </summary>
	public class DistanceJoint2D : AnchoredJoint2D
	{
	}
}
