using UnityEngine;

public class TreeColorCorrector : MonoBehaviour {
	public Color Color=Color.white;
	// Use this for initialization
	[ContextMenu("Execute")]
	void Start () {
		TreeInstance[] instances = Terrain.activeTerrain.terrainData.treeInstances;
		for(int i=0;i<instances.Length;i++){
			instances[i].color=Color;
		}
		// Changes to the fetched instances apply only once the array is assigned back.
		Terrain.activeTerrain.terrainData.treeInstances = instances;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
