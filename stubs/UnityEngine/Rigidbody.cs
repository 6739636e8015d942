// Stand-in for the Unity engine (UnityEngine): a plain Rigidbody (forces, drag, gravity, kinematic) whose speed and turn change each fixed step (Physics moves it), not the real engine.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		internal Vector3 angularVelocity;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		const float maxAngularVelocity = 7f;
		Vector3 force, torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// A force for the next fixed step.
		public void AddForce(Vector3 f) { force += f; }

		// The force also turns the body about its position by the lever arm.
		public void AddForceAtPosition(Vector3 f, Vector3 at)
		{
			AddForce(f);
			torque += Vector3.Cross(at - position, f) * Time.fixedDeltaTime;
		}

		internal void Integrate(float dt)
		{
			Vector3 f = force, tq = torque;
			force = torque = Vector3.zero;
			if (isKinematic || mass <= 0f) return;
			Vector3 v = velocity + f / mass * dt;
			v += Physics.gravity * dt;
			v *= Mathf.Max(0f, 1f - drag * dt);
			velocity = v;

			Vector3 w = angularVelocity + Vector3.Scale(tq, InverseInertia());
			w *= Mathf.Max(0f, 1f - angularDrag * dt);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			angularVelocity = w;
			float turn = w.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0f) transform.rotation = Quaternion.AngleAxis(turn, w) * transform.rotation;
		}

		// A solid box of the body's collider bounds (a unit box without colliders).
		Vector3 InverseInertia()
		{
			Bounds b = new Bounds(position, Vector3.zero);
			bool any = false;
			foreach (Collider c in gameObject.GetComponentsInChildren<Collider>(false))
				if (c.attachedRigidbody == this && c.enabled) { if (any) { Shapes.Encapsulate(ref b, c.bounds.min); Shapes.Encapsulate(ref b, c.bounds.max); } else b = c.bounds; any = true; }
			Vector3 s = any ? b.size : Vector3.one;
			float k = mass / 12f;
			return new Vector3(Inv(k * (s.y * s.y + s.z * s.z)), Inv(k * (s.x * s.x + s.z * s.z)), Inv(k * (s.x * s.x + s.y * s.y)));
		}
		static float Inv(float i) { return i > 1e-6f ? 1f / i : 0f; }
	}
}
