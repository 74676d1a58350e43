using UnityEngine;
using AOT;

/// <summary>
/// Clicking shows the change-name panel.
/// </summary>
public class ChangePlayerNameShow : MonoBehaviour {
	
	public GameObject ChangePlayerNamePanel;
	void OnClick ()
	{
		ChangePlayerNamePanel.SetActive(true);
	}
}
