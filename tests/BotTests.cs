using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Bot, marker and score-card tests on the training level.
/// </summary>
public class BotTests
{
	/// <summary>Another player's tank, as the client copies it when that player instantiates it.</summary>
	public static UnitAbstract RemoteTank(PhotonPlayer owner, Vector3 position)
	{
		// The owner and view ID are set on the prefab's view so the instantiated copy carries
		// them. They are zeroed afterwards so later copies of the same prefab start clean.
		PhotonView view = PhotonNetwork.Prefabs["t-80-v1"].GetComponent<PhotonView>();
		view.ownerId = owner.ID;
		// Photon numbers a player's views as the player ID times 1000 plus an index. Player 2's
		// first view is 2001.
		view.viewID = owner.ID * 1000 + 1;
		GameObject go = (GameObject)Object.Instantiate(PhotonNetwork.Prefabs["t-80-v1"], position, Quaternion.identity);
		view.ownerId = view.viewID = 0;
		return go.GetComponent<UnitAbstract>();
	}

	[Fact]
	public void ABotFindsTheNearestEnemyTurnsOntoItAndFires()
	{
		StartScript s = BattleTests.Enter();
		TankUnitAbstract bot = (TankUnitAbstract)BattleScene.EnemyTanks[0];
		UnitAbstract prey = BattleScene.FriendlyTank;
		float tower = Host.Field<float>(bot, "TankTurretPhysics.LocalTowerRotation");
		// Up to 600 steps of 0.05 s, that is 30 s, for the bot to hit the friendly tank. Its
		// turret must have turned from where it began.
		Assert.True(Host.StepUntil(() => prey.CurLivePoints < prey.MaxLivePoints, 600, 0.05f));
		Assert.NotEqual(tower, Host.Field<float>(bot, "TankTurretPhysics.LocalTowerRotation"));
		Vector3 aim = bot.UnitWeapons[0].WeaponStartPoints[0].forward;
		Vector3 toPrey = (prey.TargetPoint.transform.position - bot.UnitWeapons[0].WeaponStartPoints[0].position).normalized;
		// At the moment of the hit the muzzle points within 5 degrees of the prey's aim point.
		Assert.True(Vector3.Angle(aim, toPrey) < 5f);
		Assert.Equal(prey, bot.GetComponent<BotController>().UATemp);
	}

	[Fact]
	public void AnEmptyBotSlotRespawnsItsBotAfterItsTime()
	{
		StartScript s = BattleTests.Enter();
		// The enemy holds its fire, so the round goes on.
		BattleScene.EnemyTanks[0].GetComponent<WeaponBotFire>().enabled = false;
		LevelHelper.BotRespawnItem slot = BattleScene.Bots.BotRespawnItems[0];
		UnitAbstract bot = slot.ActiveUnit;
		Assert.Equal(slot, bot.BotRespawnItemRef);
		// 300 damage is sent to the master client, as a hit would be.
		bot.photonView.RPC("GetDamage", PhotonNetwork.masterClient, 300, bot.photonView.viewID, -1, -1, BattleScene.EnemyTanks[0].photonView.viewID, 0);
		Assert.True(Host.StepUntil(() => bot == null, 200, 0.05f));
		// For the next 10 s the slot stays empty.
		Host.StepUntil(() => false, 200, 0.05f);
		Assert.True(slot.ActiveUnit == null);
		Assert.True(Host.StepUntil(() => slot.ActiveUnit != null, 300, 0.05f));
		// A range from 0 to 0 means the slot's timer is back at exactly zero.
		Assert.InRange(slot.CurrentRespawnTimer, 0f, 0f);
		UnitAbstract respawned = slot.ActiveUnit;
		Assert.Equal(slot.ViewID, respawned.photonView.viewID);
		// The bot comes back as a scene view and reuses the view ID the slot keeps.
		Assert.True(respawned.photonView.isSceneView);
		Assert.Equal(slot.RespawnPoint.position.x, respawned.transform.position.x, 3);
		// The respawned bot appears in RedBots one step later.
		PlayerLoop.Step(0.05f);
		Assert.Contains(respawned, BattleScene.Bots.RedBots);
	}

