/*
 * Loads the profile statistics scene when clicked, after hiding the bottom container and models
 * and then enabling the progress panel; Update keeps the progress bar in step with the load.
 */
using UnityEngine;
using System.Collections;

public class GotoProfilePage : MonoBehaviour
{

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

        AO = Application.LoadLevelAsync("YourProfile_UserStatistics");

        // The coroutine waits here until the asynchronous load completes.
        yield return AO;
    }

    void Update()
    {
        if (AO != null)
        {
            if (!LoadingProgress.gameObject.activeSelf)
                LoadingProgress.gameObject.SetActive(true);
            // Copies the operation's fraction complete straight onto the bar, so a progress of
            // 0.45 draws the bar at 0.45.
            LoadingProgress.value = AO.progress;
        }
        else
        {
            if (LoadingProgress.gameObject.activeSelf)
                LoadingProgress.gameObject.SetActive(false);
        }
    }

}
