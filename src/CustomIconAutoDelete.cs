/*
 * Destroys the marker clone once its assigned unit has been destroyed.
 */
using UnityEngine;

public class CustomIconAutoDelete : MonoBehaviour {
	public UnitAbstract Unit;
	void Update () {
		if(Unit == null){
			NGUITools.Destroy(gameObject);
		}
	}
}
