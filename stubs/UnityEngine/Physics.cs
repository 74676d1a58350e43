// Stand-in for the game engine's physics (UnityEngine): colliders, the rigid body, ray and
// overlap tests and the contact messages, with the members the game's scripts use.
using System;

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

	public static class Physics
	{
		// Declared only: ray tests against colliders and terrain come with the engine's physics.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { throw new NotImplementedException(); }

		// Declared only: ray tests against colliders and terrain come with the engine's physics.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { throw new NotImplementedException(); }

		// Declared only: ray tests against colliders and terrain come with the engine's physics.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { throw new NotImplementedException(); }

		// Declared only: ray tests against colliders and terrain come with the engine's physics.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { throw new NotImplementedException(); }

		// Declared only: overlap tests come with the engine's physics.
		public static Collider[] OverlapSphere(Vector3 position, float radius) { throw new NotImplementedException(); }

		// Declared only: ray tests against colliders and terrain come with the engine's physics.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { throw new NotImplementedException(); }
	}
}
