/*
 * Opens the flag selection panel when this widget is clicked.
 */
using UnityEngine;

public class ShowFlagsPanel : MonoBehaviour {
	public GameObject FlagsPanel;
	private void OnClick () {
		FlagsPanel.SetActive(true);
	}
}
