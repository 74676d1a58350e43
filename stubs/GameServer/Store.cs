// Stand-in for the game's HTTP server: the state it keeps in memory (one profile per DeviceID,
// its coins and models) and the answers it builds from it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	/// <summary>A hangar model of the shop. Price below 0 means the model is sold for Price2 gold.</summary>
	public class Model
	{
		public int Index;
		public string Name;
		public string Prefab;
		public int Depends = -1;
		public bool Hidden;
		public long Price;
		public long Price2;
		public long RentPrice;
		public string[] Upgrades = { "AdditionNUR", "instant respawn", "added objectives", "TempUnav" };
	}

	public class Profile
	{
		public long UserID;
		public string DeviceID;
		public string Name;
		public long Silver = 25000;
		public long Gold = 30;
		public long XPs;
		public long Rate = 1;
		public long ToXPs = 1000;
		public int OneTimePremium;
		public DateTime PremiumUntil;
		public int Premium { get { return PremiumUntil > DateTime.UtcNow ? 1 : 0; } }
		public string REG = "ru";
		public HashSet<int> Bought = new HashSet<int>();
		/// <summary>Rented models and the hours their rent has left.</summary>
		public Dictionary<int, int> Rented = new Dictionary<int, int>();
	}

	/// <summary>A player's battle: its room and level, team, unit and the round figures so far.</summary>
	public class Session
	{
		public string Room;
		public string Level;
		public int Team;
		public string Prefab;
		public int Scores;
		public int Deaths;
		public int HeliKills;
		public int SupportKills;
		public int TankKills;
		public int TargetKills;
	}

	/// <summary>A player's finished round in a room, and the coins it earned.</summary>
	public class Result
	{
		public Profile Player;
		public Session Round;
		public int WinTeam;
		public bool Best;
		public bool Premium;
		public long Coins;
	}

	public class Store
	{
		/// <summary>The finished rounds' rows by room name.</summary>
		public readonly Dictionary<string, List<Result>> Results = new Dictionary<string, List<Result>>();
		/// <summary>What a round pays: silver a kill of each kind, and the price of a death.</summary>
		public const int HeliCost = 150, TankCost = 100, SupportCost = 80, TargetCost = 120, DeathCost = 20;

		/// <summary>The battle level of each map id.</summary>
		public static readonly string[] Levels = { "Training", "MapIsland", "aul", "SAT" };
		public const int RoomSize = 8;
		public readonly Dictionary<long, Session> Sessions = new Dictionary<long, Session>();
		/// <summary>The game version the server announces; an older game asks for an update.</summary>
		public int Version;
		public readonly List<Model> Models = new List<Model>();
		public readonly Dictionary<string, Profile> Profiles = new Dictionary<string, Profile>();
		long nextUserID = 1;

		public Store(int version)
		{
			Version = version;
			Models.Add(new Model { Index = 0, Name = "Mi-24", Prefab = "heli-v1", Price = 0, RentPrice = 0 });
			Models.Add(new Model { Index = 1, Name = "T-80", Prefab = "t-80-v1", Price = 20000, RentPrice = 1000 });
			Models.Add(new Model { Index = 2, Name = "BMD-3", Prefab = "bmd-3-v2", Price = 8000, RentPrice = 500 });
			Models.Add(new Model { Index = 3, Name = "Ka-50", Prefab = "heli-v2", Price = -1, Price2 = 50, RentPrice = 2000, Depends = 2 });
			Models.Add(new Model { Index = 4, Name = "Prototype", Prefab = "proto-v1", Hidden = true, Price = 100000, RentPrice = 5000 });
		}

		/// <summary>The profile of the device, made on its first visit: the first model bought, the second rented for a day.</summary>
		public Profile ProfileOf(Dictionary<string, string> form)
		{
			string device;
			if (!form.TryGetValue("DeviceID", out device) || device.Length == 0) throw new ArgumentException("DeviceID missing");
			Profile p;
			if (!Profiles.TryGetValue(device, out p))
			{
				p = new Profile { UserID = nextUserID++, DeviceID = device, PremiumUntil = DateTime.UtcNow };
				p.Name = "Player" + p.UserID;
				p.Bought.Add(0);
				p.Rented[1] = 24;
				Profiles[device] = p;
			}
			return p;
		}

		/// <summary>
		/// GetUserProfileInfov3: user id, name, silver, gold, XPs, XP rate, XPs to the next level,
		/// premium, one-time premium, premium time, server version, model count, then 30 lines a model.
		/// </summary>
		public string GetUserProfileInfo(Dictionary<string, string> form)
		{
			Profile p = ProfileOf(form);
			string reg;
			if (form.TryGetValue("REG", out reg) && reg.Length > 0) p.REG = reg;
			List<string> lines = new List<string>
			{
				N(p.UserID), p.Name, N(p.Silver), N(p.Gold), N(p.XPs), N(p.Rate), N(p.ToXPs),
				N(p.Premium), N(p.OneTimePremium), p.PremiumUntil.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
				N(Version), N(Models.Count)
			};
			foreach (Model m in Models)
			{
				int state = p.Bought.Contains(m.Index) ? 1 : p.Rented.ContainsKey(m.Index) ? 2 : 0;
				lines.Add(N(m.Index));
				lines.Add(m.Name);
				lines.Add(N(m.Depends));
				lines.Add(m.Prefab);
				lines.Add(m.Hidden ? "3" : "0");
				lines.Add(N(m.Price));
				lines.Add(N(m.RentPrice));
				for (int u = 0; u < 4; u++)
				{
					lines.Add("upgrade" + (u + 1));
					lines.Add(m.Upgrades[u]);
					lines.Add(N(100 * (u + 1)));
				}
				lines.Add(N(state));
				lines.Add(N(state == 2 ? p.Rented[m.Index] : -1));
				for (int u = 0; u < 8; u++) lines.Add("0");
				lines.Add(N(m.Price2));
			}
			return string.Join("\r\n", lines);
		}

		/// <summary>The profile of the form's device, which must be the form's user when the form names one.</summary>
		Profile Known(Dictionary<string, string> form)
		{
			Profile p = ProfileOf(form);
			string user;
			if (form.TryGetValue("UserID", out user) && user != N(p.UserID)) throw new ArgumentException("UserID does not match the device");
			return p;
		}

		static long Number(Dictionary<string, string> form, string field)
		{
			string value;
			if (!form.TryGetValue(field, out value)) throw new ArgumentException(field + " missing");
			return long.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>GetProfileInfo: user id and name.</summary>
		public string GetProfileInfo(Dictionary<string, string> form)
		{
			Profile p = ProfileOf(form);
			return N(p.UserID) + "\r\n" + p.Name;
		}

		public string ChangeUserName(Dictionary<string, string> form)
		{
			Profile p = Known(form);
			string name;
			if (!form.TryGetValue("NewUserName", out name) || name.Trim().Length == 0) throw new ArgumentException("empty name");
			p.Name = name.Trim();
			return "OK";
		}

		/// <summary>BuyModel2: buys a shown model whose prerequisite is bought, for silver, or for gold when its price is below 0.</summary>
		public string BuyModel(Dictionary<string, string> form)
		{
			Profile p = Known(form);
			long id = Number(form, "ModelID");
			Model m = Models.Find(x => x.Index == id);
			if (m == null || m.Hidden || p.Bought.Contains(m.Index)) throw new ArgumentException("model not for sale");
			if (m.Depends != -1 && !p.Bought.Contains(m.Depends)) throw new ArgumentException("prerequisite not bought");
			if (m.Price >= 0)
			{
				if (p.Silver < m.Price) throw new ArgumentException("insufficient funds");
				p.Silver -= m.Price;
			}
			else
			{
				if (p.Gold < m.Price2) throw new ArgumentException("insufficient funds");
				p.Gold -= m.Price2;
			}
			p.Bought.Add(m.Index);
			p.Rented.Remove(m.Index);
			return "OK";
		}

		/// <summary>ChangeCoins: silver bought with gold, one gold a 50 silver.</summary>
		public string ChangeCoins(Dictionary<string, string> form)
		{
			Profile p = Known(form);
			long silver = Number(form, "SilverCoins");
			if (silver <= 0 || p.Gold < silver / 50) throw new ArgumentException("insufficient funds");
			p.Gold -= silver / 50;
			p.Silver += silver;
			return "OK";
		}

		/// <summary>BuyPremium: premium for some days, paid in gold; it adds to premium time that is left.</summary>
		public string BuyPremium(Dictionary<string, string> form)
		{
			Profile p = Known(form);
			long days = Number(form, "Days"), price = Number(form, "Price");
			if (days <= 0 || price < 0 || p.Gold < price) throw new ArgumentException("insufficient funds");
			p.Gold -= price;
			p.PremiumUntil = (p.PremiumUntil > DateTime.UtcNow ? p.PremiumUntil : DateTime.UtcNow).AddDays(days);
			return "OK";
		}

		/// <summary>AddGoldCoinsAndroid: a store purchase cannot be verified here, so it is refused and no gold is added.</summary>
		public string AddGoldCoins(Dictionary<string, string> form)
		{
			throw new UnauthorizedAccessException("purchase not verified");
		}

		/// <summary>
		/// CreateSession: the player's battle, kept until it is deleted; a new one joins a room of the
		/// map with a free place, on the smaller team. Lines: unit, team, room, level, scores, deaths,
		/// helicopter, support, tank and target kills.
		/// </summary>
		public string CreateSession(Dictionary<string, string> form)
		{
			Profile p = Known(form);
			Session s;
			if (!Sessions.TryGetValue(p.UserID, out s))
			{
				long map = Number(form, "MapID");
				if (map < 0 || map >= Levels.Length) throw new ArgumentException("unknown map");
				string level = Levels[map];
				string room = null;
				for (int n = 1; room == null; n++)
				{
					string name = level + "-" + n;
					if (Players(name) < RoomSize) room = name;
				}
				// A new round in a room forgets the results of the one before.
				if (Players(room) == 0) Results.Remove(room);
				int red = 0, blue = 0;
				foreach (Session other in Sessions.Values)
					if (other.Room == room) { if (other.Team == 0) red++; else blue++; }
				string prefab;
				form.TryGetValue("Heli", out prefab);
				s = new Session { Room = room, Level = level, Team = red <= blue ? 0 : 1, Prefab = prefab };
				Sessions[p.UserID] = s;
			}
			return string.Join("\r\n", s.Prefab, N(s.Team), s.Room, s.Level, N(s.Scores), N(s.Deaths), N(s.HeliKills), N(s.SupportKills), N(s.TankKills), N(s.TargetKills));
		}

		int Players(string room)
		{
			int count = 0;
			foreach (Session s in Sessions.Values)
				if (s.Room == room) count++;
			return count;
		}

		/// <summary>GetSessionState: room, level and "open" while the player has a battle; three empty lines otherwise.</summary>
		public string GetSessionState(Dictionary<string, string> form)
		{
			Profile p = Known(form);
			Session s;
			return Sessions.TryGetValue(p.UserID, out s) ? s.Room + "\r\n" + s.Level + "\r\nopen" : "\r\n\r\n";
		}

		public string DeleteSession(Dictionary<string, string> form)
		{
			Sessions.Remove(Known(form).UserID);
			return "OK";
		}

		/// <summary>remove5coins: the price of an instant respawn, five gold.</summary>
		public string RemoveFiveCoins(Dictionary<string, string> form)
		{
			Profile p = ProfileOf(form);
			if (p.Gold < 5) throw new ArgumentException("insufficient funds");
			p.Gold -= 5;
			return "OK";
		}

		/// <summary>UpdateSession: the player's round figures in the room; a win team other than -1 ends the player's round.</summary>
		public string UpdateSession(Dictionary<string, string> form)
		{
			Profile p = Known(form);
			Session s;
			string room;
			if (!Sessions.TryGetValue(p.UserID, out s) || !form.TryGetValue("RoomName", out room) || room != s.Room) throw new ArgumentException("no battle in that room");
			s.Scores = (int)Number(form, "Scores");
			s.Deaths = (int)Number(form, "Deaths");
			s.HeliKills = (int)Number(form, "HeliKills");
			s.SupportKills = (int)Number(form, "SupportKills");
			s.TankKills = (int)Number(form, "TankKills");
			s.TargetKills = (int)Number(form, "TargetKills");
			int winner = (int)Number(form, "WinTeam");
			if (winner != -1) EndRound(p, s, winner);
			return "OK";
		}

		/// <summary>
		/// The player's round ends: its figures join the room's results, the battle session is closed,
		/// and the profile gets the round's scores as XPs and its coins as silver. Best in the team is
		/// decided again over the team's rows, and a teammate whose coins change with it gets the
		/// difference, so each player's silver stays the total that its results show.
		/// </summary>
		void EndRound(Profile p, Session s, int winner)
		{
			List<Result> rows;
			if (!Results.TryGetValue(s.Room, out rows)) Results[s.Room] = rows = new List<Result>();
			rows.RemoveAll(r => r.Player == p);
			rows.Add(new Result { Player = p, Round = s, WinTeam = winner, Premium = p.Premium == 1 });
			foreach (Result r in rows)
			{
				if (r.Round.Team != s.Team) continue;
				r.Best = !rows.Exists(o => o.Round.Team == r.Round.Team && o.Round.Scores > r.Round.Scores);
				long coins = Coins(r);
				r.Player.Silver += coins - r.Coins;
				r.Coins = coins;
			}
			Sessions.Remove(p.UserID);
			p.XPs += s.Scores;
		}

		/// <summary>Kills times costs, then half again for the best in the team, half again for a victory, double with premium, less the deaths; never below zero.</summary>
		static long Coins(Result r)
		{
			Session s = r.Round;
			long coins = s.HeliKills * HeliCost + s.TankKills * TankCost + s.SupportKills * SupportCost + s.TargetKills * TargetCost;
			if (r.Best) coins += coins / 2;
			if (r.Round.Team == r.WinTeam) coins += coins / 2;
			if (r.Premium) coins += coins;
			coins -= s.Deaths * DeathCost;
			return coins < 0 ? 0 : coins;
		}

		/// <summary>
		/// RoundResults: the row count, then 18 lines a player of the room: team, id, name, score,
		/// region, deaths, helicopter, tank, support and target kills, their four costs, the death
		/// cost, and the win, best-in-team and premium flags. No rows yet: refused, so the game asks again.
		/// </summary>
		public string RoundResults(Dictionary<string, string> form)
		{
			string room;
			List<Result> rows;
			if (!form.TryGetValue("RoomName", out room) || !Results.TryGetValue(room, out rows) || rows.Count == 0) throw new ArgumentException("no results yet");
			List<string> lines = new List<string> { N(rows.Count) };
			foreach (Result r in rows)
			{
				Session s = r.Round;
				lines.AddRange(new[]
				{
					N(s.Team), N(r.Player.UserID), r.Player.Name, N(s.Scores), r.Player.REG, N(s.Deaths),
					N(s.HeliKills), N(s.TankKills), N(s.SupportKills), N(s.TargetKills),
					N(HeliCost), N(TankCost), N(SupportCost), N(TargetCost), N(DeathCost),
					s.Team == r.WinTeam ? "1" : "0", r.Best ? "1" : "0", r.Premium ? "1" : "0"
				});
			}
			return string.Join("\r\n", lines);
		}

		static string N(long value) { return value.ToString(CultureInfo.InvariantCulture); }
	}
}
