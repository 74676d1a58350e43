/*
 * Copies this button's flag sprite to REG_FLAG, persists it in PlayerPrefs and closes the flags
 * panel.
 */
using UnityEngine;

public class SelectREG : MonoBehaviour {
	public UISprite REG_FLAG;
	public GameObject Flags_panel;
	private void OnClick () {
		REG_FLAG.spriteName=GetComponent<UISprite>().spriteName;
		PlayerPrefs.SetString("GlobalScript.REG",REG_FLAG.spriteName);		
		PlayerPrefs.Save();
		Flags_panel.SetActive(false);
	}
}
