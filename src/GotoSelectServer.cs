/*
 * Starts the server selection scene load on click: the coroutine reverses the bottom tween and
 * hides the models, waits 1.2 seconds, enables the progress panel, waits 0.2 seconds more, then
 * begins the asynchronous load whose progress Update shows on the bar.
 */
using UnityEngine;
using System.Collections;

public class GotoSelectServer : MonoBehaviour {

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
        if(Models != null)
            Models.SetActive(false);
        yield return new WaitForSeconds(1.2f);

        ProgressPanel.enabled = true;

        yield return new WaitForSeconds(0.2f);
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        AO = Application.LoadLevelAsync("SelectServer_StartGame");
        
        yield return AO;
    }

    void Update () {
        if (AO != null)
        {
            if (!LoadingProgress.gameObject.activeSelf)
                LoadingProgress.gameObject.SetActive(true);
            LoadingProgress.value = AO.progress;
        }
        else
        {
            // Before loading starts, the bar is turned off in any frame where it is found active,
            // which keeps it out of view during the waits.
            if (LoadingProgress.gameObject.activeSelf)
                LoadingProgress.gameObject.SetActive(false);
        }
    }
}
