/*
 * Switches to the main menu on click: the bottom container tweens out and the models hide if
 * assigned, then the progress panel is enabled after 1.2 seconds and the scene load starts 0.2
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class GotoMainMenu : MonoBehaviour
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
        // Low background priority limits how much of each frame Unity spends on the asynchronous
        // load.
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        AO = Application.LoadLevelAsync("MainMenuNew");

        yield return AO;
    }

    void Update()
    {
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
