// Stand-in for the engine's physics: rigidbodies moved by their velocity each fixed step, with
// gravity; box and sphere colliders; OnCollisionEnter once when a moving body starts to touch
// another collider; and Physics.Raycast against active colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic, freezeRotation;
		public float mass = 1f;

		Vector3 Change(Vector3 v, ForceMode mode) => mode switch
		{
			ForceMode.Force => v / mass * Time.fixedDeltaTime,
			ForceMode.Acceleration => v * Time.fixedDeltaTime,
			ForceMode.Impulse => v / mass,
			_ => v,
		};

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
	}

	public abstract class Collider : Component
	{
		public Vector3 center;
		internal abstract Vector3 Extents { get; }

		// The collider's box in world space, axis-aligned.
		internal (Vector3 min, Vector3 max) Bounds()
		{
			var e = Vector3.Scale(Extents, transform.lossyScale);
			var q = transform.rotation;
			var ax = q * new Vector3(e.x, 0, 0); var ay = q * new Vector3(0, e.y, 0); var az = q * new Vector3(0, 0, e.z);
			var h = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			var c = transform.position + q * Vector3.Scale(center, transform.lossyScale);
			return (c - h, c + h);
		}

		// Distance along the ray to the collider, in its own space, or -1.
		internal virtual float Hit(Vector3 origin, Vector3 direction)
		{
			var q = Quaternion.Inverse(transform.rotation);
			var s = transform.lossyScale;
			Vector3 Local(Vector3 v) => new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
			var o = Local(q * (origin - transform.position)) - center;
			var d = Local(q * direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, ee = { Extents.x, Extents.y, Extents.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f) { if (Math.Abs(oo[i]) > ee[i]) return -1; continue; }
				float t1 = (-ee[i] - oo[i]) / dd[i], t2 = (ee[i] - oo[i]) / dd[i];
				near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
			}
			// An origin inside the box gives a hit at distance 0, unlike Unity, whose raycasts
			// don't detect a collider they start inside.
			return near <= far && far >= 0 ? Math.Max(near, 0) : -1;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents => size / 2f;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		/// <summary>
		/// A sphere is treated as the cube around it for both overlap and raycasts, unlike Unity,
		/// which tests the true sphere.
		/// </summary>
		internal override Vector3 Extents => new Vector3(radius, radius, radius);
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider.transform;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider ? collider.transform : null;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt)
		{
			foreach (var rb in Engine.Active<Rigidbody>().ToList())
			{
				if (rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				// Bodies pass through whatever they touch: no contact pushes them apart or changes
				// their velocity, unlike Unity's solver.
				rb.transform.position += rb.velocity * dt;
				if (!rb.freezeRotation && rb.angularVelocity != Vector3.zero)
					rb.transform.rotation = Quaternion.Euler(rb.angularVelocity * (Mathf.Rad2Deg * dt)) * rb.transform.rotation;
			}
			var colliders = Engine.Active<Collider>().ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in colliders)
			{
				var body = a.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic) continue;
				var (amin, amax) = a.Bounds();
				foreach (var b in colliders)
				{
					if (b.gameObject == a.gameObject || now.Contains((b, a))) continue;
					var (bmin, bmax) = b.Bounds();
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					now.Add((a, b));
					if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
					Send(a.gameObject, new Collision { collider = b });
					Send(b.gameObject, new Collision { collider = a });
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(GameObject g, Collision c)
		{
			if (!g.activeInHierarchy) return;
			foreach (var m in g.components.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList())
				Engine.Call(m, "OnCollisionEnter", c);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
		{
			hit = default;
			var dir = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (var c in Engine.Active<Collider>())
			{
				float d = c.Hit(origin, dir);
				if (d < 0 || d > maxDistance || d >= best) continue;
				best = d;
				hit = new RaycastHit { collider = c };
			}
			return hit.collider != null;
		}
	}
}
