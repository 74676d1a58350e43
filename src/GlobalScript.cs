using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State shared by every scene: the device, the loaded profile and its hangar models, the saved
/// settings in use, the current round's figures and the end-of-round tables.
/// </summary>
public static class GlobalScript {
	/// <summary>The version this build reports; a newer version from the server asks for an update.</summary>
	public static int CurVer = 1;
	public static string GameVersionConnectionString = "v1.0";

	public static string DeviceID;
	public static long UserID;
	public static string UserName;
	public static long SilverCoins;
	public static long GoldCoins;
	public static long XPs;
	public static long XPsRate;
	public static long ToXPs;
	public static int Premium;
	public static int RazoviyPremium;
	public static string PremiumTime;

	public static string REG = "ru";
	public static int AirControlType;
	public static int GroundControlType;
	public static float InvertY = 1.0f;
	public static bool InputFilter = true;
	public static float Sens = 15.0f;
	/// <summary>The on-screen sticks, each axis from -1 to 1.</summary>
	public static Vector2 LeftCircle;
	public static Vector2 RightCircle;

	/// <summary>The hangar models by shop index; null until a profile is loaded.</summary>
	public static Dictionary<long, HeliConfigUnit> HeliConfig;
	public static int InHangarModelID;
	public static int SelectedID;
	public static string LocalPrefabName;

	public static int LastTeam = -1;
	public static int LastWinTeam = -1;
	public static string LastRoomName = string.Empty;
	public static int RoundScores;
	public static int MyDepthCounter;
	public static int HeliKilledCounter;
	public static int SupportKilledCounter;
	public static int TankKilledCounter;
	public static int TargetsKilledCounter;

	public enum GlobalState {
		None,
		Buyed,
		Rented,
		Hidden
	}

	/// <summary>
	/// One hangar model as the profile lists it. DepencModel is the shop index of the model that
	/// must be bought first; Price is in silver, or below 0 when Price2 in gold applies.
	/// </summary>
	public class HeliConfigUnit {
		public string ModelName;
		public long DepencModel;
		public string PrefabName;
		public GlobalState GlobalState;
		public GlobalState State;
		public long Price;
		public long Price2;
		public long RentPrice;
		public long RentValid;
		public string Upgrade1SpriteName;
		public string Upgrade1LocalLabelName;
		public long Upgrade1Price;
		public long Upgrade1State;
		public string Upgrade2SpriteName;
		public string Upgrade2LocalLabelName;
		public long Upgrade2Price;
		public long Upgrade2State;
		public string Upgrade3SpriteName;
		public string Upgrade3LocalLabelName;
		public long Upgrade3Price;
		public long Upgrade3State;
		public string Upgrade4SpriteName;
		public string Upgrade4LocalLabelName;
		public long Upgrade4Price;
		public long Upgrade4State;
		public long UniUpgrade1State;
		public long UniUpgrade2State;
		public long UniUpgrade3State;
		public long UniUpgrade4State;
	}

	/// <summary>
	/// Called once a profile is loaded: the model chosen before stays chosen while it is bought or
	/// its rent runs; otherwise the first such model of the hangar is chosen.
	/// </summary>
	public static void ProfileLoaded () {
		foreach (KeyValuePair<long, HeliConfigUnit> model in HeliConfig) {
			if (model.Value.PrefabName == LocalPrefabName && Usable(model.Value)) {
				InHangarModelID = (int)model.Key;
				return;
			}
		}
		foreach (KeyValuePair<long, HeliConfigUnit> model in HeliConfig) {
			if (Usable(model.Value)) {
				InHangarModelID = (int)model.Key;
				LocalPrefabName = model.Value.PrefabName;
				return;
			}
		}
	}

	static bool Usable (HeliConfigUnit model) {
		return model.GlobalState != GlobalState.Hidden && (model.State == GlobalState.Buyed || (model.State == GlobalState.Rented && model.RentValid >= 0));
	}

	/// <summary>One player's row of the end-of-round results.</summary>
	public class EndRoundTable {
		public int ID;
		public string PlayerName;
		public int PlayerScores;
		public string REG;
		public int TotalDepths;
		public int TotalKills;
		public int HeliKill;
		public int TankKill;
		public int SupportKill;
		public int TargetKill;
		public int HeliCost;
		public int TankCost;
		public int SupportCost;
		public int TargetCost;
		public int DeathCost;
		public int WinTeam;
		public int BestInTeam;
		public int Premium;
	}

	/// <summary>Orders the result tables: best score first.</summary>
	public class EndRoundTableComparer : IComparer<EndRoundTable> {
		public int Compare (EndRoundTable x, EndRoundTable y) {
			return y.PlayerScores.CompareTo(x.PlayerScores);
		}
	}
}
