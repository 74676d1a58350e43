/*
 * Stores the chosen model, hides the selection UI, then loads the MainMenuNew scene in the
 * background while a progress bar mirrors the load. OnClick starts the LoadLevel coroutine, which
 * sets AO. Update polls AO every frame to show the bar and copy its progress, or to hide the bar
 * while AO is null.
 */
using UnityEngine;
using System.Collections;

public class SelectModelAndGotoMainMenu : MonoBehaviour {
	public CameraAnim c;
	private AsyncOperation AO;	
	public UIProgressBar LoadingProgress;
	public UITweener ButtomContainer;
	public UIPanel ProgressPanel;
	public GameObject Models;
	private void OnClick () {
		GlobalScript.SelectedID=c.Cur;
		GlobalScript.LocalPrefabName = GlobalScript.HeliConfig[GlobalScript.InHangarModelID].PrefabName;
		StartCoroutine("LoadLevel");
	}
	IEnumerator LoadLevel() {
		ButtomContainer.PlayReverse();
		if (Models) {
			Models.SetActive(false);
		}
		// Gives the reversed container tween 1.2 seconds before the progress panel appears.
		yield return new WaitForSeconds(1.2f);
		ProgressPanel.enabled=true;
		yield return new WaitForSeconds(0.2f);
		Application.backgroundLoadingPriority=ThreadPriority.Low;
		AO = Application.LoadLevelAsync("MainMenuNew");
		yield return AO;
	}
	private void Update() {
		if (AO!=null) {
			if (LoadingProgress.gameObject.activeSelf==false) {
				LoadingProgress.gameObject.SetActive(true);
			}
			LoadingProgress.value=AO.progress;
		} else {
			if (LoadingProgress.gameObject.activeSelf==true) {
				LoadingProgress.gameObject.SetActive(false);
			}
		}
	}
}
