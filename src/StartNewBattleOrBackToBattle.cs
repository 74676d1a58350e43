/*
 * Runs the menu's battle buttons and the premium label. Update keeps starting CheckSession while
 * BattleMayExist and NeedRetry are both true. CheckSession clears NeedRetry at once, so only one
 * request runs at a time, and shows either Start or Resume and Cancel from the reply. Resume posts
 * CreateSession, stores the returned room and scene, connects to Photon, and then OnJoinedLobby
 * and OnJoinedRoom lead into LoadCoroutine. Both load coroutines fill AO, whose progress Update
 * copies to the bar.
 */
using UnityEngine;
using System.Collections;

public class StartNewBattleOrBackToBattle : MonoBehaviour {
    private AsyncOperation AO;
    public UIProgressBar LoadingProgress;
    public UITweener ButtomContainer;
    public UIPanel ProgressPanel;
    public GameObject Models;
    public UILabel PremiumInfo;

    public GameObject StartGameButton;
    public GameObject CancelGameButton;
    public GameObject ResumeGameButton;

    private string LevelName;
    private string RoomID;
    /// <summary>
    /// NeedRetry allows another session check, and BattleMayExist stops all checks once cleared;
    /// every button handler clears BattleMayExist first.
    /// </summary>
    private bool NeedRetry = true;
    private bool BattleMayExist = true;

