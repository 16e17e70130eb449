// Stand-in for the Unity engine: Rigidbody2D (mass 1; keeps its state and the forces added until Physics2D.simulate moves it).
namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		Vector2 _velocity;
		float _angularVelocity;

		public float gravityScale = 1f;
		public bool isKinematic;
		internal Vector2 force, impulse, lastPos, restPos;
		internal float torque, rest, lastAng, restAng;
		internal int lastFrame = -1;
		internal bool sleeping = true, touching;

		/// <summary>
		/// Read-only here, unlike Unity, where velocity can be set; it changes only when
		/// Physics2D.simulate runs.
		/// </summary>
		public Vector2 velocity { get { return _velocity; } }

		public float angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; sleeping = false; } }

		public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }

		public void AddForce(Vector2 f, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) impulse += f; else force += f;
			sleeping = false;
		}

		public void AddTorque(float t) { torque += t; sleeping = false; }

		public bool IsSleeping() { return sleeping; }

		internal void settle(Vector2 v, float w) { _velocity = v; _angularVelocity = w; }
	}
}
