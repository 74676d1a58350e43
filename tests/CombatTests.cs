using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Weapon, damage and death tests.
/// </summary>
public class CombatTests
{
	/// <summary>A shell as the unit's weapon makes it, flying at the target's aim point.</summary>
	static MoveWithRaycast Shoot(UnitAbstract from, UnitAbstract at)
	{
		// The shell starts 5 units above the aim point and 20 units back toward the shooter, and
		// points straight at the aim point.
		Vector3 start = at.TargetPoint.transform.position + Vector3.up * 5f - (at.transform.position - from.transform.position).normalized * 20f;
		GameObject shell = PhotonNetwork.Instantiate("Shell", start, Quaternion.LookRotation(at.TargetPoint.transform.position - start), 0);
		MoveWithRaycast m = shell.GetComponent<MoveWithRaycast>();
		// Team and sender decide who gets the credit and whether the hit counts as friendly fire.
		m.Team = from.Team;
		m.SenderUnitViewID = from.photonView.viewID;
		return m;
	}

	static List<MoveWithRaycast> ShellsOf(UnitAbstract unit)
	{
		// Only shells that still exist are counted, matched by the sender's view ID.
		return new List<MoveWithRaycast>(Object.FindObjectsOfType<MoveWithRaycast>()).FindAll(m => m.SenderUnitViewID == unit.photonView.viewID);
	}

	[Fact]
	public void HoldingFireShootsAtTheRateAndClipThenReloadsWithStarsAndSight()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		UnitAbstract heli = s.LocalPlayer.GetComponent<UnitAbstract>();
		WeaponFire weapon = s.WeaponButtonGridGO.transform.GetChild(0).GetComponent<WeaponFire>();
		// The follow camera settles behind the helicopter first.
		Host.StepUntil(() => false, 100, 0.05f);
		Assert.Equal("FillStar", weapon.transform.Find("1Star").GetComponent<UISprite>().spriteName);
		Assert.Equal("EmptyStar", weapon.transform.Find("2Star").GetComponent<UISprite>().spriteName);
		UISprite sight = weapon.SignInstance.GetComponentInChildren<UISprite>();
		Assert.True(sight.gameObject.activeSelf);
		Assert.Equal(128, sight.width);

