// Example: the terrain tool's two jobs, as its editor runs them: it sets up two neighbouring
// terrains and the tool's layers, runs the object generation to the end and prints the objects
// placed, then converts the terrains to meshes and prints the result.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		terraincomposer_save tc = TerrainSetup.Composer(true);
		var results = TerrainSetup.Generate(tc);
		Console.WriteLine("generation: " + results.Count + " calls, nested areas opened " + results.FindAll(r => r == 3).Count + " times, still generating: " + tc.generate);
		string[] names = { "rocks (low ground)", "trees (high ground)", "grass (around each tree)" };
		int n = 0;
		foreach (var pre in tc.prelayers)
			foreach (var layer in pre.layer)
				Console.WriteLine("  " + names[n++] + ": " + layer.object_output.placed + " placed");
		foreach (var t in tc.terrains)
			Console.WriteLine("  terrain " + t.name + " at " + t.rect + (t.applied ? ", applied" : ""));

		Console.WriteLine(tc.convert_terrains_to_mesh());
		foreach (MeshFilter filter in UnityEngine.Object.FindObjectsOfType<MeshFilter>())
		{
			Mesh mesh = filter.sharedMesh;
			Console.WriteLine("  mesh " + filter.name + " under '" + filter.transform.parent.name + "': " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " index triples, bounds size " + mesh.bounds.size);
		}
		Console.WriteLine("  normal on the shared edge, row 16: west " + Normal(0, 32 + 16 * 33) + ", east " + Normal(1, 16 * 33));
		return 0;
	}

	static Vector3 Normal(int terrain, int index)
	{
		foreach (MeshFilter filter in UnityEngine.Object.FindObjectsOfType<MeshFilter>())
			if (filter.name == (terrain == 0 ? "West" : "East")) return filter.sharedMesh.normals[index];
		return Vector3.zero;
	}
}
