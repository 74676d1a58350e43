// Stand-in for the game engine's runtime services (UnityEngine): time, input, logging, the
// application, saved settings, device facts and the web request, with the members the game's
// scripts use. A host (test or example) sets the input and the frame time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();

		/// <summary>Seconds the current frame stands for; the host sets it with each frame.</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		A = 97,
		D = 100,
		F = 102,
		M = 109,
		S = 115,
		W = 119
	}

	/// <summary>Axes and keys as the host sets them; a key counts as pressed down in the frame after it went down.</summary>
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		/// <summary>Host call: sets an axis such as "Vertical", "Horizontal" or "Mouse X".</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		/// <summary>Host call: presses or releases a key.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed) held.Remove(key);
		}

		/// <summary>Ends a frame: keys pressed before it are no longer pressed down.</summary>
		internal static void EndFrame() { down.Clear(); }

		internal static void Clear()
		{
			axes.Clear();
			held.Clear();
			down.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }

		/// <summary>Prints the exception and keeps it in PlayerLoop.Exceptions for the host.</summary>
		public static void LogException(Exception exception)
		{
			PlayerLoop.Exceptions.Add(exception);
			Console.Error.WriteLine(exception);
		}
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

		/// <summary>The language of the machine's user interface culture, Unknown when none matches.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				while (!culture.IsNeutralCulture && culture.Parent != culture && !string.IsNullOrEmpty(culture.Parent.Name))
					culture = culture.Parent;
				SystemLanguage language;
				return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
			}
		}

		/// <summary>Loads the level at the end of the frame: its builder's objects replace the scene's.</summary>
		public static void LoadLevel(string name) { PlayerLoop.RequestLevel(name); }

		/// <summary>Loads the level in the background; the operation's progress rises over the next frames.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { return PlayerLoop.RequestLevelAsync(levelName); }

		/// <summary>Sends OnApplicationQuit, and the host stops stepping frames.</summary>
		public static void Quit() { PlayerLoop.Quit(); }
	}

	public class AsyncOperation
	{
		internal string levelName;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Saved settings, kept in the JSON file that PLAYERPREFS_FILE names (by default in the user's local data folder).</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(path)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn", "playerprefs.json")
					: path;
			}
		}

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key); }

		public static int GetInt(string key) { int v; return Data.Ints.TryGetValue(key, out v) ? v : 0; }
		public static float GetFloat(string key) { float v; return Data.Floats.TryGetValue(key, out v) ? v : 0f; }
		public static string GetString(string key) { string v; return Data.Strings.TryGetValue(key, out v) ? v : string.Empty; }

		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; }

		static void Remove(string key) { Data.Ints.Remove(key); Data.Floats.Remove(key); Data.Strings.Remove(key); }

		/// <summary>Writes the settings to the file, so the next start reads them.</summary>
		public static void Save()
		{
			string path = FilePath;
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(folder);
			File.WriteAllText(path, JsonSerializer.Serialize(Data));
		}

		/// <summary>Forgets every setting, and the file's copy of them on the next Save.</summary>
		public static void DeleteAll() { store = new Store(); }
	}

	public static class SystemInfo
	{
		/// <summary>DEVICE_ID when it is set, else an id made from the machine's and the user's names.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("DEVICE_ID");
				if (!string.IsNullOrEmpty(id)) return id;
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }

		/// <summary>The memory available to the process, in megabytes.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public static class QualitySettings
	{
		static int level = 1;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		/// <summary>The screen size in pixels; the host may change it.</summary>
		public static int width = 1280;
		public static int height = 720;
	}

	/// <summary>Form fields of a POST request, in the order they were added.</summary>
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
	}

	/// <summary>
	/// A web request over real HTTP. GAME_SERVER_URL, when set (say http://127.0.0.1:5080), takes the
	/// place of the scheme, host and port written in every http URL, so requests reach this machine.
	/// </summary>
	public class WWW
	{
		// A new connection for each request, as a device opens one; none outlives a server that stops.
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient(new System.Net.Http.SocketsHttpHandler { PooledConnectionLifetime = TimeSpan.Zero });

		public ThreadPriority threadPriority = ThreadPriority.Normal;
		volatile bool done;

		public WWW(string url) : this(url, null) { }

		/// <summary>Posts the form, or gets the URL when there is no form; the answer comes in while frames go on.</summary>
		public WWW(string url, WWWForm form)
		{
			this.url = Redirect(url);
			Send(form == null
				? client.GetAsync(this.url)
				: client.PostAsync(this.url, new System.Net.Http.FormUrlEncodedContent(form.fields)));
		}

		async void Send(System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> request)
		{
			try
			{
				System.Net.Http.HttpResponseMessage response = await request;
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
				text = string.Empty;
			}
			done = true;
		}

		WWW(string url, string text, string error)
		{
			this.url = url;
			this.text = text;
			this.error = error;
			done = true;
		}

		static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			Uri uri;
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return url;
			return server.TrimEnd('/') + uri.PathAndQuery;
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; }
		public bool isDone { get { return done; } }

		/// <summary>Escapes a string for a URL or form: spaces become '+', other reserved characters %XX.</summary>
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

		/// <summary>Opens a file:// URL at once, an error when it cannot be opened; other URLs are requested as usual.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			if (!url.StartsWith("file://")) return new WWW(url);
			string path = url.Substring("file://".Length);
			try
			{
				File.OpenRead(path).Dispose();
				return new WWW(url, string.Empty, null);
			}
			catch (IOException)
			{
				return new WWW(url, string.Empty, "Couldn't open file " + path);
			}
		}
	}
}
