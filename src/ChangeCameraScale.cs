/*
 * Each frame, inverts the slider value and uses it to choose between the local player's camera
 * settings 0 and 1. It sets the unit's CurrentCameraIndex and copies that setting's target, FOV,
 * lerp amount, distance, angles and smoothing flag onto the main camera's HeliMoothCamera. The
 * angle slider scripts read CurrentCameraIndex, so this choice decides which settings they edit.
 */
using UnityEngine;

public class ChangeCameraScale : MonoBehaviour {

	public StartScript StartScript;
	public UISlider Slider;
	
	public void Update () {
	
				
		// Val is 1 minus the slider value, so slider 0.2 gives 0.8 and camera 0, while slider 0.5
		// gives 0.5, which is not above 0.5, and camera 1.
		float Val = (Slider.value-1)*-1;
		if (Val>.5f)
		{
				int CameraIndex = 0;
				StartScript.LocalPlayer.GetComponent<UnitAbstract>().CurrentCameraIndex = 0;
				Camera.main.transform.GetComponent<HeliMoothCamera>().Target=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].TargetTransform;
				Camera.main.fieldOfView = StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].FOV;
				Camera.main.transform.GetComponent<HeliMoothCamera>().AngleLerpAmmount=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleLerpAmmount;
				Camera.main.transform.GetComponent<HeliMoothCamera>().Distance=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].Distance;
				Camera.main.transform.GetComponent<HeliMoothCamera>().AngleY=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleY;
				Camera.main.transform.GetComponent<HeliMoothCamera>().AngleX=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleX;
				// EnabledSmooth is copied only here; the angle slider scripts leave it unchanged.
				Camera.main.transform.GetComponent<HeliMoothCamera>().EnabledSmooth=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].EnabledSmooth;
		}
		else
		{
				// Any Val of 0.5 or below selects camera 1, so the settings list needs at least
				// two entries.
				int CameraIndex = 1;
				StartScript.LocalPlayer.GetComponent<UnitAbstract>().CurrentCameraIndex = 1;
				Camera.main.transform.GetComponent<HeliMoothCamera>().Target=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].TargetTransform;
				Camera.main.fieldOfView = StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].FOV;
				Camera.main.transform.GetComponent<HeliMoothCamera>().AngleLerpAmmount=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleLerpAmmount;
				Camera.main.transform.GetComponent<HeliMoothCamera>().Distance=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].Distance;
				Camera.main.transform.GetComponent<HeliMoothCamera>().AngleY=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleY;
				Camera.main.transform.GetComponent<HeliMoothCamera>().AngleX=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleX;
				Camera.main.transform.GetComponent<HeliMoothCamera>().EnabledSmooth=StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].EnabledSmooth;
		}

	}
}