	[Fact]
	public void MarkersShowTeamColourAndLifeOverUnitsInView()
	{
		StartScript s = BattleTests.Enter();
		UnitAbstract near = BattleScene.FriendlyTank, far = BattleScene.EnemyTanks[0];
		near.CurLivePoints = 51f;
		Host.StepUntil(() => false, 3, 0.02f);
		BotSignController sign = near.GetComponent<BotSignController>();
		GameObject marker = Host.Field<GameObject>(sign, "SignInstance");
		Assert.True(marker.activeSelf);
		Assert.Equal(sign.ReadTeamColor, marker.transform.Find("BaseSign").GetComponent<UISprite>().color);
		Assert.True(marker.transform.Find("TypeSign").gameObject.activeSelf);
		// With CurLivePoints at 51, the life bar reads 0.2.
		Assert.Equal(0.2f, marker.transform.Find("LiveBar").GetComponent<UISlider>().value, 3);
		GameObject farMarker = Host.Field<GameObject>(far.GetComponent<BotSignController>(), "SignInstance");
		Assert.Equal(sign.BlueTeamColor, farMarker.transform.Find("BaseSign").GetComponent<UISprite>().color);
		// The enemy's marker has the blue colour and no type sign.
		Assert.False(farMarker.transform.Find("TypeSign").gameObject.activeSelf);

		// A team-mate's unit gets its player's name; the local player's own does not.
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		Host.StepUntil(() => false, 100, 0.05f);
		PhotonPlayer bob = PhotonNetwork.AddPlayer("Bob");
		// Team 0 puts Bob on the player's own side.
		bob.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "Team", (byte)0 }, { "REG", "de" } });
		// Bob's tank is placed 60 units in front of the helicopter so it is in view.
		UnitAbstract mate = RemoteTank(bob, s.LocalPlayer.transform.position + s.LocalPlayer.transform.forward * 60f);
		Host.StepUntil(() => false, 3, 0.02f);
		CustomIcon icon = mate.GetComponent<CustomIcon>();
		Assert.Equal("Bob", icon.SignInstance.transform.Find("PlayerName").GetComponent<UILabel>().text);
		Assert.Equal(icon.ReadTeamColor, icon.SignInstance.transform.Find("PlayerName").GetComponent<UILabel>().color);
		Assert.True(icon.SignInstance.activeSelf);
		Assert.False(s.LocalPlayer.GetComponent<CustomIcon>().SignInstance.activeSelf);

		GameObject mark = icon.SignInstance;
		// The marker goes when its unit is destroyed.
		Object.Destroy(mate.gameObject);
		Host.StepUntil(() => false, 2, 0.02f);
		Assert.True(mark == null);
	}

	[Fact]
	public void TheScoreCardCountsTargetsAndTheRoundEndsWhenASideHasNone()
	{
		// On team 1 the blue side reads as allies and the red side as enemies.
		StartScript s = BattleTests.Enter(1);
		Host.StepUntil(() => false, 2, 0.02f);
		// Red's target count comes first, then blue's.
		Assert.Equal("[EE6666]2[-] : [0066FF]2[-]", BattleScene.Bots.ScoreCard.text);
		Assert.Equal(Localize.Locales["allies"], BattleScene.Bots.BlueTeamLabel.text);
		Assert.Equal(Localize.Locales["enemies"], BattleScene.Bots.RedTeamLabel.text);
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		int killer = s.LocalPlayer.GetPhotonView().viewID;
		// A copy, so the loop is unaffected by anything the kills do to RedTargets.
		List<UnitAbstract> targets = new List<UnitAbstract>(BattleScene.Bots.RedTargets);
		for (int i = 0; i < 2; i++)
		{
			// No side has won while a red target still stands.
			Assert.Equal(-1, GlobalScript.LastWinTeam);
			targets[i].photonView.RPC("GetDamage", PhotonNetwork.masterClient, 300, targets[i].photonView.viewID, -1, PhotonNetwork.player.ID, killer, 0);
			PlayerLoop.Step(0.02f);
		}
		// Team 1 wins once red has no targets left, and the round closes.
		Assert.Equal(1, GlobalScript.LastWinTeam);
		Assert.True(BattleScene.Bots.GameClosed);
		Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == "EndRound"));
	}
}
