using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle level's bookkeeping: the players, bots and targets of each team, the bot slots that
/// respawn their bots, the score card, and the round figures sent to the game server.
/// </summary>
public class LevelHelper : Photon.MonoBehaviour {
	public List<UnitAbstract> RedPlayers = new List<UnitAbstract>();
	public List<UnitAbstract> BluePlayers = new List<UnitAbstract>();
	public List<UnitAbstract> RedBots = new List<UnitAbstract>();
	public List<UnitAbstract> BlueBots = new List<UnitAbstract>();
	public List<UnitAbstract> RedTargets = new List<UnitAbstract>();
	public List<UnitAbstract> BlueTargets = new List<UnitAbstract>();

	public GameObject UnitTypeSelector;
	public UILabel ScoreCard;
	public UILabel RedTeamLabel;
	public UILabel BlueTeamLabel;
	public bool GameClosed;

	/// <summary>Seconds between two reports of the round figures; reaching it sends them.</summary>
	public float PingInterval = 10.0f;
	public float CurPingInterval;

	/// <summary>Seconds a bot slot stands empty before a new bot comes into it.</summary>
	public float BotRespawnTime = 30.0f;
	public string EndRoundLevel = "EndRound";

	public List<BotRespawnItem> BotRespawnItems = new List<BotRespawnItem>();

	/// <summary>A bot slot: the unit in it now, its view id, the time it has stood empty, and the bot it respawns and where.</summary>
	[System.Serializable]
	public class BotRespawnItem {
		public int ID;
		public int ViewID;
		public TankUnitAbstract ActiveUnit;
		public float CurrentRespawnTimer;
		public string PrefabName;
		public Transform RespawnPoint;
	}

	void Start () {
		foreach (BotRespawnItem item in BotRespawnItems) {
			if (item.ActiveUnit != null) {
				item.ActiveUnit.BotRespawnItemRef = item;
				item.ViewID = item.ActiveUnit.photonView.viewID;
			}
		}
	}

	/// <summary>
	/// Drops destroyed and dead units from the team lists, runs the empty slots' respawn timers on
	/// the master client, and reports the round figures each ping interval.
	/// </summary>
	public virtual void Update () {
		foreach (List<UnitAbstract> list in new List<UnitAbstract>[] { RedPlayers, BluePlayers, RedBots, BlueBots, RedTargets, BlueTargets }) {
			list.RemoveAll(unit => unit == null || !unit.IsLive);
		}
		if (photonView.isMine) {
			foreach (BotRespawnItem item in BotRespawnItems) {
				if (item.ActiveUnit != null) {
					continue;
				}
				item.CurrentRespawnTimer += Time.deltaTime;
				if (item.CurrentRespawnTimer >= BotRespawnTime) {
					RespawnBot(item);
				}
			}
		}
		CurPingInterval += Time.deltaTime;
		if (CurPingInterval >= PingInterval) {
			CurPingInterval = 0;
			SendRoundFigures(-1);
		}
	}

	void RespawnBot (BotRespawnItem item) {
		GameObject bot = PhotonNetwork.InstantiateSceneObject(item.PrefabName, item.RespawnPoint.position, item.RespawnPoint.rotation, 0, null);
		item.ActiveUnit = bot.GetComponent<TankUnitAbstract>();
		item.ActiveUnit.TankBodyPhysics.AxisYRot = item.RespawnPoint.eulerAngles.y;
		item.ActiveUnit.SetToTerrain();
		item.ActiveUnit.BotRespawnItemRef = item;
		item.ViewID = bot.GetPhotonView().viewID;
		item.CurrentRespawnTimer = 0;
	}

	/// <summary>The slot's unit is now the one with that view id (a player who took the bot's place).</summary>
	[RPC]
	public void ChangeBotRespawnItemsViewID (int ID, int ViewID) {
		foreach (BotRespawnItem item in BotRespawnItems) {
			if (item.ID != ID) {
				continue;
			}
			item.ViewID = ViewID;
			PhotonView view = PhotonView.Find(ViewID);
			item.ActiveUnit = view == null ? null : view.GetComponent<TankUnitAbstract>();
			if (item.ActiveUnit != null) {
				item.ActiveUnit.BotRespawnItemRef = item;
			}
			item.CurrentRespawnTimer = 0;
		}
	}

	/// <summary>Ends the round on every client: each sends its last figures with the winner, then loads the end-of-round level.</summary>
	public void SendResultListsAndEndRound () {
		GameClosed = true;
		photonView.RPC("RoundEnded", PhotonTargets.All, GlobalScript.LastWinTeam);
	}

	[RPC]
	public void RoundEnded (int WinTeam) {
		GlobalScript.LastWinTeam = WinTeam;
		StartCoroutine(EndRound(WinTeam));
	}

	IEnumerator EndRound (int WinTeam) {
		yield return SendRoundFigures(WinTeam);
		PhotonNetwork.LoadLevel(EndRoundLevel);
	}

	/// <summary>Posts the player's round figures for the room; a win team of -1 means the round goes on.</summary>
	WWW SendRoundFigures (int WinTeam) {
		WWWForm form = new WWWForm();
		form.AddField("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
		form.AddField("UserID", (int)GlobalScript.UserID);
		form.AddField("RoomName", GlobalScript.LastRoomName);
		form.AddField("Scores", GlobalScript.RoundScores);
		form.AddField("Deaths", GlobalScript.MyDepthCounter);
		form.AddField("HeliKills", GlobalScript.HeliKilledCounter);
		form.AddField("SupportKills", GlobalScript.SupportKilledCounter);
		form.AddField("TankKills", GlobalScript.TankKilledCounter);
		form.AddField("TargetKills", GlobalScript.TargetsKilledCounter);
		form.AddField("WinTeam", WinTeam);
		return new WWW("http://game-server.example/UpdateSession.aspx", form);
	}
}
