// Stand-in for Unity's engine (UnityEngine): physics without a simulation. Bodies keep the motion
// that forces give them but never move by themselves; the host reports contacts as events; rays
// find colliders; the orthographic camera maps screen points to the world.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14 }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;

		/// <summary>An impulse adds force over mass to the velocity; a force acts for one frame.</summary>
		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += force * (mode == ForceMode.Impulse ? 1f : Time.deltaTime) / mass;
		}

		public void AddTorque (Vector3 torque)
		{
			angularVelocity += torque * Time.deltaTime / mass;
		}

		public void ResetInertiaTensor () { }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The distance along the ray to where it enters the collider, or null.</summary>
		internal virtual float? Hit (Ray ray) => null;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3 (1f, 1f, 1f);

		internal override float? Hit (Ray ray)
		{
			Vector3 s = transform.lossyScale, c = transform.position;
			float [] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z };
			float [] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float [] half = { Math.Abs (size.x * s.x) / 2, Math.Abs (size.y * s.y) / 2, Math.Abs (size.z * s.z) / 2 };
			float near = 0f, far = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				if (d [i] == 0) {
					if (Math.Abs (o [i]) > half [i]) return null;
					continue;
				}
				float t1 = (-half [i] - o [i]) / d [i], t2 = (half [i] - o [i]) / d [i];
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
			}
			return near <= far ? near : (float?)null;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float? Hit (Ray ray)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max (Math.Abs (s.x), Math.Max (Math.Abs (s.y), Math.Abs (s.z)));
			Vector3 oc = ray.origin - transform.position;
			float b = oc.x * ray.direction.x + oc.y * ray.direction.y + oc.z * ray.direction.z;
			float disc = b * b - (oc.magnitude * oc.magnitude - r * r);
			if (disc < 0) return null;
			float t = -b - (float)Math.Sqrt (disc);
			return t >= 0 ? t : -b + (float)Math.Sqrt (disc) >= 0 ? 0f : (float?)null;
		}
	}

	/// <summary>A contact as the host reports it.</summary>
	public class Collision
	{
		public Transform transform;
		public Vector3 relativeVelocity;

		public Collision (Transform other, Vector3 relativeVelocity)
		{
			transform = other;
			this.relativeVelocity = relativeVelocity;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object that the ray crosses.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit ();
			var best = Object.FindObjectsOfType<Collider> ().Where (c => c.enabled)
				.Select (c => (c, d: c.Hit (ray))).Where (h => h.d != null).OrderBy (h => h.d).FirstOrDefault ();
			if (best.c is null) return false;
			hit.transform = best.c.transform;
			return true;
		}
	}

	/// <summary>An orthographic camera looking along +z: the screen centre is the camera's position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int pixelWidth = 1280;
		public int pixelHeight = 720;

		float UnitsPerPixel => 2f * orthographicSize / pixelHeight;

		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 ((p.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - c.y) / UnitsPerPixel + pixelHeight / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay (Vector3 p) => new Ray (ScreenToWorldPoint (new Vector3 (p.x, p.y, 0f)), new Vector3 (0f, 0f, 1f));
	}
}
