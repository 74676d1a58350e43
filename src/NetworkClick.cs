/*
 * Handles a session button that either starts the online join sequence or only shows a popup,
 * depending on ButtonState. In the Normal case the click posts device and user data to the session
 * service, stores the reply in GlobalScript and this object, then connects to Photon. Photon
 * callbacks then join the lobby, join or create the room and load the level asynchronously, while
 * Update shows the load progress. Each failure path brings the menu back, restarts the theme and
 * shows a localized popup. The NonSerialized UI and audio references are not set from the
 * Inspector, so they must be assigned before a click.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

public class NetworkClick : MonoBehaviour {
	/// <summary>
	/// Set only in OnClick's Normal branch; every Photon callback here acts only when it is true.
	/// </summary>
	public bool ActiveNetworkButton = false;

	public enum ButtonStates
	{
		Normal = 0,
		SmallXPsRate,
		PremiumOnly
	}

    public ButtonStates ButtonState = ButtonStates.Normal;

	[System.NonSerialized]
	public UIPanel PopupPanel;

	[System.NonSerialized]
	public UILabel PopupStatus;

	public NetworkGamesList ListController;
	
	/// <summary>
	/// Update shows the progress bar whenever this is non-null.
	/// </summary>
	public AsyncOperation AO;

	[System.NonSerialized]
	public UILabel Status;

	[System.NonSerialized]
	public UIProgressBar LoadingProgress;

	public int MapID;

    private string LevelName;
    private string RoomID;
    private ExitGames.Client.Photon.Hashtable RoomOpt;

    [System.NonSerialized]
    public AudioSource Theme;

    [System.NonSerialized]
    public UIPanel GUIPanel;
    
    [System.NonSerialized]
    public UIPanel ProgressPanel;

	void Start ()
	{
	}

	void Update ()
	{
		if (AO != null)
		{
			if (!LoadingProgress.gameObject.activeSelf)
				LoadingProgress.gameObject.SetActive(true);

			// AsyncOperation.progress runs from 0 to 1, the same range the progress bar uses.
			LoadingProgress.value = AO.progress;
		}
		else
		{
			if (LoadingProgress != null && LoadingProgress.gameObject.activeSelf)
				LoadingProgress.gameObject.SetActive(false);
		}
	}

    IEnumerator CreateSession()
    {
        WWWForm form = new WWWForm();
        form.AddField("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
        form.AddField("UserID", (int)GlobalScript.UserID);
        form.AddField("Heli", GlobalScript.LocalPrefabName);
        form.AddField("MapID", MapID);
        form.AddField("Ver", GlobalScript.CurVer);

        WWW w = new WWW("http://game.example/CreateSession.aspx", form);
        yield return w;
        if (w.error == null)
        {
            // The reply must have at least ten CRLF-separated lines: prefab name, team, room ID,
            // level name, then six integer counters in this order.
            string[] Bla = w.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
            GlobalScript.LocalPrefabName = Bla[0];
            GlobalScript.LastTeam = int.Parse(Bla[1]);
            RoomID = Bla[2];
            LevelName = Bla[3];

			GlobalScript.RoundScores = int.Parse(Bla[4]);
			GlobalScript.MyDepthCounter = int.Parse(Bla[5]);
			GlobalScript.HeliKilledCounter = int.Parse(Bla[6]);
			GlobalScript.SupportKilledCounter = int.Parse(Bla[7]);
			GlobalScript.TankKilledCounter = int.Parse(Bla[8]);
			GlobalScript.TargetsKilledCounter = int.Parse(Bla[9]);

            // autoJoinLobby, set in OnClick, makes a successful connection lead to OnJoinedLobby.
            PhotonNetwork.ConnectUsingSettings(GlobalScript.GameVersionConnectionString);
        }
        else
        {
            // A failed request restores the menu in the same way as OnFailedToConnectToPhoton,
            // without a Photon disconnect.
            Debug.Log(w.error);
            PopupStatus.text = Localize.Locales["ConnectionToTheGameServerIsBroken"];
            GUIPanel.enabled = true;
            ProgressPanel.gameObject.SetActive(false);
            Theme.Play();
            PopupPanel.gameObject.SetActive(true);
        }
    }

	void OnClick()
	{
		if (ButtonState == ButtonStates.Normal)
		{
            // Runs separately from the join flow; its result does not affect joining.
            PlayGamesPlatform.Instance.Authenticate((bool success) => {
                if (success)
                {
                    PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID", 100.0f, null);
                }
            });

			ActiveNetworkButton = true;

			PhotonNetwork.autoJoinLobby = true;

			GUIPanel.enabled = false;
			ProgressPanel.gameObject.SetActive(true);
            Theme.Stop();

            // Started by name, so the method name must match the string.
            StartCoroutine("CreateSession");
		}
        else if (ButtonState == ButtonStates.SmallXPsRate)
		{
			PopupStatus.text = Localize.Locales["Accumulated experience do not meet the requirements of the selected game session. Select another game session."];
			PopupPanel.gameObject.SetActive(true);
        }
		else if (ButtonState == ButtonStates.PremiumOnly)
		{
			PopupStatus.text = Localize.Locales["ForPremiumOnly"];
			PopupPanel.gameObject.SetActive(true);
        }
	}

	public void OnFailedToConnectToPhoton()
	{
		if (ActiveNetworkButton)
		{
			PhotonNetwork.Disconnect();
			PopupStatus.text = Localize.Locales["ConnectionToTheGameServerIsBroken"];

			GUIPanel.enabled = true;
			ProgressPanel.gameObject.SetActive(false);
            Theme.Play();
			PopupPanel.gameObject.SetActive(true);
        }
    }

    void OnPhotonMaxCccuReached()
    {
        if (ActiveNetworkButton)
        {
            PopupStatus.text = Localize.Locales["ReconnectToGameServerCCU"];

            GUIPanel.enabled = true;
            ProgressPanel.gameObject.SetActive(false);
            Theme.Play();
            PopupPanel.gameObject.SetActive(true);
        }
    }

    void OnJoinedLobby()
	{
		if (ActiveNetworkButton)
		{
			// The room name comes from the session reply, so clients given the same RoomID end up
			// together, up to eight players.
			RoomOptions RoomOptions = new RoomOptions() { isVisible = true, isOpen = true, maxPlayers = 8, cleanupCacheOnLeave = true };
			PhotonNetwork.JoinOrCreateRoom(RoomID, RoomOptions, TypedLobby.Default);
		}
	}

    IEnumerator LoadCoroutine()
    {
        // Lowers the priority of background loading while the level streams in.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        AO = Application.LoadLevelAsync(LevelName);
        yield return AO;
    }

    void OnJoinedRoom()
	{
		if (ActiveNetworkButton)
		{
            // Holds incoming Photon messages while the level loads.
            PhotonNetwork.isMessageQueueRunning = false;
            StartCoroutine("LoadCoroutine");
		}
	}

	/// <summary>
	/// The create-room, join-room, connection and random-join failures all take the same path,
	/// which also disconnects. OnPhotonMaxCccuReached handles its case separately and does not
	/// disconnect.
	/// </summary>
	void OnPhotonCreateRoomFailed()
	{
		OnFailedToConnectToPhoton();
	}

	void OnPhotonJoinRoomFailed()
	{
		OnFailedToConnectToPhoton();
	}

	void OnConnectionFail(DisconnectCause cause)
	{
		OnFailedToConnectToPhoton();
	}

	void OnPhotonRandomJoinFailed()
	{
		OnFailedToConnectToPhoton();
	}
}