    /// <summary>
    /// Both connection failures retry at once with the same version string, with no limit on
    /// attempts.
    /// </summary>
    public void OnFailedToConnectToPhoton()
    {
        PhotonNetwork.ConnectUsingSettings(GlobalScript.GameVersionConnectionString);
    }
    void OnPhotonMaxCccuReached()
    {
        PhotonNetwork.ConnectUsingSettings(GlobalScript.GameVersionConnectionString);
    }
    /// <summary>
    /// Reached once ResumeGameOnClick has set autoJoinLobby; it joins or creates the room named by
    /// the CreateSession reply, with at most 8 players.
    /// </summary>
    void OnJoinedLobby()
    {
        RoomOptions RO = new RoomOptions() { cleanupCacheOnLeave=true, isOpen = true, isVisible = true, maxPlayers = 8 };
        PhotonNetwork.JoinOrCreateRoom(RoomID, RO, TypedLobby.Default);

    }
    /// <summary>
    /// The 1.2 s wait lets the bottom container's reverse tween play before the progress panel
    /// shows. The same steps appear in LoadLevel.
    /// </summary>
    IEnumerator LoadCoroutine()
    {
        ButtomContainer.PlayReverse();
        if (Models)
        {
            Models.SetActive(false);
        }
        yield return new WaitForSeconds(1.2f);
        ProgressPanel.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        AO = Application.LoadLevelAsync(LevelName);
        yield return AO;
    }
    void OnJoinedRoom()
    {
        // Incoming Photon messages are held rather than dispatched while the battle scene loads
        // asynchronously.
        PhotonNetwork.isMessageQueueRunning = false;
        StartCoroutine("LoadCoroutine");
    }
    IEnumerator CheckSession()
    {
        NeedRetry = false;
        // The one-second delay spaces out repeated polls while a battle exists.
        yield return new WaitForSeconds(1f);

        WWWForm form;
        form = new WWWForm();

        form.AddField("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
        form.AddField("UserID", (int)GlobalScript.UserID);

        WWW w = new WWW("http://game-server.example/GetSessionState.aspx", form);
        w.threadPriority = ThreadPriority.Low;
        yield return w;
        if (w.error == null)
        {
            string[] Answer = w.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
            if (BattleMayExist)				//Дополнительная защита от открытия панелей при вернувшемся ответе после закрытия панели
            {
                if (string.IsNullOrEmpty(Answer[2]))
                {
                    GlobalScript.LastRoomName = string.Empty;
                    BattleMayExist = false;

                    CancelGameButton.SetActive(false);
                    ResumeGameButton.SetActive(false);
                    StartGameButton.SetActive(true);
                }
                else
                {
                    GlobalScript.LastRoomName = Answer[0];
                    BattleMayExist = true;

                    CancelGameButton.SetActive(true);
                    ResumeGameButton.SetActive(true);
                    StartGameButton.SetActive(false);
                    // Setting this again while BattleMayExist is true makes Update start the next
                    // check, so polling continues as long as the battle exists.
                    NeedRetry = true;
                }

            }
        }
        else
        {
            // BattleMayExist is left as it was here, so a network error leads to another check
            // while it is still true.
            GlobalScript.LastRoomName = string.Empty;
            NeedRetry = true;
        }
    }
    IEnumerator DeleteSession()
    {
        WWWForm form;
        form = new WWWForm();

        form.AddField("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
        form.AddField("UserID", (int)GlobalScript.UserID);

        WWW w = new WWW("http://game-server.example/DeleteSession.aspx", form);
        yield return w;
        if (w.error == null)
        {
            BattleMayExist = false;
            CancelGameButton.SetActive(false);
            ResumeGameButton.SetActive(false);

            // Reloads the loader scene, which fetches the profile again.
            PhotonNetwork.LoadLevel("SimpleLoader");
        }
        else
        {
            // Restoring both flags resumes polling, so the Resume and Cancel buttons can come
            // back.
            BattleMayExist = true;
            NeedRetry = true;
        }
    }

    public void CancelGameOnClick()
    {
        BattleMayExist = false;
        ResumeGameButton.SetActive(false);
        CancelGameButton.SetActive(false);

        StartCoroutine("DeleteSession");
    }
    public void ResumeGameOnClick()
    {
        BattleMayExist = false;
        ResumeGameButton.SetActive(false);
        CancelGameButton.SetActive(false);
    
        PhotonNetwork.autoJoinLobby = true;
        StartCoroutine("ResumeSession");
    }

    void OnLevelWasLoaded(int Level)
    {
    }
    IEnumerator ResumeSession()
    {
        WWWForm form;
        form = new WWWForm();

        form.AddField("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
        form.AddField("UserID", (int)GlobalScript.UserID);
        form.AddField("Heli", GlobalScript.LocalPrefabName);
        form.AddField("MapID", 0);		

        WWW w = new WWW("http://game-server.example/CreateSession.aspx", form);					
		yield return w;
		if (w.error == null){
						string[] Answer = w.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);

						GlobalScript.LocalPrefabName = Answer[0];
						GlobalScript.LastTeam = int.Parse(Answer[1]);
						
						RoomID = Answer[2];
						LevelName = Answer[3];

						GlobalScript.RoundScores = int.Parse(Answer[4]);
						GlobalScript.MyDepthCounter = int.Parse(Answer[5]);

						GlobalScript.HeliKilledCounter = int.Parse(Answer[6]);
						GlobalScript.SupportKilledCounter = int.Parse(Answer[7]);
						GlobalScript.TankKilledCounter = int.Parse(Answer[8]);
						GlobalScript.TargetsKilledCounter = int.Parse(Answer[9]);						
						
						PhotonNetwork.ConnectUsingSettings(GlobalScript.GameVersionConnectionString);
						
		}
		else
		{
			BattleMayExist = true;
			NeedRetry = true;
		}
    }

    public void StartGameOnClick()
    {
        BattleMayExist = false;
        StartGameButton.SetActive(false);
        StartCoroutine("LoadLevel");
    }
    IEnumerator LoadLevel()
    {
        ButtomContainer.PlayReverse();
        if (Models)
        {
            Models.SetActive(false);
        }
        yield return new WaitForSeconds(1.2f);
        ProgressPanel.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        AO = Application.LoadLevelAsync("SelectServer_StartGame");
        yield return AO;
    }

    IEnumerator WaitForRequest(WWW www)
    {

        yield return www;
    }
    void Update()
    {
        // An empty LastRoomName means no battle is recorded. In both branches Premium 1 with
        // RazoviyPremium 0 means a full premium and 1 with 1 means a one-time premium. Any other
        // pair shows the last text, which outside a battle has PremiumTime appended.
        if (GlobalScript.LastRoomName == string.Empty)
        {
            if (GlobalScript.Premium == 1 && GlobalScript.RazoviyPremium == 0)
                PremiumInfo.text = Localize.Locales["Premium Account"];
            else
                if (GlobalScript.Premium == 1 && GlobalScript.RazoviyPremium == 1)
                    PremiumInfo.text = Localize.Locales["A one-time premium account"];
                else
                    PremiumInfo.text = Localize.Locales["A one-time premium in "] + GlobalScript.PremiumTime;
        }
        else
        {
            if (GlobalScript.Premium == 1 && GlobalScript.RazoviyPremium == 0)
                PremiumInfo.text = Localize.Locales["In combat with a premium account"];
            else
                if (GlobalScript.Premium == 1 && GlobalScript.RazoviyPremium == 1)
                    PremiumInfo.text = Localize.Locales["In combat with the active one-time premium account"];
                else
                    PremiumInfo.text = Localize.Locales["In combat without a premium account"];
        }

        if (BattleMayExist && NeedRetry)
            StartCoroutine("CheckSession");

        // The bar appears only once a load coroutine has set AO, and it shows AO.progress from 0
        // to 1.
        if (AO != null)
        {
            if (!LoadingProgress.gameObject.activeSelf)
            {
                LoadingProgress.gameObject.SetActive(true);
            }
            LoadingProgress.value = AO.progress;

        }
        else
        {
            if (LoadingProgress.gameObject.activeSelf)
            {
                LoadingProgress.gameObject.SetActive(false);
            }
        }
    }
}
