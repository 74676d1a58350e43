// Stand-in for the game engine's built-in components (UnityEngine): camera, renderers, meshes,
// light, sound, particles and the navigation agent, with the members the game's scripts use.
// Nothing is drawn or played: each keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 1f;
		public float[] layerCullDistances = new float[32];
		/// <summary>The layers the camera shows, one bit a layer.</summary>
		public int cullingMask = -1;

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.all)
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		/// <summary>The camera rendering now, while the engine calls OnWillRenderObject; null otherwise.</summary>
		public static Camera current { get; internal set; }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographic ? orthographicSize : Mathf.Abs(local.z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (halfHeight < 1e-6f) halfHeight = 1e-6f;
			return new Vector3(local.x / (halfHeight * aspect) * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
		}

		/// <summary>The world point at viewport x, y and at distance z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfHeight * aspect, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

		public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>A mesh's arrays are copied in and out, as the engine copies them.</summary>
	public class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0];
		int[] meshTriangles = new int[0];
		Vector2[] meshUv = new Vector2[0];
		Vector3[] meshNormals = new Vector3[0];
		Vector4[] meshTangents = new Vector4[0];

		public Vector3[] vertices { get { return (Vector3[])meshVertices.Clone(); } set { meshVertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])meshTriangles.Clone(); } set { meshTriangles = (int[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])meshUv.Clone(); } set { meshUv = (Vector2[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])meshNormals.Clone(); } set { meshNormals = (Vector3[])value.Clone(); } }
		public Vector4[] tangents { get { return (Vector4[])meshTangents.Clone(); } set { meshTangents = (Vector4[])value.Clone(); } }

		/// <summary>The box around the vertices.</summary>
		public Bounds bounds
		{
			get
			{
				if (meshVertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 lo = meshVertices[0], hi = meshVertices[0];
				foreach (Vector3 v in meshVertices)
				{
					lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
					hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Light : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleEmitter : Component
	{
		public float minEmission;
		public float maxEmission;
	}

	public class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; private set; }

		/// <summary>Sets where the agent heads; there is no walking here.</summary>
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}
	}
}
