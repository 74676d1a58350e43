/*
 * After each scene load, hides every hangar model except Units[c.Cur], then assigns that model's
 * center transform to c.c.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShowModelInMainMenu : MonoBehaviour {
	public List<HangarModel> Units;
	public CameraAnim c;
	void OnLevelWasLoaded (int level) {
		for (int i=0; i<Units.Count; i++) {
			Units[i].gameObject.SetActive(false);
		}
		Units[c.Cur].gameObject.SetActive(true);
		c.c=Units[c.Cur].CenterGameObjectLink.transform;
	}
}
