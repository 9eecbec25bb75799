// Stand-in for the Unity engine: rigid bodies, sphere colliders, the camera and ray casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool isKinematic;
		public Vector3 velocity = Vector3.zero;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
			velocity += mode == ForceMode.Force ? (Scene.deltaTime / mass) * force : force;
	}

	// A sphere: radius times the object's scale.
	public class Collider : Component
	{
		public float radius = 0.5f;
		public bool isTrigger;
		/// <summary>
		/// Only the x scale is used. Unity scales a sphere collider by the largest absolute axis of
		/// lossyScale.
		/// </summary>
		internal float worldRadius => radius * transform.lossyScale.x;
		internal Vector3 velocity => rigidbody == null ? Vector3.zero : rigidbody.velocity;
	}

	public struct ContactPoint { public Vector3 normal; }

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit { public Collider collider; }

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Moves the bodies by their velocity, then tells each pair that starts to overlap.
		internal static void Simulate()
		{
			// Bodies move only by their velocity here, with no gravity. Unity applies gravity to a
			// rigid body by default.
			foreach (Rigidbody body in Scene.Find<Rigidbody>().Where(b => !b.isKinematic))
				body.transform.position += Scene.deltaTime * body.velocity;
			List<Collider> colliders = Scene.Find<Collider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in colliders)
				foreach (Collider b in colliders) {
					Vector3 apart = a.transform.position - b.transform.position;
					if (a == b || apart.magnitude >= a.worldRadius + b.worldRadius) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger)
						Scene.Send(a.gameObject, "OnTriggerEnter", b);
					else
						Scene.Send(a.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = b.velocity - a.velocity, contacts = new[] { new ContactPoint { normal = apart.normalized } } });
				}
			touching = now;
		}

		// Hits the nearest collider ahead along the ray.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = default;
			float nearest = float.MaxValue;
			foreach (Collider c in Scene.Find<Collider>()) {
				Vector3 toCentre = c.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				if (along > 0 && along < nearest && (toCentre - along * ray.direction).magnitude <= c.worldRadius) {
					nearest = along;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	// Orthographic, looking along +z; pixels count from the bottom left.
	public class Camera : Component
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent(typeof(Camera)) as Camera).FirstOrDefault();

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * unitsPerPixel, (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
	}
}
