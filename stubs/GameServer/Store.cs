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
		public int Premium;
		public int OneTimePremium;
		public DateTime PremiumUntil;
		public HashSet<int> Bought = new HashSet<int>();
		/// <summary>Rented models and the hours their rent has left.</summary>
		public Dictionary<int, int> Rented = new Dictionary<int, int>();
	}

	public class Store
	{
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

		static string N(long value) { return value.ToString(CultureInfo.InvariantCulture); }
	}
}
