using UnityEngine;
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

	/// <summary>Seconds between two reports of the round figures.</summary>
	public float PingInterval = 10.0f;
	public float CurPingInterval;

	public List<BotRespawnItem> BotRespawnItems = new List<BotRespawnItem>();

	/// <summary>A bot slot: the unit in it now, its view id, and the time it has stood empty.</summary>
	[System.Serializable]
	public class BotRespawnItem {
		public int ID;
		public int ViewID;
		public TankUnitAbstract ActiveUnit;
		public float CurrentRespawnTimer;
	}

	// Declared only: the slot timers and the round reports come with the battle.
	public virtual void Update () {
	}

	// Declared only: the slot change comes with the battle.
	[RPC]
	public void ChangeBotRespawnItemsViewID (int ID, int ViewID) {
	}

	// Declared only: ending the round comes with the battle.
	public void SendResultListsAndEndRound () {
	}
}
