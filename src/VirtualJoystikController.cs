/*
 * Each frame, feeds the global on-screen stick positions into the unit's axes, letting non-zero
 * Vertical and Horizontal input override the left stick.
 */
using UnityEngine;

public class VirtualJoystikController : MonoBehaviour {
	public UnitAbstract Unit;

	
	// Update is called once per frame
	void Update () {
		if(Unit!=false){
			Unit.LeftVericalAxis=GlobalScript.LeftCircle.y;
			if(Input.GetAxis("Vertical")!=0){
					Unit.LeftVericalAxis=Input.GetAxis("Vertical");
			}
			Unit.LeftHorizontalAxis=GlobalScript.LeftCircle.x;
			if(Input.GetAxis("Horizontal")!=0){
				Unit.LeftHorizontalAxis=Input.GetAxis("Horizontal");
			}
			Unit.RightVericalAxis=GlobalScript.RightCircle.y;
			// The right stick's X value is sign-flipped before it reaches the unit.
			Unit.RightHorizontalAxis=-GlobalScript.RightCircle.x;
		}else{
			Unit = GetComponent<UnitAbstract>();
		}
	}
}
