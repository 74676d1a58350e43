/*
 * Tests the terrain composer built by TerrainSetup and several context-menu terrain tools. The
 * generation test counts objects placed per prelayer and layer under different composer settings.
 * The conversion test compares mesh vertices and normals with terrain heights. The tool test
 * invokes context-menu methods by reflection and checks detail layers, trees and colliders.
 * Smaller tests cover the angle helpers and an app-state client type from the Google Play Games
 * plugin that refuses both of its calls.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TerrainToolTests
{
	/// <summary>
	/// Returns the placement counter of one layer in one prelayer after generation.
	/// </summary>
	static int Placed(terraincomposer_save tc, int prelayer, int layer) { return tc.prelayers[prelayer].layer[layer].object_output.placed; }

	[Fact]
	public void GenerationPlacesObjectsOpensAndClosesNestedAreasAndEndsOverAllTerrains()
	{
		Host.Fresh();
		terraincomposer_save tc = TerrainSetup.Composer(true);
		List<int> results = TerrainSetup.Generate(tc);
		// Rocks on every cell inside a terrain but the hill; the tree on the hill; grass on the tree's 5 x 5 cells.
		Assert.Equal(199, Placed(tc, 0, 0));
		Assert.Equal(1, Placed(tc, 0, 1));
		Assert.Equal(25, Placed(tc, 1, 0));
		Assert.Equal(new[] { 3, 2, 2 }, results);
		// After generation the prelayer stack holds only prelayer 0 and the current prelayer is
		// that one again, so every nested area opened during the run was closed.
		Assert.Equal(new List<int> { 0 }, tc.prelayer_stack);
		Assert.Equal(tc.prelayers[0], tc.prelayer);
		Assert.False(tc.generate);
		Assert.True(tc.terrains.TrueForAll(t => t.applied));

		// One terrain after the other: each terrain's own cells, the edges included, then the end.
		Host.Fresh();
		tc = TerrainSetup.Composer(false);
		TerrainSetup.Generate(tc);
		// Going terrain by terrain gives 241 rock placements against 199 in the combined run, and
		// count_terrain of 2 shows the first prelayer visited both terrains.
		Assert.Equal(120 + 121, Placed(tc, 0, 0));
		Assert.Equal(1, Placed(tc, 0, 1));
		Assert.Equal(25, Placed(tc, 1, 0));
		Assert.True(tc.generateDone);
		Assert.False(tc.generate);
		Assert.Equal(2, tc.prelayers[0].count_terrain);

		// A range that ends at the hill's height (0.5) leaves the hill out: no tree, no grass.
		Host.Fresh();
		tc = TerrainSetup.Composer(true);
		tc.filter[1].range_end = 0.5f;
		TerrainSetup.Generate(tc);
		Assert.Equal(0, Placed(tc, 0, 1));
		Assert.Equal(0, Placed(tc, 1, 0));
		Assert.False(tc.generate);

		// A rock curve at 1 picks the last rock; a tree with a fixed x scale still opens its grass area.
		Host.Fresh();
		tc = TerrainSetup.Composer(true);
		tc.prelayers[0].layer[0].object_output.object_value.curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
		tc.prelayers[0].layer[1].object_output.@object[0].scale_end = new Vector3(1f, 1.1f, 1.1f);
		TerrainSetup.Generate(tc);
		Assert.Equal(199, Placed(tc, 0, 0));
		Assert.Equal(25, Placed(tc, 1, 0));
		Assert.False(tc.generate);
	}

	/// <summary>
	/// Returns the shared mesh of the first MeshFilter found whose object has the given name, or
	/// null when there is none.
	/// </summary>
	static Mesh MeshOf(string name)
	{
		foreach (MeshFilter f in Object.FindObjectsOfType<MeshFilter>())
			if (f.name == name) return f.sharedMesh;
		return null;
	}

	[Fact]
	public void TerrainsBecomeMeshesWithSmoothNormalsAcrossTheirBorder()
	{
		Host.Fresh();
		terraincomposer_save tc = TerrainSetup.Composer(true);
		// Each mesh has one vertex per heightmap sample, r × r, stored row by row, so sample
		// (column, row) is at index row × r + column.
		Assert.Equal("Converting 2 terrains to meshes done", tc.convert_terrains_to_mesh());
		Mesh west = MeshOf("West"), east = MeshOf("East");
		int r = TerrainSetup.Resolution;
		Assert.Equal(r * r, west.vertices.Length);
		Assert.Equal(tc.terrains[0].terrain.terrainData.GetHeight(16, 16), west.vertices[16 * r + 16].y);
		// The east mesh's last vertex is heightmap sample (32, 32) at (100, h, 100), so r is 33
		// and each terrain spans 100 units.
		Assert.Equal(new Vector3(100f, tc.terrains[1].terrain.terrainData.GetHeight(32, 32), 100f), east.vertices[r * r - 1]);
		Vector3[] wn = west.normals, en = east.normals;
		// Row by row, the west mesh's last column must equal the east mesh's first column. The two
		// end rows are skipped, and normals there must be nearly upright (y > 0.9).
		for (int row = 1; row < r - 1; row++)
		{
			Assert.Equal(wn[row * r + r - 1], en[row * r]);
			Assert.True(wn[row * r + r - 1].y > 0.9f);
		}
		// Round the hill the normals lean away from it.
		Assert.True(wn[16 * r + 15].x > 0.1f && wn[16 * r + 17].x < -0.1f);

		// A 257 resolution is refused while both terrains are still assigned, and a missing
		// terrain is reported with its own message; every outcome comes back as the returned
		// string.
		tc.terrains[1].terrain.terrainData.heightmapResolution = 257;
		Assert.Equal("Can only convert 33, 65 and 129 heightmap resolution at the moment", tc.convert_terrains_to_mesh());
		tc.terrains[1].terrain = null;
		Assert.Equal("All terrains must be assigned", tc.convert_terrains_to_mesh());
	}

	/// <summary>Runs the component's method as its context menu item runs it.</summary>
	static void Menu(Component target, string item)
	{
		// Scans all public and non-public instance methods and invokes, with no arguments, every
		// method whose ContextMenu item text matches.
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			foreach (ContextMenu menu in m.GetCustomAttributes(typeof(ContextMenu), false))
				if (menu.menuItem == item) m.Invoke(target, null);
	}

	/// <summary>
	/// Builds a terrain named Field with detail resolution 4 and a 4 × 4 alphamap of 2 layers. In
	/// layer 1 the cell [1,2] is 0.5 and [3,0] is 1; every other cell is 0.
	/// </summary>
	static TerrainData Field()
	{
		Terrain terrain = TerrainSetup.MakeTerrain("Field", Vector3.zero, false);
		TerrainData data = terrain.terrainData;
		data.SetDetailResolution(4, 2);
		float[,,] alpha = new float[4, 4, 2];
		alpha[1, 2, 1] = 0.5f;
		alpha[3, 0, 1] = 1f;
		data.SetAlphamaps(0, 0, alpha);
		return data;
	}

	[Fact]
	public void TerrainToolsMarkTheBattlefieldDropTreesOutsideAndMakeTreeColliders()
	{
		Host.Fresh();
		TerrainData data = Field();
		SendOutOfBattleField send = Host.Add<SendOutOfBattleField>("Send");
		send.Layer = 1;
		// Detail layer 1 must be 1 at exactly the two cells where alphamap layer 1 is nonzero, 0.5
		// and 1 alike, for a sum of 2.
		Menu(send, "Execute");
		int[,] marked = data.GetDetailLayer(0, 0, 4, 4, 1);
		Assert.Equal(1, marked[1, 2]);
		Assert.Equal(1, marked[3, 0]);
		Assert.Equal(2, System.Linq.Enumerable.Sum(System.Linq.Enumerable.Cast<int>(marked)));

		// Layer 0 marks the ground out of the battle; a tree there without layer 1 goes.
		int[,] outside = new int[4, 4];
		outside[0, 0] = outside[1, 2] = 1;
		data.SetDetailLayer(0, 0, 0, outside);
		GameObject model = new GameObject("TreeModel");
		model.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(1f, 8f, 1f) } };
		data.treePrototypes = new[] { new TreePrototype { prefab = model }, new TreePrototype { prefab = model } };
		data.treeInstances = new[]
		{
			new TreeInstance { position = new Vector3(0.1f, 0f, 0.1f), heightScale = 1f },
			new TreeInstance { position = new Vector3(0.3f, 0f, 0.6f), heightScale = 1.5f },
			new TreeInstance { position = new Vector3(0.6f, 0f, 0.6f), heightScale = 1f, prototypeIndex = 1 },
		};
		// Only the first tree is removed: two remain, and the (0.3, 0.6) tree is now first.
		Menu(send, "CheckTree");
		Assert.Equal(2, data.treeInstances.Length);
		Assert.Equal(new Vector3(0.3f, 0f, 0.6f), data.treeInstances[0].position);

		// One capsule is expected. It sits at the normalized position × 100 with the terrain
		// height, giving (30, h, 60). Its height is 12, the model's 8 times heightScale 1.5, and
		// its centre is at half that height, 6.
		Menu(Host.Add<TreeCollider>("Colliders"), "Execute");
		GameObject colliders = GameObject.Find("Tree Colliders");
		Assert.Equal("WC", colliders.tag);
		Assert.Equal(1, colliders.transform.childCount);
		CapsuleCollider capsule = colliders.transform.Find("TC00000").GetComponent<CapsuleCollider>();
		Assert.True(capsule.isTrigger);
		Assert.Equal(12f, capsule.height);
		Assert.Equal(new Vector3(0f, 6f, 0f), capsule.center);
		Assert.Equal(new Vector3(30f, data.GetInterpolatedHeight(0.3f, 0.6f), 60f), capsule.transform.position);

		TreeColorCorrector colour = Host.Add<TreeColorCorrector>("Colour");
		colour.Color = Color.green;
		Menu(colour, "Execute");
		Assert.All(data.treeInstances, t => Assert.Equal(Color.green, t.color));
	}

	[Fact]
	public void AngleHelpersMeasureSignedAndProjectedAngles()
	{
		// The angle is signed about the given axis: right to forward about up gives -90, and the
		// reverse gives +90. The projected form removes the up component first, so (0, 5, 1)
		// counts as forward.
		Assert.Equal(-90f, Utils.AngleBetweenToVectors(Vector3.right, Vector3.forward, Vector3.up), 3);
		Assert.Equal(90f, Utils.AngleBetweenToVectors(Vector3.forward, Vector3.right, Vector3.up), 3);
		Assert.Equal(-90f, Utils.AngleBetweenToVectorsProjected(Vector3.right, new Vector3(0f, 5f, 1f), Vector3.up), 3);
		Vector3 o = Utils.GetOrientation(new Vector3(1f, 1f, 0f), Vector3.up, Vector3.right, Vector3.forward);
		Assert.Equal(45f, o.x, 3);
		Assert.Equal(90f, o.y, 3);
		Assert.Equal(90f, o.z, 3);
	}

	[Fact]
	public void TheUnsupportedStateClientRefusesBothCalls()
	{
		// The client type is found by name in the plugin's assembly and built through its
		// non-public constructor. Both calls throw NotImplementedException carrying the
		// constructor's message. A null message makes the constructor throw ArgumentNullException,
		// which reflection wraps in TargetInvocationException.
		System.Type type = typeof(GooglePlayGames.PluginVersion).Assembly.GetType("GooglePlayGames.Native.UnsupportedAppStateClient");
		object client = System.Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "no cloud save here" }, null);
		GooglePlayGames.BasicApi.AppStateClient states = (GooglePlayGames.BasicApi.AppStateClient)client;
		Assert.Equal("no cloud save here", Assert.Throws<System.NotImplementedException>(() => states.LoadState(0, null)).Message);
		Assert.Equal("no cloud save here", Assert.Throws<System.NotImplementedException>(() => states.UpdateState(1, new byte[0], null)).Message);
		TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => System.Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null));
		Assert.IsType<System.ArgumentNullException>(refused.InnerException);
	}
}
