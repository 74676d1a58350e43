/*
 * Each frame, maps the slider's 0..1 value to 0..2π radians and stores it as AngleX of the local
 * player's current camera settings. It then copies that camera's target, FOV, lerp amount,
 * distance and both angles onto the main camera's HeliMoothCamera. Because the copy runs every
 * frame, the slider overrides any other change to AngleX while this component is active.
 */
using UnityEngine;

public class ChangeCameraAngleX : MonoBehaviour {

	public StartScript StartScript;
	public UISlider Slider;
	
	void Start () {
	
	}
	
	public void Update () {
	
				
		
		// For example, slider 0.25 gives π/2 ≈ 1.571 radians, and Click.cs applies the inverse
		// when the menu opens.
		float Val = Slider.value*2*Mathf.PI;
		// The index comes from the unit on each frame, so switching cameras in ChangeCameraScale
		// retargets this slider immediately.
		int CameraIndex = StartScript.LocalPlayer.GetComponent<UnitAbstract>().CurrentCameraIndex;
				StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleX = Val;

		Camera.main.transform.GetComponent<HeliMoothCamera>().Target=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].TargetTransform;
		Camera.main.fieldOfView = StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].FOV;
		Camera.main.transform.GetComponent<HeliMoothCamera>().AngleLerpAmmount=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleLerpAmmount;
		Camera.main.transform.GetComponent<HeliMoothCamera>().Distance=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].Distance;
		Camera.main.transform.GetComponent<HeliMoothCamera>().AngleY=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleY;
		Camera.main.transform.GetComponent<HeliMoothCamera>().AngleX=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleX;

	}
}
