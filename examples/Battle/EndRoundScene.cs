// The end-of-round level's objects: EndRound, which leaves the room, and EndRoundWin with its coin
// lines, team names and the two result tables (eight rows each, a row holding the name, scores,
// deaths and kills labels and the flag sprite).
using UnityEngine;

public static class EndRoundScene
{
	public const string Level = "EndRound";

	public static EndRoundWin Results;

	public static void Register() { PlayerLoop.RegisterLevel(Level, Build); }

	static void Build()
	{
		GameObject go = new GameObject("EndRound");
		go.SetActive(false);
		EndRound leave = go.AddComponent<EndRound>();
		leave.Label = Label(go, "Status");
		Results = go.AddComponent<EndRoundWin>();
		EndRoundWin r = Results;
		r.TankLabel = Label(go, "Tank");
		r.SupportLabel = Label(go, "Support");
		r.HeliLabel = Label(go, "Heli");
		r.TargetLabel = Label(go, "Target");
		r.WinnerLabel = Label(go, "Winner");
		r.BestPlayerLabel = Label(go, "BestPlayer");
		r.PremiumLabel = Label(go, "Premium");
		r.DeathsLabel = Label(go, "Deaths");
		r.TotalLabel = Label(go, "Total");
		r.Label = Label(go, "Result");
		r.WinTeamName = Label(go, "WinTeam");
		r.DefTeamName = Label(go, "DefTeam");
		r.WinTeamTableRows = Rows(go, "Win");
		r.DefTeamTableRows = Rows(go, "Def");
		GameObject grid = new GameObject("Grid");
		grid.SetActive(false);
		r.GRID = grid.AddComponent<UIGrid>();
		go.SetActive(true);
	}

	static UILabel Label(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<UILabel>();
	}

	static GameObject[] Rows(GameObject parent, string table)
	{
		GameObject[] rows = new GameObject[8];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new GameObject(table + "Row" + i);
			rows[i].transform.parent = parent.transform;
			foreach (string cell in new[] { "PlayerName", "Scores", "Depths", "Kills" }) Label(rows[i], cell);
			new GameObject("Flags").AddComponent<UISprite>().transform.parent = rows[i].transform;
		}
		return rows;
	}
}
