/*
 * Tab switcher that gives Buttons[CurIndex] the hover sprite and the rest the normal one, then
 * shows only Panels[CurIndex]; CurIndex must index both arrays.
 */
using UnityEngine;

public class ShowRankBy : MonoBehaviour {
	public UIButton[] Buttons;
	public GameObject[] Panels;
	public int CurIndex;
	private void OnClick() {
		for (int i=0; i<Buttons.Length;i++) {
			Buttons[i].normalSprite="button_normal";
		}
		Buttons[CurIndex].normalSprite="button_hover";
		for (int i=0; i<Panels.Length;i++) {
			Panels[i].SetActive(false);
		}
		Panels[CurIndex].SetActive(true);	
	}
}
