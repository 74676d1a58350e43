/*
 * On click, shows the exit popup and disables the map camera along with its UICamera event
 * handling.
 */
using UnityEngine;

public class ShowExitMapPopupClick : MonoBehaviour {
	public GameObject PopUpMenuGO;
	public Camera MapStatNGUI;
	public UICamera MapStatNGUIUI;
	private void Start()	{
	}
	
	private void Update()  {
	}
	void OnClick()  {
		PopUpMenuGO.SetActive(true);				
		MapStatNGUIUI.enabled=false;
		MapStatNGUI.enabled=false;
	}
}
