/*
 * Closes the camera-view menu by swapping back to the main menu camera, then has the local
 * player's unit set up its controls again.
 */
using UnityEngine;

public class CameraMenuExit : MonoBehaviour {
	
	public GameObject GameRoundManager;
	
	void OnClick ()
	{
		GameRoundManager.GetComponent<StartScript>().ViewMenuCamera.gameObject.SetActive(false);
		GameRoundManager.GetComponent<StartScript>().MainMenuCamera.gameObject.SetActive(true);
		
		GameRoundManager.GetComponent<StartScript>().LocalPlayer.GetComponent<UnitAbstract>().SetupControls();
	}
}
