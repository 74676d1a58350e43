/*
 * An editor context-menu tool that builds trigger capsule colliders for terrain trees. It reads
 * each tree prototype's mesh bounds first. Then, for each tree using prototype 0, it adds a static
 * child under a new "Tree Colliders" object tagged WC, and places that child at the tree's world
 * position.
 */
using UnityEngine;

public class TreeCollider : MonoBehaviour {
	
	[ContextMenu("Execute")]

	void CreateCollider() {
		int i = 0;
		Vector3 center = new Vector3(650,150,1360);
		
		Terrain t = Terrain.activeTerrain;
		TerrainData td = t.terrainData;
		 
		GameObject colliders = new GameObject("Tree Colliders");
		colliders.transform.parent = t.transform;
		colliders.transform.localScale = Vector3.one;
		
		colliders.isStatic = true;
		colliders.tag="WC";
		

		TreeInstance[] trees = td.treeInstances;
		TreePrototype[] trs = td.treePrototypes;
		Bounds[] prototypesBounds=new Bounds[trs.Length];
		
		
		 //define tree colliders bounds array:
		for(int c=0; c<trs.Length; c++){
			// Every prototype's prefab needs a MeshFilter here, not only prototype 0.
			prototypesBounds[c] = trs[c].prefab.gameObject.GetComponent<MeshFilter>().sharedMesh.bounds;		
		}
		
		foreach (TreeInstance tree in trees){
			if(tree.prototypeIndex==0){
				GameObject go = new GameObject("TC"+string.Format("{0:00000}", i));
				go.isStatic = true;
				
			    CapsuleCollider c =  go.AddComponent<CapsuleCollider>();
			    c.direction = 1;
			    c.isTrigger = true;
			    // A mesh 10 units high with a heightScale of 1.2 gives a 12-unit capsule centred 6
			    // up, so its base sits at the tree's foot.
			    c.height = prototypesBounds[tree.prototypeIndex].size.y*tree.heightScale;
			    c.center = Vector3.up * c.height/2;
			    go.transform.parent = colliders.transform;
			    
			    go.transform.position = WorldCoordinates(t,tree.position);
				go.transform.localScale = Vector3.one;
				
				Debug.Log("TC"+string.Format("{0:00000}", i));
				i++;
	
				// The counter is checked after it is incremented, so at most 15001 colliders are
				// made.
				if (i >15000){
					break;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Tree positions are normalised to 0..1 across the terrain. For example, x = 0.5 on a terrain
	/// 1000 wide becomes 500 before the terrain origin is added.
	/// </summary>
	public static Vector3 WorldCoordinates (Terrain terrain, Vector3 point) {
		Vector3 size = terrain.terrainData.size;
		
		float height = terrain.terrainData.GetInterpolatedHeight(point.x,point.z);
		point.y = height;
		point.x *= size.x;
		point.z *= size.z;
		point += terrain.transform.position;
		return point;
	}
}
