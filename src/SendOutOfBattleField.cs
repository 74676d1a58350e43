using UnityEngine;
using System.Collections.Generic;



[ExecuteInEditMode]
public class SendOutOfBattleField : MonoBehaviour {
	public float SetTo=1.0f;
	public int Layer = 5;
	[ContextMenu("CheckTree")]
	void Chack(){
		
		Terrain TerrainComponent = Terrain.activeTerrain;
		
		// ordinary list to hold Tree instances that will not be removed
		List <TreeInstance> l_TreeInstance = new List<TreeInstance>();
		
		// Store our terrain position
		Vector3 tPos = TerrainComponent.transform.position;
		
		foreach (TreeInstance t_TreeInstance in TerrainComponent.terrainData.treeInstances) {
			// get tree instance position
			Vector3 TreeWorldPos = t_TreeInstance.position;
			// tree positions are 0..1 across the terrain: scale them to detail map cells
			int posXInTerrain = (int)(TreeWorldPos.x * TerrainComponent.terrainData.detailWidth);
			int posZInTerrain = (int)(TreeWorldPos.z * TerrainComponent.terrainData.detailHeight);
			
			// get the detail resolution value at the current tree location
			int[,] map1 = TerrainComponent.terrainData.GetDetailLayer(posXInTerrain, posZInTerrain, 1, 1, 0);
			int[,] map2 = TerrainComponent.terrainData.GetDetailLayer(posXInTerrain, posZInTerrain, 1, 1, 1);
			// if detail layer 0 is set here and detail layer 1 is not, don't add it to our new Tree List.
			if (map1[0,0]==0 || map2[0,0]>0) l_TreeInstance.Add(t_TreeInstance);
			
			// Replace Tree List with the trimmed down list
			TerrainComponent.terrainData.treeInstances = l_TreeInstance.ToArray(); 
		}
	}
	
	/// <summary>
	/// Sets detail layer 1 to 1 wherever alphamap layer Layer has any weight, and to 0 elsewhere.
	/// </summary>
	[ContextMenu("Execute")]
	void Apply(){
		Terrain TerrainComponent = Terrain.activeTerrain;
		float[,,] map = TerrainComponent.terrainData.GetAlphamaps(0,0,TerrainComponent.terrainData.alphamapWidth,TerrainComponent.terrainData.alphamapHeight);
		// The loops below index this detail array with alphamap sizes, so the detail and alphamap
		// resolutions must match. Layer must be below the terrain's alphamap layer count.
		int[,] detailLayer = TerrainComponent.terrainData.GetDetailLayer(0, 0, TerrainComponent.terrainData.detailWidth, TerrainComponent.terrainData.detailHeight, 1);
		
		for (int y=0;y<TerrainComponent.terrainData.alphamapHeight; y++){
			for (int x=0;x<TerrainComponent.terrainData.alphamapWidth; x++){
				if (map[x,y,Layer]>0) {
					detailLayer[x,y] = 1;
				} else {
					detailLayer[x,y]=0;
				}
			}
		}
		// Writes the whole rebuilt map back into detail layer 1, the layer read above.
		TerrainComponent.terrainData.SetDetailLayer(0,0,1,detailLayer);
	}
}
