// Stand-in for UnityEngine's physics (Unity can't run here), kept plain: gravity, forces over a
// fixed step, boxes aligned to the axes, a body that comes down on a box without a rigidbody stops
// on it (no bounce), and OnCollisionEnter when two boxes start to touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		internal Vector3 force;
		internal List<Collider> touching = new List<Collider>();

		/// <summary>
		/// A force acting over the next fixed step.
		/// </summary>
		public void AddForce(float x, float y, float z) { force += new Vector3(x, y, z); }

		internal override Component copyTo(GameObject owner)
		{
			Rigidbody r = (Rigidbody)base.copyTo(owner);
			r.touching = new List<Collider>();
			return r;
		}
	}

	/// <summary>
	/// relativeForce acts each step along the body's own axes.
	/// </summary>
	public class ConstantForce : Behaviour
	{
		public Vector3 relativeForce;
	}

	public class Collider : Component
	{
	}

	/// <summary>
	/// Centred on its object.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal Vector3 min { get { return transform.position - size / 2; } }
		internal Vector3 max { get { return transform.position + size / 2; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public readonly Collider collider;
		public readonly ContactPoint[] contacts;

		internal Collision(Collider other, Vector3 point)
		{
			collider = other;
			contacts = new ContactPoint[] { new ContactPoint { point = point } };
		}

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	static class Physics
	{
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float skin = 0.001f;

		internal static void step(float dt)
		{
			List<BoxCollider> boxes = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().ToList();
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				if (!body)
					continue;
				ConstantForce push = body.constantForce;
				Vector3 force = body.force + (push && push.enabled ? body.transform.rotation * push.relativeForce : Vector3.zero);
				body.force = Vector3.zero;
				body.velocity += (force / body.mass + (body.useGravity ? gravity : Vector3.zero)) * dt;
				BoxCollider box = body.GetComponent<BoxCollider>();
				float bottomBefore = box ? box.min.y : 0;
				body.transform.position += body.velocity * dt;
				if (!box)
					continue;
				List<Collider> now = new List<Collider>();
				foreach (BoxCollider other in boxes.Where(b => b && b.gameObject != body.gameObject && touches(box, b)))
				{
					if (!other.rigidbody && body.velocity.y <= 0 && bottomBefore >= other.max.y - skin)
					{
						body.transform.position += new Vector3(0, other.max.y - box.min.y, 0);
						body.velocity.y = 0;
					}
					now.Add(other);
				}
				foreach (Collider other in now.Where(c => !body.touching.Contains(c)))
				{
					Vector3 p = body.transform.position;
					BoxCollider o = (BoxCollider)other;
					Vector3 point = new Vector3(Mathf.Max(o.min.x, Mathf.Min(p.x, o.max.x)), Mathf.Max(o.min.y, Mathf.Min(p.y, o.max.y)), Mathf.Max(o.min.z, Mathf.Min(p.z, o.max.z)));
					// The box that was hit hears of it first, then the moving body.
					tell(other.gameObject, new Collision(box, point));
					tell(body.gameObject, new Collision(other, point));
				}
				body.touching = now;
			}
		}

		static bool touches(BoxCollider a, BoxCollider b)
		{
			return a.min.x <= b.max.x + skin && b.min.x <= a.max.x + skin && a.min.y <= b.max.y + skin && b.min.y <= a.max.y + skin
				&& a.min.z <= b.max.z + skin && b.min.z <= a.max.z + skin;
		}

		static void tell(GameObject go, Collision collision)
		{
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
				if (b && b.enabled && go.active)
					Engine.send(b, "OnCollisionEnter", collision);
		}
	}
}
