// Example: a battle on the training level. It does the engine's and the host's part and no more:
// it enters the level for the red team, takes over the team's bot tank, drives it with the axes
// and holds fire while the bots fight, and prints what the round manager shows until the round
// ends or two minutes of game time have passed.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		GlobalScript.UserName = "Player";
		GlobalScript.LastWinTeam = -1;
		BattleScene.Register();
		BattleScene.Enter(0);
		StartScript s = BattleScene.Manager;
		for (int i = 0; i < 3; i++) PlayerLoop.Step(0.02f);
		Console.WriteLine("level " + PlayerLoop.LoadedLevel + ", room " + GlobalScript.LastRoomName + ", score card " + BattleScene.Bots.ScoreCard.text);

		s.StartLocalPlayer(UnitAbstract.UnitTypes.Tank);
		UnitAbstract tank = s.LocalPlayer.GetComponent<UnitAbstract>();
		Console.WriteLine("took over a " + tank.UnitType + " at " + tank.transform.position + ", weapon buttons: " + s.WeaponButtonGridGO.transform.childCount);
		Input.SetAxis("Vertical", 1f);
		s.WeaponButtonGridGO.transform.GetChild(0).SendMessage("OnPress", true);

		string status = null, card = null;
		for (int frame = 1; frame <= 2400 && PlayerLoop.LoadedLevel == BattleScene.Level; frame++)
		{
			PlayerLoop.Step(0.05f);
			if (frame == 40) Input.SetAxis("Vertical", 0f);
			if (s != null && s.StatusLabel != null && s.StatusLabel.text != status)
			{
				status = s.StatusLabel.text;
				if (status.Length > 0) Console.WriteLine(string.Format("{0,6:F1}s  {1}", frame * 0.05f, status));
			}
			if (BattleScene.Bots != null && BattleScene.Bots.ScoreCard.text != card)
			{
				card = BattleScene.Bots.ScoreCard.text;
				Console.WriteLine(string.Format("{0,6:F1}s  score card {1}", frame * 0.05f, card));
			}
		}
		Console.WriteLine("round score " + GlobalScript.RoundScores + ", deaths " + GlobalScript.MyDepthCounter + ", kills: tanks " + GlobalScript.TankKilledCounter + ", targets " + GlobalScript.TargetsKilledCounter);
		Console.WriteLine("winner team " + GlobalScript.LastWinTeam + ", level now " + PlayerLoop.LoadedLevel);
		return 0;
	}
}
