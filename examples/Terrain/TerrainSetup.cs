// What the terrain tool's editor holds before a generation: two neighbouring terrains (flat, with
// one hill on the first), and the tool's prelayers. The outer prelayer has a layer of rocks on low
// ground and a layer of trees on high ground; each tree opens a nested prelayer of grass around it.
using UnityEngine;

public static class TerrainSetup
{
	public const int Resolution = 33;
	public static readonly Vector3 Size = new Vector3(100f, 50f, 100f);

	public static Terrain MakeTerrain(string name, Vector3 position, bool hill)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		Terrain terrain = go.AddComponent<Terrain>();
		TerrainData data = new TerrainData();
		data.heightmapResolution = Resolution;
		data.size = Size;
		float[,] heights = new float[Resolution, Resolution];
		for (int y = 0; y < Resolution; y++)
			for (int x = 0; x < Resolution; x++)
				heights[y, x] = hill && x == 16 && y == 16 ? 0.5f : 0.1f + 0.001f * x;
		data.SetHeights(0, 0, heights);
		terrain.terrainData = data;
		return terrain;
	}

	/// <summary>The tool over the two terrains, side by side along x, each the other's neighbour.</summary>
	public static terraincomposer_save Composer(bool worldMode)
	{
		terraincomposer_save tc = new GameObject("TerrainComposer").AddComponent<terraincomposer_save>();
		tc.generate_world_mode = worldMode;
		tc.terrains.Add(new terraincomposer_save.terrain_class { name = "West", terrain = MakeTerrain("West", Vector3.zero, true) });
		tc.terrains.Add(new terraincomposer_save.terrain_class { name = "East", terrain = MakeTerrain("East", new Vector3(Size.x, 0f, 0f), false) });
		tc.terrains[0].neighbor.right = 1;
		tc.terrains[1].neighbor.left = 0;

		tc.filter.Add(new terraincomposer_save.filter_class { range_start = 0f, range_end = 0.3f });
		tc.filter.Add(new terraincomposer_save.filter_class { range_start = 0.4f, range_end = 1f });
		tc.filter.Add(new terraincomposer_save.filter_class { range_start = 0f, range_end = 1f });

		terraincomposer_save.prelayer_class outer = new terraincomposer_save.prelayer_class();
		outer.layer.Add(Layer(0, new terraincomposer_save.object_class()));
		terraincomposer_save.object_class tree = new terraincomposer_save.object_class { prelayer_created = true, prelayer_index = 1, scale_end = new Vector3(1.1f, 1.1f, 1.1f) };
		outer.layer.Add(Layer(1, tree));
		terraincomposer_save.prelayer_class grass = new terraincomposer_save.prelayer_class { index = 1 };
		grass.prearea.area_old = new Rect(-5f, -5f, 10f, 10f);
		grass.prearea.step_old = new Vector2(4f, 3f);
		grass.layer.Add(Layer(2, new terraincomposer_save.object_class()));
		tc.prelayers.Add(outer);
		tc.prelayers.Add(grass);
		return tc;
	}

	static terraincomposer_save.layer_class Layer(int filter, terraincomposer_save.object_class placed)
	{
		terraincomposer_save.layer_class layer = new terraincomposer_save.layer_class();
		layer.prefilter.filter_index.Add(filter);
		layer.object_output.@object.Add(placed);
		return layer;
	}

	/// <summary>The editor's part: starts on the first terrain, then calls generate_object for the current prelayer until the generation ends; returns the calls' results.</summary>
	public static System.Collections.Generic.List<int> Generate(terraincomposer_save tc)
	{
		System.Collections.Generic.List<int> results = new System.Collections.Generic.List<int>();
		tc.prelayer_stack.Clear();
		tc.prelayer_stack.Add(0);
		tc.prelayer = tc.prelayers[0];
		tc.generate = tc.find_terrain(true);
		tc.preterrain = tc.terrains[tc.prelayer.count_terrain];
		tc.generate_terrain_start();
		while (tc.generate && results.Count < 100000)
			results.Add(tc.generate_object(tc.prelayer));
		return results;
	}
}
