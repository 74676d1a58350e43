/*
 * Runs in edit mode too. Each time a camera is about to render this tile, it passes the tile and
 * that camera to the PlanarReflection and WaterBase on its parent, or on the tile itself when it
 * has no parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour {
	public PlanarReflection reflection;
	public WaterBase waterBase;
	
	public void Start () 
	{ 
		AcquireComponents();
	}
	
	void AcquireComponents()
	{
		// A reference already set in the inspector is kept; only empty ones are looked up.
		if (!reflection) {
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}else{
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		
		if (!waterBase) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>();
			}else{
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}
	
	// This implies that the Planar Reflection script should be attached to a parent object
	public void OnWillRenderObject()
	{
		if (reflection){
			reflection.WaterTileBeingRendered (transform, Camera.current );
		}
		if (waterBase) {
			waterBase.WaterTileBeingRendered (transform, Camera.current ); 
		}
	}
}
