/*
 * Clicking this object reverses the bottom tween and hides the optional models, then, after 1.4
 * seconds of waiting, starts loading the hangar scene in the background; Update shows a progress
 * bar that tracks that load.
 */
using UnityEngine;
using System.Collections;

public class GotoHangar : MonoBehaviour {

    private AsyncOperation AO;
    public UIProgressBar LoadingProgress;
    public UITweener ButtomContainer;
    public UIPanel ProgressPanel;
    public GameObject Models;

    void OnClick()
    {
        StartCoroutine("LoadLevel");
    }

    IEnumerator LoadLevel()
    {
        ButtomContainer.PlayReverse();
        if (Models != null)
            Models.SetActive(false);
        yield return new WaitForSeconds(1.2f);

        ProgressPanel.enabled = true;

        yield return new WaitForSeconds(0.2f);
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        AO = Application.LoadLevelAsync("SelectModel_Hangar");

        yield return AO;
    }

    void Update () {
        // AO stays null until LoadLevelAsync runs, so the bar stays hidden through both waits and
        // appears only once there is progress to show.
        if (AO != null)
        {
            if (!LoadingProgress.gameObject.activeSelf)
                LoadingProgress.gameObject.SetActive(true);
            LoadingProgress.value = AO.progress;
        }
        else
        {
            if (LoadingProgress.gameObject.activeSelf)
                LoadingProgress.gameObject.SetActive(false);
        }
    }
}
