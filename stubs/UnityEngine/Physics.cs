// Stand-in for the game engine's physics (UnityEngine): colliders, the rigid body, ray and
// overlap tests and the contact messages, with the members the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The capsule's axis: 0 x, 1 y, 2 z.</summary>
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
				size[direction] = Mathf.Max(height, radius * 2f);
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
			}
		}
	}

	public class TerrainCollider : Collider
	{
	}

	public enum RigidbodyConstraints
	{
		None = 0
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Nothing here reads this field or moves the body under gravity or velocity, unlike Unity,
		/// whose rigid bodies fall and are pushed apart when they collide.
		/// </summary>
		public bool useGravity = true;
		public bool freezeRotation;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;

		/// <summary>Moves the body's object to the world position.</summary>
		public void MovePosition(Vector3 position) { transform.position = position; }

		/// <summary>Turns the body's object to the world rotation.</summary>
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider otherCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;

		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	/// <summary>
	/// Plain physics: rays and overlaps against collider boxes and terrain heights, and once a
	/// fixed step the contact messages of the pairs that touch, when one of them has a rigid body.
	/// </summary>
	public static class Physics
	{
		/// <summary>Every layer but Ignore Raycast (2).</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		/// <summary>The nearest collider on the ray within maxDistance, on a layer of the mask.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Cast(origin, direction, 0f, maxDistance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return Cast(origin, direction, 0f, float.PositiveInfinity, DefaultRaycastLayers).ToArray();
		}

		/// <summary>A ray of that radius: the nearest collider it sweeps into.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Cast(origin, direction, radius, maxDistance, DefaultRaycastLayers))
			{
				if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		/// <summary>The colliders whose boxes, or terrain surface, come within radius of the position.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				Terrain terrain = c.GetComponent<Terrain>();
				if (terrain != null ? Mathf.Abs(position.y - HeightAt(terrain, position)) <= radius : Distance(c.bounds, position) <= radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) list.Add(c);
			return list;
		}

		static float HeightAt(Terrain terrain, Vector3 point)
		{
			Vector3 origin = terrain.transform.position, size = terrain.terrainData.size;
			return terrain.terrainData.GetInterpolatedHeight((point.x - origin.x) / size.x, (point.z - origin.z) / size.z) + origin.y;
		}

		static bool OverTerrain(Terrain terrain, Vector3 point)
		{
			Vector3 origin = terrain.transform.position, size = terrain.terrainData.size;
			return point.x >= origin.x && point.x <= origin.x + size.x && point.z >= origin.z && point.z <= origin.z + size.z;
		}

		static float Distance(Bounds b, Vector3 p)
		{
			Vector3 lo = b.center - b.size * 0.5f, hi = b.center + b.size * 0.5f;
			Vector3 nearest = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
			return Vector3.Distance(nearest, p);
		}

		/// <summary>
		/// Each collider is tested as its world box grown by the radius, or as a terrain height
		/// field, where Unity tests the collider's true shape; a ray can therefore hit here where
		/// Unity would miss a rotated box or a capsule's rounded end.
		/// </summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			direction = direction.normalized;
			if (direction.sqrMagnitude < 0.5f) return hits;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Terrain terrain = c.GetComponent<Terrain>();
				RaycastHit hit;
				if (terrain != null ? HitTerrain(terrain, origin, direction, maxDistance, out hit) : HitBox(c.bounds, radius, origin, direction, maxDistance, out hit))
				{
					hit.collider = c;
					hits.Add(hit);
				}
			}
			return hits;
		}

		/// <summary>The ray against the box grown by the radius, by the slab method; the normal is the face's.</summary>
		static bool HitBox(Bounds b, float radius, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 lo = b.center - b.size * 0.5f - Vector3.one * radius, hi = b.center + b.size * 0.5f + Vector3.one * radius;
			float near = 0f, far = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(direction[i]) < 1e-8f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - origin[i]) / direction[i], t2 = (hi[i] - origin[i]) / direction[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > near) { near = t1; axis = i; }
				if (t2 < far) far = t2;
				if (near > far) return false;
			}
			hit.distance = near;
			hit.point = origin + direction * near;
			Vector3 normal = -direction;
			if (axis >= 0)
			{
				normal = Vector3.zero;
				normal[axis] = direction[axis] > 0f ? -1f : 1f;
			}
			hit.normal = normal;
			return true;
		}

		/// <summary>Steps along the ray until it goes below the terrain's surface, then halves the step to the crossing.</summary>
		static bool HitTerrain(Terrain terrain, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 size = terrain.terrainData.size;
			float step = Mathf.Max(size.x, size.z) / (terrain.terrainData.heightmapResolution * 2f);
			// A ray that starts far away is moved to the terrain's box first.
			Bounds box = new Bounds(terrain.transform.position + new Vector3(size.x, size.y, size.z) * 0.5f, new Vector3(size.x, size.y * 2f + 1f, size.z));
			RaycastHit entry;
			if (!HitBox(box, 0f, origin, direction, maxDistance, out entry)) return false;
			float previous = entry.distance;
			for (float t = entry.distance; t <= maxDistance && t <= entry.distance + size.magnitude * 2f; t += step)
			{
				Vector3 p = origin + direction * t;
				if (!OverTerrain(terrain, p)) { previous = t; continue; }
				if (p.y > HeightAt(terrain, p)) { previous = t; continue; }
				float a = previous, b = t;
				for (int i = 0; i < 20; i++)
				{
					float m = (a + b) * 0.5f;
					Vector3 q = origin + direction * m;
					if (q.y > HeightAt(terrain, q)) a = m; else b = m;
				}
				hit.distance = b;
				hit.point = origin + direction * b;
				Vector3 origin0 = terrain.transform.position;
				hit.normal = terrain.terrainData.GetInterpolatedNormal((hit.point.x - origin0.x) / size.x, (hit.point.z - origin0.z) / size.z);
				return true;
			}
			return false;
		}

		static Rigidbody AttachedBody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody body = t.GetComponent<Rigidbody>();
				if (body != null) return body;
			}
			return null;
		}

		static bool Touch(Collider a, Collider b)
		{
			Terrain ta = a.GetComponent<Terrain>(), tb = b.GetComponent<Terrain>();
			if (ta != null && tb != null) return false;
			if (ta != null || tb != null)
			{
				Terrain terrain = ta ?? tb;
				Bounds box = (ta != null ? b : a).bounds;
				return OverTerrain(terrain, box.center) && box.center.y - box.size.y * 0.5f <= HeightAt(terrain, box.center);
			}
			Bounds x = a.bounds, y = b.bounds;
			for (int i = 0; i < 3; i++)
				if (Mathf.Abs(x.center[i] - y.center[i]) > (x.size[i] + y.size[i]) * 0.5f) return false;
			return true;
		}

		/// <summary>
		/// One fixed step's contacts: OnTriggerEnter, OnTriggerStay and OnTriggerExit for pairs with a
		/// trigger, OnCollisionEnter when two solid colliders first touch; each message goes to both
		/// colliders' objects and the objects of their rigid bodies.
		/// </summary>
		internal static void Simulate()
		{
			// Solid pairs get only OnCollisionEnter in this stub, where Unity also sends
			// OnCollisionStay while they touch and OnCollisionExit when they part.
			List<Collider> colliders = Colliders();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = AttachedBody(a), rb = AttachedBody(b);
					if ((ra == null && rb == null) || (ra != null && ra == rb) || !Touch(a, b)) continue;
					long key = Key(a, b);
					now[key] = new[] { a, b };
					bool first = !touching.ContainsKey(key);
					if (a.isTrigger || b.isTrigger)
					{
						string message = first ? "OnTriggerEnter" : "OnTriggerStay";
						messages.Add(() => { Send(a, ra, message, b); Send(b, rb, message, a); });
					}
					else if (first)
					{
						messages.Add(() => { Send(a, ra, "OnCollisionEnter", Contact(a, b)); Send(b, rb, "OnCollisionEnter", Contact(b, a)); });
					}
				}
			}
			foreach (KeyValuePair<long, Collider[]> pair in touching)
			{
				Collider a = pair.Value[0], b = pair.Value[1];
				if (now.ContainsKey(pair.Key) || !a || !b || !(a.isTrigger || b.isTrigger)) continue;
				messages.Add(() => { Send(a, AttachedBody(a), "OnTriggerExit", b); Send(b, AttachedBody(b), "OnTriggerExit", a); });
			}
			touching = now;
			foreach (Action m in messages) m();
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		static Collision Contact(Collider self, Collider other)
		{
			Vector3 point = (self.bounds.center + other.bounds.center) * 0.5f;
			Vector3 normal = (self.bounds.center - other.bounds.center).normalized;
			if (other.GetComponent<Terrain>() != null)
			{
				point = self.bounds.center;
				point.y = HeightAt(other.GetComponent<Terrain>(), point);
				normal = Vector3.up;
			}
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal, otherCollider = other } } };
		}

		static void Send(Collider target, Rigidbody body, string message, object value)
		{
			if (target) target.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			if (body && body.gameObject != target.gameObject) body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Clear() { touching.Clear(); }
	}
}
