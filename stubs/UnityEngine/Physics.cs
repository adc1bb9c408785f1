// Stand-in for Unity's physics: rigidbodies integrated in fixed steps (gravity, forces, drag,
// constraints, then position), colliders as plain shapes, and raycasts against sphere and box
// colliders. There is no collision detection: the host delivers contacts and triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		[NonSerialized] Vector3 acceleration;
		[NonSerialized] Vector3 angularAcceleration;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force)
		{
			AddForce(transform.rotation * force, ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			// Force and Impulse torques are divided by mass here, whereas Unity divides them by
			// the body's inertia tensor.
			if (mode == ForceMode.VelocityChange)
				angularVelocity += torque;
			else if (mode == ForceMode.Impulse)
				angularVelocity += torque / mass;
			else
				angularAcceleration += mode == ForceMode.Force ? torque / mass : torque;
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 dir = transform.position - explosionPosition;
			float scale = 1;
			if (explosionRadius > 0)
				scale = Mathf.Max(0, 1 - dir.magnitude / explosionRadius);
			// upwardsModifier is added as an upward force here; Unity instead lowers the apparent
			// explosion point by that amount and applies the force at a point, which can also add
			// spin.
			AddForce(dir.normalized * explosionForce * scale + Vector3.up * upwardsModifier, mode);
		}

		public void Sleep()
		{
			// Only pending forces are dropped; velocity stays, so the body keeps moving, unlike
			// Unity, where a sleeping body stops until it is woken.
			acceleration = Vector3.zero;
			angularAcceleration = Vector3.zero;
		}

		internal void Step(float dt)
		{
			if (useGravity)
				acceleration += Physics.gravity;
			velocity = (velocity + acceleration * dt) * (1 / (1 + drag * dt));
			angularVelocity = (angularVelocity + angularAcceleration * dt) * (1 / (1 + angularDrag * dt));
			acceleration = Vector3.zero;
			angularAcceleration = Vector3.zero;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0 && (constraints & RigidbodyConstraints.FreezeRotation) == 0)
				transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			distance = 0;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			// Slab test in the box's own space.
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 d = transform.InverseTransformPoint(origin + dir) - center - o;
			Vector3 h = size * 0.5f;
			float near = 0, far = float.MaxValue;
			distance = 0;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (Math.Abs(os[i]) > hs[i])
						return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
					return false;
			}
			// A ray starting inside the box hits at distance 0 here, while Unity's raycasts ignore
			// a collider that contains the ray's origin.
			distance = near;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Math.Abs(s.x), Mathf.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 oc = origin - transform.position;
			float b = Vector3.Dot(oc, dir);
			float c = oc.sqrMagnitude - r * r;
			float disc = b * b - c;
			distance = 0;
			if (disc < 0)
				return false;
			float sq = (float)Math.Sqrt(disc);
			// From inside the sphere the exit point is returned; Unity reports no hit for that
			// collider.
			distance = -b - sq >= 0 ? -b - sq : -b + sq;
			return distance >= 0;
		}
	}

	public struct ContactPoint
	{
		internal Vector3 hitPoint;
		internal Collider self;

		public Vector3 point { get { return hitPoint; } }
		public Collider thisCollider { get { return self; } }
	}

	public class Collision
	{
		internal Collider other;
		internal ContactPoint[] points;
		internal Vector3 relative;

		public Collider collider { get { return other; } }
		public Rigidbody rigidbody { get { return other.attachedRigidbody; } }
		public ContactPoint[] contacts { get { return points; } }
		public Vector3 relativeVelocity { get { return relative; } }
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal Vector3 hitPoint;

		public Collider collider { get { return hitCollider; } }
		public Vector3 point { get { return hitPoint; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore)
			{
				ignored.Add((collider1, collider2));
				ignored.Add((collider2, collider1));
			}
			else
			{
				ignored.Remove((collider1, collider2));
				ignored.Remove((collider2, collider1));
			}
		}

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
		{
			return ignored.Contains((collider1, collider2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					float d;
					if (c.enabled && c.Raycast(origin, dir, out d) && d <= best)
					{
						best = d;
						hitInfo.hitCollider = c;
						hitInfo.hitPoint = origin + dir * d;
					}
				}
			}
			return hitInfo.hitCollider != null;
		}
	}
}
