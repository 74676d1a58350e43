// Stand-in for the game engine's terrain (UnityEngine.Terrain and TerrainData): a heightmap,
// trees, detail layers and alphamaps, with the members the game's scripts use.
using System;

namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		/// <summary>The first enabled terrain on an active object.</summary>
		public static Terrain activeTerrain { get { return Object.FindObjectOfType<Terrain>(); } }
	}

	public struct TreeInstance
	{
		/// <summary>Position on the terrain, each axis from 0 to 1.</summary>
		public Vector3 position;
		public float widthScale;
		public float heightScale;
		public Color color;
		public int prototypeIndex;
	}

	public class TreePrototype
	{
		public GameObject prefab;
	}

	public class TerrainData : Object
	{
		int resolution = 33;
		float[,] heights = new float[33, 33];
		int[][,] detailLayers = new int[0][,];
		float[,,] alphamaps = new float[1, 1, 1];

		/// <summary>World size: x and z across the terrain, y the height of a heightmap value of 1.</summary>
		public Vector3 size = new Vector3(1000f, 600f, 1000f);
		public TreeInstance[] treeInstances = new TreeInstance[0];
		public TreePrototype[] treePrototypes = new TreePrototype[0];

		/// <summary>Samples along each side of the heightmap; setting it clears the heights.</summary>
		public int heightmapResolution
		{
			get { return resolution; }
			set { resolution = Math.Max(2, value); heights = new float[resolution, resolution]; }
		}

		/// <summary>Heights from 0 to 1, indexed [y, x], starting at sample (xBase, yBase).</summary>
		public void SetHeights(int xBase, int yBase, float[,] values)
		{
			for (int y = 0; y < values.GetLength(0); y++)
				for (int x = 0; x < values.GetLength(1); x++)
					heights[yBase + y, xBase + x] = values[y, x];
		}

		/// <summary>The world height of sample (x, y).</summary>
		public float GetHeight(int x, int y)
		{
			x = Mathf.Clamp(x, 0, resolution - 1);
			y = Mathf.Clamp(y, 0, resolution - 1);
			return heights[y, x] * size.y;
		}

		/// <summary>The world height at (x, y), each from 0 to 1 across the terrain, between the samples.</summary>
		public float GetInterpolatedHeight(float x, float y)
		{
			float fx = Mathf.Clamp01(x) * (resolution - 1), fy = Mathf.Clamp01(y) * (resolution - 1);
			int x0 = Math.Min((int)fx, resolution - 2), y0 = Math.Min((int)fy, resolution - 2);
			float tx = fx - x0, ty = fy - y0;
			float bottom = Mathf.Lerp(GetHeight(x0, y0), GetHeight(x0 + 1, y0), tx);
			float top = Mathf.Lerp(GetHeight(x0, y0 + 1), GetHeight(x0 + 1, y0 + 1), tx);
			return Mathf.Lerp(bottom, top, ty);
		}

		/// <summary>The surface normal at (x, y), each from 0 to 1 across the terrain.</summary>
		public Vector3 GetInterpolatedNormal(float x, float y)
		{
			float step = 1f / (resolution - 1);
			float dx = (GetInterpolatedHeight(x + step, y) - GetInterpolatedHeight(x - step, y)) / (2f * step * size.x);
			float dz = (GetInterpolatedHeight(x, y + step) - GetInterpolatedHeight(x, y - step)) / (2f * step * size.z);
			return new Vector3(-dx, 1f, -dz).normalized;
		}

		public int detailWidth { get; private set; }
		public int detailHeight { get; private set; }

		/// <summary>Sets the detail resolution and the number of detail layers, clearing them.</summary>
		public void SetDetailResolution(int detailResolution, int layers)
		{
			detailWidth = detailHeight = detailResolution;
			detailLayers = new int[layers][,];
			for (int i = 0; i < layers; i++) detailLayers[i] = new int[detailResolution, detailResolution];
		}

		/// <summary>A copy of part of a detail layer, indexed as the layer is stored.</summary>
		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			int[,] result = new int[width, height];
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
					result[i, j] = detailLayers[layer][xBase + i, yBase + j];
			return result;
		}

		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			for (int i = 0; i < details.GetLength(0); i++)
				for (int j = 0; j < details.GetLength(1); j++)
					detailLayers[layer][xBase + i, yBase + j] = details[i, j];
		}

		public int alphamapWidth { get { return alphamaps.GetLength(0); } }
		public int alphamapHeight { get { return alphamaps.GetLength(1); } }

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			int layers = alphamaps.GetLength(2);
			float[,,] result = new float[width, height, layers];
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
					for (int l = 0; l < layers; l++)
						result[i, j, l] = alphamaps[x + i, y + j, l];
			return result;
		}

		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			if (x == 0 && y == 0 && (map.GetLength(0) != alphamaps.GetLength(0) || map.GetLength(1) != alphamaps.GetLength(1) || map.GetLength(2) != alphamaps.GetLength(2)))
				alphamaps = new float[map.GetLength(0), map.GetLength(1), map.GetLength(2)];
			for (int i = 0; i < map.GetLength(0); i++)
				for (int j = 0; j < map.GetLength(1); j++)
					for (int l = 0; l < map.GetLength(2); l++)
						alphamaps[x + i, y + j, l] = map[i, j, l];
		}
	}
}
