/*
 * Opens the camera-view menu by swapping from the main menu camera to the view camera. It then
 * sets both angle sliders from the current camera settings by dividing radians by 2π, which is the
 * inverse of ChangeCameraAngleX and ChangeCameraAngleY.
 */
using UnityEngine;

public class Click : MonoBehaviour {
	
	public GameObject GameRoundManager;
	
	public UISlider AngleXSlider;
	public UISlider AngleYSlider;
	public UISlider ZoomSlider;
	public float Valu;
	
	void OnClick ()
	{
		GameRoundManager.GetComponent<StartScript>().ViewMenuCamera.gameObject.SetActive(true);
		GameRoundManager.GetComponent<StartScript>().MainMenuCamera.gameObject.SetActive(false);
		
		int CameraIndex = GameRoundManager.GetComponent<StartScript>().LocalPlayer.GetComponent<UnitAbstract>().CurrentCameraIndex;
		// For example, AngleX = π gives a slider value of 0.5.
		AngleXSlider.value = (GameRoundManager.GetComponent<StartScript>().LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleX/2/Mathf.PI);
		AngleYSlider.value = (GameRoundManager.GetComponent<StartScript>().LocalPlayer.GetComponent<UnitAbstract>().UnitCamerasSettings[CameraIndex].AngleY/2/Mathf.PI);
	}
}
