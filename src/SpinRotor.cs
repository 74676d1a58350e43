/*
 * Spins this object about one chosen local axis at 650 degrees per second, but only while the
 * linked rotorcontrolscript exists and has not crashed.
 */
using UnityEngine;

public class SpinRotor : MonoBehaviour {
	public rotorcontrolscript PlayerScript;

	public enum Axe {x, y, z};
	public Axe RotorAxe = Axe.z;
	




	void Start () {

	}
	
	void Update () {
		if(PlayerScript && PlayerScript.Crashed == false){
		
			if(RotorAxe == Axe.z){
				// The rotation is rebuilt from the chosen axis alone, so the other two local
				// angles are set to zero each frame.
				transform.localRotation = Quaternion.Euler(0,0,transform.localRotation.eulerAngles.z + Time.deltaTime * 650.0f);
			} else if (RotorAxe == Axe.x){
				transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x + Time.deltaTime * 650.0f,0,0);
			} else  {
				transform.localRotation = Quaternion.Euler(0,transform.localRotation.eulerAngles.y + Time.deltaTime * 650.0f,0);
			}

		}
	}
}
