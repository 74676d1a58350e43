/*
 * Runs the local client's match screen in a Photon room. Each frame it eases the shown score
 * toward the round score and counts down the death timer, which turns the camera onto the killer.
 * It also plays queued status lines, rebuilds the red and blue rosters at a set interval, and
 * holds back respawning behind a second timer. StartLocalPlayer spawns the player's unit and
 * builds its weapon buttons: a helicopter goes to a free random spot near the team base, and a
 * tank takes a bot's place. StartMenu goes back to the map screen. OnLevelWasLoaded caches the
 * chat widgets, the camera controller and the water level, which the spawn and death-camera code
 * later read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO.Compression;

public class StartScript : Photon.MonoBehaviour {
	public LevelHelper LevelHelper;
	public Transform StartCameraPosition;
	/// <summary>
	/// Set from Terrain.activeTerrain on each spawn attempt and used only to sample ground height
	/// for helicopter spawns.
	/// </summary>
	Terrain AT;
	[System.NonSerialized]
	public float CurDeadTimer;
	[System.NonSerialized]
	public bool DeadTimerEnabled;
	public GameObject Chat;
	UILabel ChatLabel;
	UIInput ChatInput;
	public UILabel RespLabel1;
	public Camera MainCamera;
	HeliMoothCamera HeliMoothCamera;
	public CharacterShadow ShadowScript;
	public GameObject LinkToPlayersContainer;
	[System.NonSerialized]
	public float DisplayScores;
	public UILabel Score;
	public UILabel AddScore;
	public UITweener AddScoreTweener;
	/// <summary>
	/// Idle while no status line is animating and Rise while one plays, so only one line is shown
	/// at a time.
	/// </summary>
	StartScript.StatusLabelsStates CurrentStatusLabelStatus;
	public UILabel StatusLabel;
	public UITweener StatusLabelTweener;
	[System.NonSerialized]
	public bool FriendlyFireWarning;
	[System.NonSerialized]
	public float FriendlyFireWarningTimeCurrent;
	[System.NonSerialized]
	public float FriendlyFireWarningTimeDefault = 5;

	public GameObject FriendlyFireWarningGO;

	public float MaxHight = 340;

	public UILabel DeadCameraLabel;
	public UISprite DeadCameraFlag;
	[System.NonSerialized]
	public UnitAbstract LastKillerAbstractUnit;
	[System.NonSerialized]
	public float WaterLevel;
	/// <summary>
	/// Cooldown in seconds before the fight button or unit selector appears again.
	/// </summary>
	public float RespTime = 15;
	/// <summary>
	/// Seconds from death until the camera resets and the map screen returns.
	/// </summary>
	public float DeadTimer = 45;
	[System.NonSerialized]
	public bool EnabledRespTimer = true;
	/// <summary>
	/// Set by OnConnectionFail so the other disconnect callbacks don't replace the ConnectionFail
	/// scene with the loader.
	/// </summary>
	bool NetFail = false;
	public GameObject ReturnToBattleField;
	public Transform BattleFieldCenter;
	public float BattleFieldRadiusMin;
	public float BattleFieldRadiusMax;
	public Transform RedBase;
	public Transform BlueBase;

	public UICamera HUDNGUIUI;
	public Camera HUDNGUI;
	public Camera MapStatNGUI;
	public UICamera MapStatNGUIUI;
	public GameObject PopUpNGUI;

	public GameObject DeadCamera;

	public UIPanel MapBrifPanel;

	public GameObject HelicopterInterface1;
	public GameObject TankInterface1;
	public GameObject HelicopterInterface2;
	public GameObject TankInterface2;

	[System.NonSerialized]
	public GameObject LocalPlayer;

	public GameObject WeaponButtonGridGO;
	public UIGrid WeaponButtonGrid;

	public UISlider LiveProgressBar;
	public UILabel LiveLabel;

	public UILabel ScoreCard;

	/// <summary>
	/// When true, Update skips the whole respawn gating block.
	/// </summary>
	bool emul = false;

	[System.NonSerialized]
	public float CurUpdateTime = 1;
	public float UpdateTime = 1;//update interval

	[System.NonSerialized]
	public List<PhotonPlayer> BlueTeamPlayers = new List<PhotonPlayer>();
	[System.NonSerialized]
	public List<PhotonPlayer> RedTeamPlayers = new List<PhotonPlayer>();

	public UICamera ViewMenuCamera;
	public UICamera MainMenuCamera;
	[System.NonSerialized]
	public float CurRespTime;
	[System.NonSerialized]
	public bool EnableBringToLive;

	public UIButton FightButton;
	public UILabel FightButtonText;

	[System.NonSerialized]
	public PhotonPlayer[] PlayerList;

	/// <summary>
	/// Each label list is paired by index with the flag list of the same team, so a flags list must
	/// be at least as long as its labels list.
	/// </summary>
	public List<UILabel> RedTeamNamesLabels;
	public List<UILabel> BlueTeamNamesLabels;
	public List<UISprite> RedTeamNamesFlags;
	public List<UISprite> BlueTeamNamesFlags;

	/// <summary>
	/// The three newest chat lines that passed the team filter, oldest first.
	/// </summary>
	string[] ChatLabelRows = new [] {string.Empty,
		string.Empty,
		string.Empty};

	public UILabel RedTeam;
	public UILabel BlueTeam;

	/// <summary>
	/// A client that becomes master sets its counter to the interval, so its next Update rebuilds
	/// the rosters at once.
	/// </summary>
	private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		if (newMasterClient == PhotonNetwork.player)
		{
			CurUpdateTime = UpdateTime;
		}
	}

	public enum StatusLabelsStates
	{
		Idle,
		Rise
	}


	/// <summary>
	/// Runs on the tween's onFinished. It rewinds the tween so the next queued line can play from
	/// the start.
	/// </summary>
	public void StatusLabelTweenFinished()
	{
		CurrentStatusLabelStatus = StartScript.StatusLabelsStates.Idle;
		StatusLabelTweener.ResetToBeginning();
	}

	/// <summary>
	/// A stack, so lines come out newest first. If A and then B leave before the label is free, B's
	/// line is shown first.
	/// </summary>
	public Stack<string> StatusLinesStack = new Stack<string>();  //For player's status messages

	/// <summary>
	/// Push a message about the leaving player to the status lines
	/// </summary>
	/// <param name="PlayerName">Name of player that was left</param>
	public void LeavePlayer(string PlayerName)
	{
		StatusLinesStack.Push(PlayerName + " " + Localize.Locales["left the battle"]);
	}

	// Update is called once per frame
	void Update () {
		// The lerp factor is deltaTime, so each frame closes part of the gap. From 0 toward 1000
		// at deltaTime 0.02 the shown value becomes 20, and the steps shrink as the gap narrows.
		DisplayScores = Mathf.Lerp(DisplayScores, GlobalScript.RoundScores, Time.deltaTime);
		// Rounded up and padded to eight digits, so 19.3 shows as "00000020".
		Score.text = Mathf.CeilToInt(DisplayScores).ToString("D8");
		//Обработка таймера ресапа
		if(DeadTimerEnabled)
		{
			RespLabel1.enabled = true;
			// Shows whole seconds left. With DeadTimer 45 and CurDeadTimer 12.4 it reads 33.
			RespLabel1.text = Localize.Locales["respawn after "]+Environment.NewLine+(DeadTimer-CurDeadTimer).ToString("F0")+Localize.Locales[" seconds"];
			CurDeadTimer +=Time.deltaTime;
			// When time runs out, the camera goes back to the start pose, the killer camera is
			// cleared, the respawn cooldown restarts, any local unit is destroyed and the map
			// screen returns.
			if(CurDeadTimer>=DeadTimer)
			{
				MainCamera.transform.position = StartCameraPosition.position;
				MainCamera.transform.rotation = StartCameraPosition.rotation;
				HeliMoothCamera.Unit = null;//Для выключения камеры убийцы
				LastKillerAbstractUnit = null;
				DeadTimerEnabled = false;
				CurDeadTimer = 0f;
				EnabledRespTimer = true;
				if(LocalPlayer)
				{
					LocalPlayer.GetComponent<UnitAbstract>().DestroyUnitGameObject();
				}
				StartMenu();
			}
			else if(CurDeadTimer>DeadTimer/3f && LastKillerAbstractUnit)
			{
				HeliMoothCamera.Target = LastKillerAbstractUnit.TargetPoint.transform;
				HeliMoothCamera.Unit = LastKillerAbstractUnit;
				HeliMoothCamera.CenterTargetOffset = LastKillerAbstractUnit.UnitDeadCameraSettings.CenterOffset;
				HeliMoothCamera.AngleY = LastKillerAbstractUnit.UnitDeadCameraSettings.AngleY;
				HeliMoothCamera.AngleX = LastKillerAbstractUnit.UnitDeadCameraSettings.AngleX;
				HeliMoothCamera.Distance = LastKillerAbstractUnit.UnitDeadCameraSettings.Distance;
				HeliMoothCamera.RayCast = LastKillerAbstractUnit.UnitDeadCameraSettings.RayCast;

				HUDNGUI.enabled = false;
				DeadCamera.SetActive(true);
			}
			else if(CurDeadTimer>DeadTimer/3f && LastKillerAbstractUnit==null)//Для смерти без убийцы, например по таймеру
			{
				HeliMoothCamera.transform.position = StartCameraPosition.position;
				HeliMoothCamera.transform.rotation = StartCameraPosition.rotation;

				HeliMoothCamera.Target = StartCameraPosition;
				HeliMoothCamera.Unit = null;
				HeliMoothCamera.CenterTargetOffset = Vector3.zero;
				HeliMoothCamera.AngleY = 0f;
				HeliMoothCamera.AngleX = 0.1f;
				HUDNGUI.enabled = false;
				DeadCamera.SetActive(true);
			}
		}
		else
		{
			RespLabel1.enabled = false;
		}

		// A new line is popped only while Idle. The tween then runs and StatusLabelTweenFinished
		// returns the state to Idle.
		if(CurrentStatusLabelStatus== StartScript.StatusLabelsStates.Idle && StatusLinesStack.Count>0)
		{
			EventDelegate.Add(StatusLabelTweener.onFinished, StatusLabelTweenFinished);
			CurrentStatusLabelStatus = StartScript.StatusLabelsStates.Rise;
			StatusLabelTweener.PlayForward();
			StatusLabel.text = StatusLinesStack.Pop();
		}

		// The return-to-battlefield prompt has no meaning without a local unit, so it is hidden.
		if (!LocalPlayer && ReturnToBattleField.activeSelf)
		{
			ReturnToBattleField.SetActive(false);
		}

		// The warning stays visible until the counter passes FriendlyFireWarningTimeDefault, then
		// it hides and the counter resets.
		if(FriendlyFireWarningGO && FriendlyFireWarning)
		{
			FriendlyFireWarningTimeCurrent +=Time.deltaTime;
			if(FriendlyFireWarningTimeDefault < FriendlyFireWarningTimeCurrent)
			{
				FriendlyFireWarning = false;
				FriendlyFireWarningTimeCurrent = 0f;
				FriendlyFireWarningGO.SetActive(false);
			}
			else
			{
				FriendlyFireWarningGO.SetActive(true);
			}
		}

		// With a live unit and no popup open, Escape opens the map screen, but only while the HUD
		// is showing. In any other case Escape toggles the popup, swapping it with the map screen.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(LocalPlayer && !PopUpNGUI.activeSelf)
			{
				if(HUDNGUI.enabled)
				{
					StartMenu();
				}
			}
			else
			{
				if(PopUpNGUI.activeSelf)
				{
					PopUpNGUI.SetActive(false);
					MapStatNGUI.gameObject.SetActive(true);
				}
				else
				{
					PopUpNGUI.SetActive(true);
					MapStatNGUI.gameObject.SetActive(false);
				}
			}
		}

		//Populate players list

		CurUpdateTime += Time.deltaTime;
		// Rebuilds both team lists from the Photon player list once every UpdateTime seconds, not
		// every frame.
		if(CurUpdateTime>=UpdateTime)
		{
			CurUpdateTime = 0f;
			PlayerList = PhotonNetwork.playerList;
			BlueTeamPlayers.Clear();
			RedTeamPlayers.Clear();
			for(int i =0;i<PlayerList.Length;i++)
			{
				PhotonPlayer Player = PlayerList[i];
				// The "Team" property is read as the byte that Awake publishes: 0 is red, 1 is
				// blue, and any other value goes in neither list.
				if((byte)Player.customProperties["Team"] == 0)
				{
					RedTeamPlayers.Add(Player);
				}
				else if((byte)Player.customProperties["Team"] == 1)
				{
					BlueTeamPlayers.Add(Player);
				}
			}
		}

		//Update map brif
		if(MapStatNGUI.gameObject.activeSelf)
		{
			// Fills the slots in order. With 3 red players and 5 red labels, labels 1 to 3 show
			// names and labels 4 and 5 read "empty" with no flag. The local player's name is
			// yellow and the flag sprite comes from the "REG" property.
			int PlayerCount = 0;
			for(int i =0;i<RedTeamNamesLabels.Count;i++)
			{
				UILabel LabelToSet = RedTeamNamesLabels[i];
				UISprite SpriteFlag = RedTeamNamesFlags[i];
				PlayerCount +=1;
				if(PlayerCount>RedTeamPlayers.Count)
				{
					LabelToSet.text = Localize.Locales["empty"];
					LabelToSet.color = Color.white;
					SpriteFlag.spriteName = string.Empty;
				}
				else
				{
					LabelToSet.text = RedTeamPlayers[PlayerCount-1].name;
					LabelToSet.color = (RedTeamPlayers[PlayerCount-1]==PhotonNetwork.player)?Color.yellow:Color.white;
					SpriteFlag.spriteName = (string)RedTeamPlayers[PlayerCount-1].customProperties["REG"];
				}
			}
			PlayerCount = 0;
			for(int i =0;i<BlueTeamNamesLabels.Count;i++)
			{
				UILabel LabelToSet = BlueTeamNamesLabels[i];
				UISprite SpriteFlag = BlueTeamNamesFlags[i];
				PlayerCount +=1;
				if(PlayerCount>BlueTeamPlayers.Count)
				{
					LabelToSet.text = Localize.Locales["empty"];
					LabelToSet.color = Color.white;
					SpriteFlag.spriteName = string.Empty;
				}
				else
				{
					LabelToSet.text = BlueTeamPlayers[PlayerCount-1].name;
					LabelToSet.color = (BlueTeamPlayers[PlayerCount-1]==PhotonNetwork.player)?Color.yellow:Color.white;
					SpriteFlag.spriteName = (string)BlueTeamPlayers[PlayerCount-1].customProperties["REG"];
				}
			}
		}

			//Обработка нулевого ресапа
		if(!emul)
		{
			// Restarts the cooldown when no unit exists and both respawn flags are false.
			if(LocalPlayer==null && !EnabledRespTimer && !EnableBringToLive)
			{
				EnableBringToLive = false;
				CurRespTime = 0f;
				EnabledRespTimer = true;
			}
			// While the cooldown runs, spawning is blocked and the fight button hidden. Once
			// CurRespTime reaches RespTime, the else branch below shows the fight button if a unit
			// exists, or else the unit type selector.
			if(EnabledRespTimer)
			{
				EnableBringToLive = false;
				if(FightButton.gameObject.activeSelf)
					FightButton.gameObject.SetActive(false);
				CurRespTime +=Time.deltaTime;
				if(CurRespTime>=RespTime)
				{
					EnabledRespTimer = false;
					CurRespTime = 0f;
					EnableBringToLive = true;
				}
			}
			else
			{
				EnableBringToLive = true;
				if(LocalPlayer)
				{
					if(!FightButton.gameObject.activeSelf)
						FightButton.gameObject.SetActive(true);
					if(LevelHelper.UnitTypeSelector.activeSelf)
						LevelHelper.UnitTypeSelector.SetActive(false);
					
				}
				else
				{
					if(FightButton.gameObject.activeSelf)
						FightButton.gameObject.SetActive(false);
					if(!LevelHelper.UnitTypeSelector.activeSelf)
						LevelHelper.UnitTypeSelector.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Restarts the warning's display time, so repeated hits keep it visible.
	/// </summary>
	public void FriendlyFire()
	{
		FriendlyFireWarningTimeCurrent = 0f;
		FriendlyFireWarning = true;
	}

	// Use this for initialization
	void Awake ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Photon sends up to 8 outgoing messages per second and serializes observed views 4 times
		// per second.
		PhotonNetwork.sendRate = 8;
		PhotonNetwork.sendRateOnSerialize = 4;

		// Without a connection there is no room to set up, so the client goes back to the loader
		// scene and the rest is skipped.
		if (PhotonNetwork.connected == false)
		{
			PhotonNetwork.LoadLevel("SimpleLoader");
			return;
		}
		// Resumes Photon's dispatch of incoming RPCs and events on this client.
		PhotonNetwork.isMessageQueueRunning = true; //Включаем использование RPC вызовов
		// Publishes the team as a byte, because the roster code in Update casts "Team" back to
		// byte.
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "Team", (byte)GlobalScript.LastTeam } });

	}

	public delegate void UnitDestroyedDelegate(int DestroyedUbitOwnerActorID,int WeaponOwnerActorID, int DestroyBy,int DamagedUnitViewID, int KillerUnitViewID, int WeaponIndex);
	/// <summary>
	/// Static event that UnitDestroyed raises with all six ids, and only when it has subscribers.
	/// </summary>
	public static event UnitDestroyedDelegate OnUnitDestroyed;

	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		LeavePlayer(otherPlayer.name);
	}

	public void UnitDestroyed(int DestroyedUbitOwnerActorID,int WeaponOwnerActorID, int DestroyBy,int DamagedUnitViewID, int KillerUnitViewID, int WeaponIndex)
	{
		if(OnUnitDestroyed != null) StartScript.OnUnitDestroyed(DestroyedUbitOwnerActorID, WeaponOwnerActorID, DestroyBy, DamagedUnitViewID, KillerUnitViewID, WeaponIndex);
	}

	public void ChatSendToTeam()
	{
		if(ChatInput.value != string.Empty)
		{
			// Team chat: the sender's name is tinted by team (red for team 0, blue otherwise). The
			// message goes to everyone, and receivers on other teams discard it. AllBuffered also
			// delivers it to players who join later.
			photonView.RPC("ChatStringReceived",PhotonTargets.AllBuffered,((GlobalScript.LastTeam == 0)?"[ff6666]":"[00aaff]")+ "[" + GlobalScript.UserName +"]: "+ChatInput.value + "[-]",GlobalScript.LastTeam);
		}
		// The input is cleared even when nothing was sent.
		ChatInput.value = string.Empty;
	}

	public void ChatSendToAll()
	{
		if(ChatInput.value != string.Empty)
		{
			// Team -1 marks a message for all teams. Only the name is tinted and the text is
			// white.
			photonView.RPC("ChatStringReceived",PhotonTargets.AllBuffered,((GlobalScript.LastTeam == 0)?"[ff6666]":"[00aaff]")+ "[" + GlobalScript.UserName +"]: [-][ffffff]"+ChatInput.value + "[-]",-1);
		}
		ChatInput.value = string.Empty;
	}

	[RPC]
	public void ChatStringReceived(string ChatString, int Team)
	{
		// Shifts the rows up by one. Rows "a","b","c" plus "d" become "b","c","d", and the label
		// shows them on three lines.
		if(Team == GlobalScript.LastTeam || Team == -1)
		{
			ChatLabelRows[0] = ChatLabelRows[1];
			ChatLabelRows[1] = ChatLabelRows[2];
			ChatLabelRows[2] = ChatString;
			ChatLabel.text = ChatLabelRows[0] + Environment.NewLine + ChatLabelRows[1] + Environment.NewLine +ChatLabelRows[2];
		}
	}

	void OnLevelWasLoaded(int level) {
		// A MyDepthCounter above zero starts the death timer at 10 s with the map hidden.
		// Otherwise the map screen is shown.
		if(GlobalScript.MyDepthCounter>0)
		{
			CurDeadTimer = 10f;
			DeadTimerEnabled = true;
			MapStatNGUI.gameObject.SetActive(false);
		}
		else
		{
			MapStatNGUI.gameObject.SetActive(true);
		}


			if(Chat)
			{
				// Expects the Chat object to have children named "Label" and "Input".
				ChatLabel = Chat.transform.Find("Label").GetComponent<UILabel>();
				ChatInput = Chat.transform.Find("Input").GetComponent<UIInput>();
			}
			GlobalScript.LastRoomName = PhotonNetwork.room.name;
			PhotonNetwork.MaxResendsBeforeDisconnect = 10;

			// Per-layer cull distances for the main camera. A layer left at 0 uses the camera's
			// far clip plane.
			float[] Layers = new float[32];
			Layers[0] = 150;
			Layers[13] = 25;
			Layers[19] = 10;
			Layers[18] = 300;
			MainCamera.layerCullDistances = Layers;

			MainCamera.transform.position = StartCameraPosition.position;
			MainCamera.transform.rotation = StartCameraPosition.rotation;

			// Requires a scene object named "Water".
			WaterLevel = GameObject.Find("Water").transform.position.y;
		GlobalScript.AirControlType = PlayerPrefs.GetInt("GlobalScript.ControlStyle");
		// The stored 0 to 1 preference maps inversely: 0 gives 30, 0.5 gives 20 and 1 gives 10.
		GlobalScript.Sens =Mathf.Lerp(30,10,PlayerPrefs.GetFloat("GlobalScript.ControlStyleSens"));
		HeliMoothCamera = MainCamera.transform.GetComponent<HeliMoothCamera>();

	}

	/// <summary>
	/// Hides the HUD camera and its input, shows the map screen and hides the dead-camera overlay.
	/// </summary>
	public void StartMenu()
	{
		HUDNGUI.enabled = false;
		HUDNGUIUI.enabled = false;
		MapStatNGUI.gameObject.SetActive(true);
		DeadCamera.SetActive(false);
	}

	public void StartLocalPlayer(UnitAbstract.UnitTypes UnitType)
	{
		// With a unit already alive, only the HUD is shown again further down. Otherwise a unit of
		// the requested type is spawned.
		if(LocalPlayer == null)
		{
			HUDNGUI.enabled = true;
			HUDNGUIUI.enabled = true;
			MapStatNGUI.gameObject.SetActive(false);

			Vector3 UnitPosition = Vector3.zero;
			Quaternion UnitRotation = Quaternion.identity;


			int TeamID = 0;
			AT = Terrain.activeTerrain;
			bool CheckBaseGeneration = true;

			TeamID = GlobalScript.LastTeam;
			if(UnitType == UnitAbstract.UnitTypes.Helicopter)
			{
				// Places the helicopter at a random point within 65 units of the team base, on the
				// ground or water surface plus 20. It retries with a new point until no collider
				// lies within 6 units.
				while(CheckBaseGeneration)
				{
					CheckBaseGeneration = false;
					if(TeamID == 0)
					{
						UnitPosition = RedBase.position;
						UnitRotation = RedBase.rotation;
					}
					else
					{
						UnitPosition = BlueBase.position;
						UnitRotation = BlueBase.rotation;
					}
					Vector2 TargetPos = UnityEngine.Random.insideUnitCircle *65f;
					UnitPosition.x += TargetPos.x;
					UnitPosition.z += TargetPos.y;
					// GetInterpolatedHeight takes coordinates normalized to 0 to 1 over the
					// terrain and returns height relative to it, so the terrain's y is added back.
					// On a terrain at x = -500 with width 1000, world x 0 maps to 0.5.
					UnitPosition.y =AT.terrainData.GetInterpolatedHeight((UnitPosition.x - AT.transform.position.x)/AT.terrainData.size.x,
						                (UnitPosition.z - AT.transform.position.z)/AT.terrainData.size.z) + AT.transform.position.y;
					if(UnitPosition.y<WaterLevel)
						UnitPosition.y = WaterLevel;
					UnitPosition.y +=20;
					int cnt = Physics.OverlapSphere(UnitPosition,6f).Length;
					if(cnt!=0)
					{
						CheckBaseGeneration = true;
					}
				}


				LocalPlayer = PhotonNetwork.Instantiate(GlobalScript.LocalPrefabName, UnitPosition, UnitRotation, 0);

			}
			else if(UnitType == UnitAbstract.UnitTypes.Support)
			{
				// Support units take over the first non-null Support entry in the team's bot list
				// that is still a bot. The new unit copies the bot's pose and body yaw, and the
				// bot is destroyed on all clients. Its respawn item is repointed to the new view
				// id and its icon removed. The loop stops after the first takeover.
				for(int i=0; i<((TeamID == 0)?LevelHelper.RedBots.Count:LevelHelper.BlueBots.Count);i++)
				{
					if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i])!=null)
					{
						if(((TeamID == 0)?LevelHelper.RedBots[i].UnitType:LevelHelper.BlueBots[i].UnitType) == UnitAbstract.UnitTypes.Support)
						{
							if((TeamID == 0)?LevelHelper.RedBots[i].IsBot:LevelHelper.BlueBots[i].IsBot)
							{
								LocalPlayer = PhotonNetwork.Instantiate("bmd-3-v2", ((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).transform.position, ((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).transform.rotation, 0);
								// The cast means a Support bot must be a TankUnitAbstract.
								LocalPlayer.GetComponent<TankUnitAbstract>().TankBodyPhysics.AxisYRot=((TankUnitAbstract)((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i])).TankBodyPhysics.AxisYRot;
								((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).photonView.RPC("DestroyUnitIfScenaObject",PhotonTargets.AllBuffered,((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).photonView.viewID);
								LevelHelper.photonView.RPC("ChangeBotRespawnItemsViewID",PhotonTargets.AllBuffered,((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).BotRespawnItemRef.ID,LocalPlayer.GetPhotonView().viewID);
								((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).BotRespawnItemRef.ActiveUnit = LocalPlayer.GetComponent<TankUnitAbstract>();
								if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>()!=null)
								{
									if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>().SignInstance != null)
									{
										if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>().SignInstance.gameObject != null)
											NGUITools.Destroy(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>().SignInstance.gameObject);
									}
								}
								break;
							}
						}
					}
				}
			}
			else
			{
				// Every type other than Helicopter and Support takes over a Tank bot in the same
				// way, using a different prefab.
				for(int i=0; i<((TeamID == 0)?LevelHelper.RedBots.Count:LevelHelper.BlueBots.Count);i++)
				{
					if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i])!=null)
					{
						if(((TeamID == 0)?LevelHelper.RedBots[i].UnitType:LevelHelper.BlueBots[i].UnitType) == UnitAbstract.UnitTypes.Tank)
						{
							if((TeamID == 0)?LevelHelper.RedBots[i].IsBot:LevelHelper.BlueBots[i].IsBot)
							{
								LocalPlayer = PhotonNetwork.Instantiate("t-80-v1", ((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).transform.position, ((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).transform.rotation, 0);
								LocalPlayer.GetComponent<TankUnitAbstract>().TankBodyPhysics.AxisYRot=((TankUnitAbstract)((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i])).TankBodyPhysics.AxisYRot;
								((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).photonView.RPC("DestroyUnitIfScenaObject",PhotonTargets.AllBuffered,((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).photonView.viewID);
								LevelHelper.photonView.RPC("ChangeBotRespawnItemsViewID",PhotonTargets.AllBuffered,((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).BotRespawnItemRef.ID,LocalPlayer.GetPhotonView().viewID);
								((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).BotRespawnItemRef.ActiveUnit = LocalPlayer.GetComponent<TankUnitAbstract>();
								if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>()!=null)
								{
									if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>().SignInstance != null)
									{
										if(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>().SignInstance.gameObject != null)
											NGUITools.Destroy(((TeamID == 0)?LevelHelper.RedBots[i]:LevelHelper.BlueBots[i]).GetComponent<CustomIcon>().SignInstance.gameObject);
									}
								}
								break;
							}
						}
					}
				}
			}

			// No spawn happened, for example when no matching bot remained, so the map screen
			// returns.
			if(LocalPlayer == null)
			{
				StartMenu();
				return;
			}
			LocalPlayer.name = "LocalPlayer";
			foreach(Transform Tr in LocalPlayer.GetComponentsInChildren<Transform>(true))
			{
				// Passing true also moves inactive children to layer 14.
				Tr.gameObject.layer = 14;
			}
			if(ShadowScript && LocalPlayer.GetComponent<UnitAbstract>().CastShadow)
			{
				ShadowScript.target = LocalPlayer;
				ShadowScript.SendMessage("Start",SendMessageOptions.DontRequireReceiver);
				ShadowScript.enabled = true;
			}
			int cur = 0;
			// One button per weapon, in the order of UnitWeapons, so each button's WeaponeIndex
			// matches its position there.
			foreach(UnitAbstract.UnitWeaponStruct Weapon in LocalPlayer.GetComponent<UnitAbstract>().UnitWeapons)
			{
				GameObject go = NGUITools.AddChild(WeaponButtonGridGO,Weapon.ButtonPrefab);
				go.GetComponent<WeaponAbstract>().Unit = LocalPlayer.GetComponent<UnitAbstract>();
				go.GetComponent<WeaponAbstract>().WeaponeIndex = cur;
				cur ++;
				Weapon.ButtonInstance = go;
			}
			WeaponButtonGrid.pivot = UIWidget.Pivot.Right;
			WeaponButtonGrid.arrangement = UIGrid.Arrangement.Horizontal;
			WeaponButtonGrid.transform.localPosition = new Vector3(20,280,0);
			WeaponButtonGrid.Reposition();
			
		}
		else
		{
			HUDNGUI.enabled = true;
			HUDNGUIUI.enabled = true;
			MapStatNGUI.gameObject.SetActive(false);
		}
	}

	public void ChangeViewClick()
	{
		// Needs a live local unit; the message is forwarded to it.
		LocalPlayer.SendMessage("ChangeViewClick");
	}

	public void OnLeftRoom()
	{
		// Goes back to the loader unless OnConnectionFail already chose the ConnectionFail scene.
		if(NetFail == false)
		{
			PhotonNetwork.LoadLevel("SimpleLoader");
		}
	}

	public void OnConnectionFail(DisconnectCause cause)
	{
		// Set before the scene load, so disconnect callbacks that follow don't load the loader
		// scene instead.
		NetFail = true;
		Application.LoadLevel("ConnectionFail");
	}

	public void OnDisconnectedFromPhoton()
	{
		if(NetFail == false)
		{
			PhotonNetwork.LoadLevel("SimpleLoader");
		}
	}

	public void OnFailedToConnectToPhoton()
	{
		if(NetFail == false)
		{
			PhotonNetwork.LoadLevel("SimpleLoader");
		}
	}


	public void Remove5GoldCoins()
	{
		// The coins are deducted locally at once; the coroutine then posts the device id to the
		// server.
		GlobalScript.GoldCoins -= 5;
		StartCoroutine("Remove5Coins");
	}

	System.Collections.IEnumerator Remove5Coins()
	{
		WWWForm form = new WWWForm();
		form.AddField("DeviceID",WWW.EscapeURL(GlobalScript.DeviceID));
		WWW w = new WWW("http://game-server.example/remove5coins.aspx", form); 
		// Waits for the request but never reads its result.
		yield return w;
	}

	void OnApplicationQuit()
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			// Only pausing leaves and disconnects; resuming does nothing.
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.Disconnect();
		}
	}

}
