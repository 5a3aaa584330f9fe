// Stand-in for the Unity 3.x engine's physics (headless build, not the engine): box physics with
// colliders as axis-aligned bounds, a CharacterController that stops and slides against solid
// colliders, raycasts, OverlapSphere, simple rigidbody motion and trigger enter/exit messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Simulates scene physics on boxes. Every collider is reduced to the world axis-aligned bounds
	/// of its shape, and raycasts, OverlapSphere, CharacterController.Move and trigger detection
	/// all test those boxes through Overlap or ClosestPoint. Physics.Step integrates each active
	/// Rigidbody and then refreshes trigger contacts, and Move also refreshes them after it
	/// resolves motion one axis at a time. Contact pairs are kept in a static set keyed by
	/// instance-ID order, and Forget and Reset clear that set.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger;
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }

		/// <summary>Extents of the shape in its own space, before scale.</summary>
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalExtents { get { return Vector3.one * 0.5f; } }

		public Bounds bounds
		{
			get
			{
				Vector3 c = LocalCenter, e = LocalExtents;
				Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}

		internal bool Usable { get { return !m_Destroyed && m_Enabled && m_GameObject.m_Active && m_GameObject.InScene; } }
		/// <summary>Moves with a CharacterController or Rigidbody on itself or above it.</summary>
		/// <summary>The nearest CharacterController or Rigidbody on itself or above it: the body it moves with.</summary>
		internal Component Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Component b = (Component)t.GetComponent<CharacterController>() ?? t.GetComponent<Rigidbody>();
					if (b != null) return b;
				}
				return null;
			}
		}
		/// <summary>
		/// The ray is tested against the bounds box whatever the shape, so sphere and capsule hits
		/// land on their box, and normal is left at zero. Unity, by contrast, hits the true shape
		/// and fills in the normal.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			// As in the engine, a ray starting inside a collider does not hit it.
			if (!bounds.IntersectRay(ray, out d) || d < 0f || d > distance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, m_Collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return Vector3.one * radius; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return new Vector3(radius, Mathf.Max(height * 0.5f, radius), radius); } }
	}

	/// <summary>
	/// The bounds come from the base unit cube and sharedMesh is never read, unlike Unity, which
	/// collides against the mesh itself.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public Vector3 moveDirection;
		public float moveLength;
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>
		/// slopeLimit and stepOffset are never read by Move, so the controller neither climbs steps
		/// nor respects slopes, unlike Unity.
		/// </summary>
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public bool detectCollisions = true;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return new Vector3(radius, Mathf.Max(height * 0.5f, radius), radius); } }

		/// <summary>Moves axis by axis (x, y, z); a solid collider in the way stops that axis at its face.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			CollisionFlags flags = CollisionFlags.None;
			List<Collider> hits = new List<Collider>();
			List<Collider> solids = Physics.All().Where(c => !c.isTrigger && c.Usable && !c.transform.IsChildOf(transform)
				&& !(c is CharacterController && !((CharacterController)c).detectCollisions)).ToList();
			for (int axis = 0; axis < 3; axis++)
			{
				if (motion[axis] == 0f) continue;
				Vector3 step = Vector3.zero;
				step[axis] = motion[axis];
				transform.position += step;
				Bounds me = bounds;
				foreach (Collider c in solids)
				{
					Bounds other = c.bounds;
					if (!Physics.Overlap(me, other)) continue;
					Vector3 p = transform.position;
					float push = motion[axis] > 0 ? other.min[axis] - me.max[axis] : other.max[axis] - me.min[axis];
					p[axis] += push;
					transform.position = p;
					me = bounds;
					if (!hits.Contains(c)) hits.Add(c);
					flags |= axis == 1 ? (motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
				}
			}
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			float dt = Time.deltaTime > 0f ? Time.deltaTime : Time.fixedDeltaTime;
			velocity = (transform.position - start) / dt;
			foreach (Collider c in hits)
				Host.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { controller = this, collider = c, point = Physics.ClosestPoint(c.bounds, transform.position), moveDirection = motion.normalized, moveLength = motion.magnitude });
			Physics.UpdateContacts();
			return flags;
		}
		/// <summary>
		/// speed.y is kept and only one frame's gravity is added on each call, so the fall speed
		/// never builds up. Unity, by contrast, ignores the y part of speed.
		/// </summary>
		public bool SimpleMove(Vector3 speed)
		{
			Move((speed + Physics.gravity * Time.deltaTime) * Time.deltaTime);
			return isGrounded;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.Force ? force / mass * Time.fixedDeltaTime : mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : mode == ForceMode.Impulse ? force / mass : force;
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		/// <summary>
		/// Force mode divides torque by mass and every other mode adds it unscaled. Unity scales
		/// torque by the inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += mode == ForceMode.Force ? torque / mass * Time.fixedDeltaTime : torque; }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		/// <summary>Pushes away from the centre, weaker with distance, nothing beyond the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 0f ? d / dist : Vector3.up) * explosionForce * falloff, mode);
		}
		/// <summary>
		/// The position is set at once, unlike Unity, which moves the body during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { }

		/// <summary>
		/// Bodies move with no collision response, so they pass through solid colliders and no
		/// OnCollision messages are sent. Unity resolves such contacts.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0f) velocity *= Mathf.Max(0f, 1f - drag * dt);
			transform.position += velocity * dt;
			if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity.normalized) * transform.rotation;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
		public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int kDefaultRaycastLayers = ~(1 << 2);
		public const int DefaultRaycastLayers = kDefaultRaycastLayers;
		static readonly HashSet<KeyValuePair<Collider, Collider>> s_Contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static IEnumerable<Collider> All()
		{
			foreach (GameObject go in Host.SceneObjects())
				foreach (Component c in go.m_Components) if (c is Collider && !c.m_Destroyed) yield return (Collider)c;
		}

		internal static bool Overlap(Bounds a, Bounds b)
		{
			const float eps = 1e-4f;
			return a.min.x < b.max.x - eps && a.max.x > b.min.x + eps
				&& a.min.y < b.max.y - eps && a.max.y > b.min.y + eps
				&& a.min.z < b.max.z - eps && a.max.z > b.min.z + eps;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Ray ray, float distance) { return Raycast(ray, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray) { return Raycast(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction), Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(new Ray(origin, direction), distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(new Ray(origin, direction), distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }

		/// <summary>The nearest solid (non-trigger) collider on a layer in the mask that the ray meets.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in All())
			{
				if (c.isTrigger || !c.Usable || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, distance) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> r = new List<RaycastHit>();
			foreach (Collider c in All())
			{
				RaycastHit h;
				if (!c.isTrigger && c.Usable && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, distance)) r.Add(h);
			}
			return r.ToArray();
		}

		/// <summary>Colliders (triggers too) whose bounds meet the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return All().Where(c => c.Usable && (layerMask & (1 << c.gameObject.layer)) != 0
				&& (ClosestPoint(c.bounds, position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		/// <summary>A fixed step: rigidbodies move, then trigger contacts are updated.</summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.m_Active) continue;
				Rigidbody r = go.GetComponent<Rigidbody>();
				if (r != null) r.Integrate(dt);
			}
			UpdateContacts();
		}

		/// <summary>Sends OnTriggerEnter to both sides of a new overlap between a moving collider and a trigger
		/// (or between a moving trigger and any collider), and OnTriggerExit when they part.</summary>
		internal static void UpdateContacts()
		{
			List<Collider> all = All().Where(c => c.Usable).ToList();
			Dictionary<Collider, Component> body = all.ToDictionary(c => c, c => c.Body);
			List<Collider> moving = all.Where(c => body[c] != null).ToList();
			Dictionary<Collider, Bounds> bounds = all.ToDictionary(c => c, c => c.bounds);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider a in moving)
				foreach (Collider b in all)
				{
					if (a == b || !(a.isTrigger || b.isTrigger) || body[a] == body[b]) continue;
					if (body[b] != null && b.GetInstanceID() < a.GetInstanceID()) continue;
					if (Overlap(bounds[a], bounds[b])) now.Add(Pair(a, b));
				}
			List<KeyValuePair<Collider, Collider>> entered = now.Where(p => !s_Contacts.Contains(p)).ToList();
			List<KeyValuePair<Collider, Collider>> exited = s_Contacts.Where(p => !now.Contains(p)).ToList();
			foreach (KeyValuePair<Collider, Collider> p in exited)
			{
				s_Contacts.Remove(p);
				if (p.Key.Usable && p.Value.Usable) { Message(p.Key, "OnTriggerExit", p.Value); Message(p.Value, "OnTriggerExit", p.Key); }
			}
			foreach (KeyValuePair<Collider, Collider> p in entered)
			{
				s_Contacts.Add(p);
				if (!p.Key.Usable || !p.Value.Usable) continue;
				Message(p.Key, "OnTriggerEnter", p.Value);
				if (p.Value.Usable && p.Key.Usable) Message(p.Value, "OnTriggerEnter", p.Key);
			}
		}

		static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
		}
		static void Message(Collider target, string name, Collider other) { Host.Send(target.gameObject, name, other); }

		internal static Vector3 ClosestPoint(Bounds b, Vector3 p)
		{
			return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
		}
		internal static void Forget(Collider c) { s_Contacts.RemoveWhere(p => p.Key == c || p.Value == c); }
		internal static void Reset() { s_Contacts.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }
	}
}