		// The button is held, not clicked.
		weapon.SendMessage("OnPress", true);
		Host.StepUntil(() => false, 20, 0.02f);
		// After 0.4 s two shells are out. After 1.2 s four are out and the clip is empty.
		Assert.Equal(2, ShellsOf(heli).Count);
		Host.StepUntil(() => false, 40, 0.02f);
		Assert.Equal(4, ShellsOf(heli).Count);
		Assert.Equal(0, weapon._CurAmmoInClip);
		Assert.Equal(0f, weapon.AmmoInClipSlider.value);
		Assert.True(weapon.ClipReloadSlider.value > 0f);
		Host.StepUntil(() => false, 120, 0.02f);
		// After another 2.4 s the clip has partly refilled, to between 1 and 3 rounds.
		Assert.True(weapon._CurAmmoInClip > 0 && weapon._CurAmmoInClip < 4);
		weapon.SendMessage("OnPress", false);
		int fired = ShellsOf(heli).Count;
		Host.StepUntil(() => false, 30, 0.02f);
		// Once the button is released no new shells appear. The count may drop as earlier shells
		// expire.
		Assert.True(ShellsOf(heli).Count <= fired);
	}

	[Fact]
	public void ShellsDamageScoreAndKillEnemiesAndWarnOfFriendlyFire()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		PlayerLoop.Step(0.02f);
		UnitAbstract heli = s.LocalPlayer.GetComponent<UnitAbstract>();
		UnitAbstract target = BattleScene.EnemyTargets[0];
		WeaponAbstract weapon = s.WeaponButtonGridGO.transform.GetChild(0).GetComponent<WeaponAbstract>();

		Shoot(heli, target);
		Host.StepUntil(() => false, 10, 0.02f);
		// One shell leaves the target with between 105 and 155 points, and the hit is worth one
		// score.
		Assert.InRange(target.CurLivePoints, 105f, 155f);
		Assert.Equal(1, GlobalScript.RoundScores);
		Assert.Equal("+1", s.AddScore.text);

		// At most two more shots, stopping as soon as the target dies.
		for (int i = 0; i < 2 && target.IsLive; i++)
		{
			Shoot(heli, target);
			Host.StepUntil(() => false, 10, 0.02f);
		}
		Assert.False(target.IsLive);
		Assert.Equal(1, GlobalScript.TargetsKilledCounter);
		Assert.Equal(1, weapon.CurrentStarItemIndex);
		Assert.Contains(Object.FindObjectsOfType<ParticleEmitter>(), p => p.name == "Wreck(Clone)");
		// Blue's target count falls from 2 to 1.
		Assert.Equal("[EE6666]2[-] : [0066FF]1[-]", BattleScene.Bots.ScoreCard.text);
		Host.StepUntil(() => s.StatusLabel.text != string.Empty, 5, 0.02f);
		Assert.Equal("[bd5151]Player1[-] " + Localize.Locales["destroy"] + " [308BF4]BlueArtillery[-]", s.StatusLabel.text);
		Host.StepUntil(() => target == null, 400, 0.02f);
		Assert.True(target == null);

		UnitAbstract friend = BattleScene.FriendlyTarget;
		Shoot(heli, friend);
		Host.StepUntil(() => false, 10, 0.02f);
		// The friendly target keeps all 255 points. Friendly fire only raises the warning, which
		// is gone within 6 s.
		Assert.Equal(255f, friend.CurLivePoints);
		Assert.True(s.FriendlyFireWarningGO.activeSelf);
		Host.StepUntil(() => false, 300, 0.02f);
		Assert.False(s.FriendlyFireWarningGO.activeSelf);

		// A kill replayed for a late joiner, the killer's unit long gone: the feed names its player and the unit dies.
		PhotonPlayer bob = PhotonNetwork.AddPlayer("Bob");
		bob.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "Team", (byte)0 }, { "REG", "de" } });
		UnitAbstract other = BattleScene.EnemyTargets[1];
		// The killer view ID, Bob's 1000 plus 1, matches no unit left in the scene. The feed still
		// names Bob from his player ID.
		other.photonView.RPC("UnitDestroyed", PhotonTargets.AllBuffered, -1, bob.ID, (int)UnitAbstract.DestroyBy.Killed, other.photonView.viewID, bob.ID * 1000 + 1, 0);
		Assert.False(other.IsLive);
		// Peek shows the line that was pushed last.
		Assert.Equal("[bd5151]Bob[-] " + Localize.Locales["destroy"] + " [308BF4]BlueArtillery2[-]", s.StatusLinesStack.Peek());
	}

	[Fact]
	public void ABotKillsThePlayerAndTheDeathIsCounted()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		PlayerLoop.Step(0.02f);
		UnitAbstract heli = s.LocalPlayer.GetComponent<UnitAbstract>();
		UnitAbstract bot = BattleScene.EnemyTanks[0];
		// Up to three shots, stopping once the helicopter is dead.
		for (int i = 0; i < 3 && heli.IsLive; i++)
		{
			Shoot(bot, heli);
			Host.StepUntil(() => false, 10, 0.02f);
		}
		Assert.False(heli.IsLive);
		// MyDepthCounter starts at 0 when the level is entered, so 1 means exactly one death.
		Assert.Equal(1, GlobalScript.MyDepthCounter);
		Assert.Equal("BlueTank", s.DeadCameraLabel.text);
		Assert.Equal(bot, s.LastKillerAbstractUnit);
		Assert.True(s.DeadTimerEnabled);
		Assert.Equal(0, s.WeaponButtonGridGO.transform.childCount);
		Host.StepUntil(() => s.DeadCamera.activeSelf, 1000, 0.05f);
		// The dead camera follows the killer's aim point.
		Assert.Equal(bot.TargetPoint.transform, BattleScene.MainCamera.GetComponent<HeliMoothCamera>().Target);
	}

	/// <summary>Counts the OnFire messages an object receives.</summary>
	class FireCounter : MonoBehaviour
	{
		public int Count;
		void OnFire() { Count++; }
	}

	[Fact]
	public void ContactsLeaveADecalAndTheTestGunFiresOnItsOwn()
	{
		Host.Fresh();
		FireCounter counter = Host.Add<FireCounter>("Gun");
		TankTestAutoFire auto = counter.gameObject.AddComponent<TankTestAutoFire>();
		// At 0.05 s a step, the first OnFire comes between frame 100 and frame 185.
		Host.StepUntil(() => counter.Count == 1, 500, 0.05f);
		Assert.InRange(PlayerLoop.FrameCount, 100, 185);
		// With Enabled turned off, exactly one more OnFire still arrives in the next 15 s.
		auto.Enabled = false;
		Host.StepUntil(() => false, 300, 0.05f);
		Assert.Equal(2, counter.Count);

		BattleTests.Enter();
		UnitAbstract target = BattleScene.EnemyTargets[0];
		GameObject rocket = new GameObject("Rocket");
		// The rocket is kept inactive until its fields are set, so its components wake up already
		// configured.
		rocket.SetActive(false);
		rocket.transform.position = target.transform.position + Vector3.up * 10f;
		rocket.AddComponent<PhotonView>().ownerId = PhotonNetwork.player.ID;
		rocket.AddComponent<Rigidbody>();
		rocket.AddComponent<BoxCollider>();
		CollizionDetector detector = rocket.AddComponent<CollizionDetector>();
		detector.Tags = "BotWC";
		detector.createThis = PhotonNetwork.Prefabs["Decal"];
		rocket.SetActive(true);
		PlayerLoop.Step(0.02f);
		// At 10 units above the target there is no contact, and the rocket survives.
		Assert.True(rocket != null);
		rocket.transform.position = target.TargetPoint.transform.position;
		Host.StepUntil(() => false, 3, 0.02f);
		// Contact removes the rocket and leaves a decal that times itself out.
		Assert.True(rocket == null);
		Assert.Contains(Object.FindObjectsOfType<LocalTimerDestroy>(), d => d.name == "Decal(Clone)");

	}
}
