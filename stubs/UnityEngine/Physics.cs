// Stand-in for the Unity engine: 2D physics in the fixed step. Bodies move by their forces and drag;
// colliders are circles or unturned boxes, and overlapping colliders get trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Collider : Component { }

	public class Collider2D : Behaviour
	{
		internal virtual float Radius { get { return 0.5f; } }

		// Half the width and height of a box; none for a circle.
		internal virtual Vector2? HalfSize { get { return null; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override float Radius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2? HalfSize
		{
			get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
		}
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector2 velocity;
		public float angularVelocity;
		Vector2 force;
		float torque;

		float Angle { get { Quaternion q = transform.rotation; return 2 * Mathf.Atan2(q.z, q.w) * Mathf.Rad2Deg; } }

		float Inertia
		{
			get
			{
				// Inertia here uses a circle collider's radius, or 0.5 for any other shape,
				// whereas Unity computes it from the shapes of all attached colliders.
				CircleCollider2D circle = GetComponent<CircleCollider2D>();
				float r = circle != null ? circle.Radius : 0.5f;
				return Math.Max(0.5f * mass * r * r, 0.0001f);
			}
		}

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) velocity += f / mass;
			else force += f;
		}

		public void AddRelativeForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(Quaternion.Euler(0, 0, Angle) * f, mode);
		}

		public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) angularVelocity += t / Inertia * Mathf.Rad2Deg;
			else torque += t;
		}

		/// <summary>
		/// No gravity acts in this stub, whereas Unity's bodies fall by Physics2D.gravity times
		/// gravityScale, which defaults to 1.
		/// </summary>
		internal void Step(float dt)
		{
			velocity += force / mass * dt;
			velocity *= 1 / (1 + dt * drag);
			angularVelocity += torque / Inertia * Mathf.Rad2Deg * dt;
			angularVelocity *= 1 / (1 + dt * angularDrag);
			force = new Vector2(0, 0);
			torque = 0;
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
			transform.rotation = Quaternion.Euler(0, 0, Angle + angularVelocity * dt);
		}
	}

	public static class Physics2D
	{
		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		internal static void Clear() { touching.Clear(); }

		static bool Live(Collider2D c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		internal static void Step(float dt)
		{
			List<GameObject> live = Engine.Active.ToList();
			foreach (Rigidbody2D body in live.SelectMany(o => o.components).OfType<Rigidbody2D>().ToList()) body.Step(dt);
			List<Collider2D> colliders = live.SelectMany(o => o.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
			Vector2[] centers = colliders.Select(c => (Vector2)c.transform.position).ToArray();
			float[] radii = colliders.Select(c => c.Radius).ToArray();
			Vector2?[] halves = colliders.Select(c => c.HalfSize).ToArray();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					// Any overlapping pair of enabled colliders on different objects gets trigger
					// messages here; Unity sends them only when at least one collider is a trigger
					// and a Rigidbody2D is involved.
					if (Overlap(centers[i], halves[i], radii[i], centers[j], halves[j], radii[j]) && !ReferenceEquals(colliders[i].gameObject, colliders[j].gameObject))
					{
						now.Add(Tuple.Create(colliders[i], colliders[j]));
					}
				}
			}
			foreach (Tuple<Collider2D, Collider2D> pair in touching.Where(p => !now.Contains(p)).ToList())
			{
				Send(pair.Item1, "OnTriggerExit2D", pair.Item2);
				Send(pair.Item2, "OnTriggerExit2D", pair.Item1);
			}
			foreach (Tuple<Collider2D, Collider2D> pair in now.Where(p => !touching.Contains(p)).ToList())
			{
				Send(pair.Item1, "OnTriggerEnter2D", pair.Item2);
				Send(pair.Item2, "OnTriggerEnter2D", pair.Item1);
			}
			touching = now;
		}

		// Circles by their radii; a box against a box by its sides, and against a circle by its nearest point.
		static bool Overlap(Vector2 a, Vector2? halfA, float radiusA, Vector2 b, Vector2? halfB, float radiusB)
		{
			if (halfA == null && halfB != null) return Overlap(b, halfB, radiusB, a, halfA, radiusA);
			Vector2 d = b - a;
			if (halfA == null) return d.sqrMagnitude < (radiusA + radiusB) * (radiusA + radiusB);
			Vector2 half = halfA.Value;
			if (halfB != null) return Math.Abs(d.x) < half.x + halfB.Value.x && Math.Abs(d.y) < half.y + halfB.Value.y;
			Vector2 nearest = new Vector2(Mathf.Clamp(d.x, -half.x, half.x), Mathf.Clamp(d.y, -half.y, half.y));
			return (d - nearest).sqrMagnitude < radiusB * radiusB;
		}

		static void Send(Collider2D to, string message, Collider2D other)
		{
			if (Live(to)) to.gameObject.SendMessage(message, other);
		}
	}
}
