/*
 * Builds the main menu's pieces by hand and checks them against GlobalScript, PlayerPrefs and the
 * test game server. The tests cover the profile bar, the settings panel saved through
 * UISavedOption and reapplied on the next loader run, the region flags, the player-name change
 * with its input filter, the shop's gold, silver and premium purchases, and the shop and rank
 * tabs. Changes that reach the server end in a profile reload through the loader, which the tests
 * wait for with Host.ProfileReloaded before reading GlobalScript.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void ProfileBarShowsTheProfileAndWithoutOneSendsToTheLoader()
	{
		Host.Fresh();
		GlobalScript.HeliConfig = new Dictionary<long, GlobalScript.HeliConfigUnit>();
		GlobalScript.SilverCoins = 1200;
		GlobalScript.GoldCoins = 7;
		GlobalScript.XPs = 250;
		GlobalScript.ToXPs = 1000;
		GlobalScript.XPsRate = 3;
		GlobalScript.UserName = "Ann";
		TopContainerController bar = Host.Add<TopContainerController>("Top");
		bar.ScoreBar = Host.Add<UIProgressBar>("Bar");
		bar.Rate = Host.Add<UILabel>("Rate");
		bar.Scores = Host.Add<UILabel>("Scores");
		bar.SilverCoins = Host.Add<UILabel>("Silver");
		bar.PlayerName = Host.Add<UILabel>("Name");
		bar.GoldCoins = Host.Add<UILabel>("Gold");
		PlayerLoop.Step(0.02f);
		// On its first frame the bar shows silver, gold, XPs over the XPs for the next level, the
		// rate and the name, and sets the bar's value to 250 / 1000 = 0.25.
		Assert.Equal(new[] { "1200", "7", "250/1000", "3", "Ann" }, new[] { bar.SilverCoins.text, bar.GoldCoins.text, bar.Scores.text, bar.Rate.text, bar.PlayerName.text });
		Assert.Equal(0.25f, bar.ScoreBar.value);
		Assert.Null(PlayerLoop.RequestedLevel);

		// With no HeliConfig there is no profile, and the next frame loads the loader.
		GlobalScript.HeliConfig = null;
		PlayerLoop.Step(0.02f);
		Assert.Equal("SimpleLoader", PlayerLoop.LoadedLevel);
	}

	class Settings
	{
		public ShowSettingsPanelButton Button;
		public SelectREG Flag;
	}

	/// <summary>An option of the settings panel, saved under the key when one is given.</summary>
	static T Option<T>(GameObject parent, string name, string key) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		// Only options given a key get a UISavedOption, which stores them in PlayerPrefs under
		// that key.
		if (key != null) go.AddComponent<UISavedOption>().keyName = key;
		return go.AddComponent<T>();
	}

	/// <summary>The menu's settings button and its closed panel, as the level holds them.</summary>
	static Settings BuildSettings()
	{
		ShowSettingsPanelButton b = Host.Add<ShowSettingsPanelButton>("SettingsButton");
		b.SettingsPanel = Host.Add<UIPanel>("SettingsPanel", false);
		GameObject panel = b.SettingsPanel.gameObject;
		b.UseAccel = Option<UIToggle>(panel, "UseAccel", null);
		b.UseJoystic = Option<UIToggle>(panel, "UseJoystic", "GlobalScript.ControlStyle");
		b.LandUseJoystic = Option<UIToggle>(panel, "LandUseJoystic", null);
		b.LandUseScreenTouch = Option<UIToggle>(panel, "LandUseScreenTouch", "GlobalScript.LandControlStyle");
		// The language toggles sit under one widget saved as GlobalScript.Leng, and they are named
		// after SystemLanguage values.
		GameObject language = Option<UIWidget>(panel, "Language", "GlobalScript.Leng").gameObject;
		b.RusLeng = Option<UIToggle>(language, SystemLanguage.Russian.ToString(), null);
		b.EngLeng = Option<UIToggle>(language, SystemLanguage.English.ToString(), null);
		b.REG = Option<UISprite>(panel, "REG", null);
		b.InvertY = Option<UIToggle>(panel, "InvertY", "GlobalScript.InvertY");
		b.AccelSens = Option<UIScrollBar>(panel, "AccelSens", "GlobalScript.ControlStyleSens");
		b.InputFiltering = Option<UIToggle>(panel, "InputFiltering", "GlobalScript.IF");
		// Picking this region flag copies its sprite name, de, to REG.
		SelectREG flag = Option<SelectREG>(panel, "FlagDe", null);
		flag.gameObject.AddComponent<UISprite>().spriteName = "de";
		flag.REG_FLAG = b.REG;
		flag.Flags_panel = Host.Go("FlagsPanel");
		return new Settings { Button = b, Flag = flag };
	}

	[Fact]
	public void SettingsOpenWhileAKeyIsMissingAndSaveWhatThePlayerSetsForTheNextStart()
	{
		Host.Fresh();
		Settings s = null;
		// Each load of the main menu builds the settings again and replaces s.
		PlayerLoop.RegisterLevel("MainMenuNew", () => s = BuildSettings());
		Application.LoadLevel("MainMenuNew");
		PlayerLoop.Step(0.02f);
		ShowSettingsPanelButton b = s.Button;
		// With keys missing from the fresh PlayerPrefs, the panel opens on the level load.
		Assert.True(b.SettingsPanel.gameObject.activeSelf);

		Host.Click(b);
		// The defaults have filtering, inverted Y, the accelerometer, screen touch and Russian on,
		// and the region flag is ru.
		Assert.Equal(new[] { true, true, true, false, false, true, true, false },
			new[] { b.InputFiltering.value, b.InvertY.value, b.UseAccel.value, b.UseJoystic.value, b.LandUseJoystic.value, b.LandUseScreenTouch.value, b.RusLeng.value, b.EngLeng.value });
		Assert.Equal("ru", b.REG.spriteName);

		// The player steers by joystick, turns input filtering off, sets the sensitivity, picks
		// English and a region, and closes the panel.
		b.UseAccel.value = false;
		b.UseJoystic.value = true;
		b.InputFiltering.value = false;
		b.AccelSens.value = 0.75f;
		b.RusLeng.value = false;
		b.EngLeng.value = true;
		Host.Click(s.Flag);
		// Closing the panel saves ControlStyle and LandControlStyle as 1, InvertY as 1, IF as 0,
		// the sensitivity as 0.75, and the language as the string English in the prefs file.
		b.SettingsPanel.gameObject.SetActive(false);
		Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "GlobalScript.ControlStyle", "GlobalScript.LandControlStyle", "GlobalScript.InvertY", "GlobalScript.IF" }.Select(PlayerPrefs.GetInt));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("GlobalScript.ControlStyleSens"));
		Assert.Contains("\"GlobalScript.Leng\":\"English\"", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));

		// With every key saved, a level load leaves the panel closed, and the panel shows them.
		Application.LoadLevel("MainMenuNew");
		PlayerLoop.Step(0.02f);
		b = s.Button;
		// Now that every key is saved, the panel stays closed on load and then shows filtering
		// off, joystick and English on, and the region flag de.
		Assert.False(b.SettingsPanel.gameObject.activeSelf);
		Host.Click(b);
		Assert.Equal(new[] { false, true, false, true, false, true, false, true },
			new[] { b.InputFiltering.value, b.InvertY.value, b.UseAccel.value, b.UseJoystic.value, b.LandUseJoystic.value, b.LandUseScreenTouch.value, b.RusLeng.value, b.EngLeng.value });
		Assert.Equal(0.75f, b.AccelSens.value);
		Assert.Equal("de", b.REG.spriteName);

		// The next start of the game: its loader applies them.
		PlayerLoop.Reset();
		using (Host.Server()) Host.LoadProfile();
		Assert.Equal(-1f, GlobalScript.InvertY);
		Assert.Equal(1, GlobalScript.AirControlType);
		Assert.Equal(1, GlobalScript.GroundControlType);
		Assert.False(GlobalScript.InputFilter);
		Assert.Equal(25f, GlobalScript.Sens);
		Assert.Equal(SystemLanguage.English, Localize.SystemLanguage);
	}

	[Fact]
	public void PickingARegionFlagSavesItAndClosesThePanel()
	{
		Host.Fresh();
		ShowFlagsPanel show = Host.Add<ShowFlagsPanel>("ShowFlags");
		show.FlagsPanel = Host.Go("FlagsPanel", false);
		SelectREG flag = Host.Add<SelectREG>("FlagFr");
		flag.gameObject.AddComponent<UISprite>().spriteName = "fr";
		flag.Flags_panel = show.FlagsPanel;
		flag.REG_FLAG = Host.Add<UISprite>("RegFlag");

		Host.Click(show);
		Assert.True(show.FlagsPanel.activeSelf);
		// Picking the flag copies its sprite name to the shown flag, saves it under
		// GlobalScript.REG, writes the prefs file at once and hides the flags panel.
		Host.Click(flag);
		Assert.Equal("fr", flag.REG_FLAG.spriteName);
		Assert.Equal("fr", PlayerPrefs.GetString("GlobalScript.REG"));
		Assert.Contains("\"fr\"", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));
		Assert.False(show.FlagsPanel.activeSelf);
	}

	/// <summary>
	/// Builds a name input with Validation hooked to its change event, and the change button with
	/// its progress panel off and its status panel hidden.
	/// </summary>
	static ChangePlayerNameButton BuildNameChange(out UIInput input)
	{
		input = Host.Add<UIInput>("Input");
		Validation validation = input.gameObject.AddComponent<Validation>();
		EventDelegate.Add(input.onChange, validation.OnChange);
		ChangePlayerNameButton button = Host.Add<ChangePlayerNameButton>("ChangeName");
		button.gameObject.AddComponent<UIButton>();
		button.ProgressPanel = Host.Add<UIPanel>("Progress");
		button.ProgressPanel.enabled = false;
		button.StatusLabel = Host.Add<UILabel>("Status");
		button.StatusPanel = Host.Go("StatusPanel", false);
		button.Input = input;
		return button;
	}

	[Fact]
	public void PlayerNameKeepsLettersDigitsAndBarAndTheNewNameShowsAfterTheReload()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			ChangePlayerNameShow show = Host.Add<ChangePlayerNameShow>("Show");
			show.ChangePlayerNamePanel = Host.Go("NamePanel", false);
			Host.Click(show);
			Assert.True(show.ChangePlayerNamePanel.activeSelf);

			UIInput input;
			ChangePlayerNameButton button = BuildNameChange(out input);
			// Validation drops the spaces, the ! and the ё, which leaves NeoTank|7.
			input.value = "Neo Tank!|7 ё";
			Assert.Equal("NeoTank|7", input.value);

			// The click shows the progress panel and disables the button, and the reload then
			// brings the new name.
			Host.Click(button);
			Assert.True(button.ProgressPanel.enabled);
			Assert.False(button.GetComponent<UIButton>().isEnabled);
			Assert.True(Host.ProfileReloaded());
			Assert.Equal("NeoTank|7", GlobalScript.UserName);

			// With nothing listening on the port, the second change fails: the status shows the
			// connection error, progress hides, and the requested level stays the main menu from
			// the earlier reload.
			System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Host.FreePort());
			button = BuildNameChange(out input);
			input.value = "Other";
			Host.Click(button);
			Assert.True(Host.StepUntil(() => button.StatusPanel.activeSelf));
			Assert.False(button.ProgressPanel.enabled);
			Assert.Equal(Localize.Locales["ErrorLoadingGameProfileHavingProblemsConnectingToInternet"], button.StatusLabel.text);
			Assert.Equal("MainMenuNew", PlayerLoop.RequestedLevel);
		}
	}

	[Fact]
	public void ShopExchangesGoldForSilverAndPremiumButLeavesGoldPurchasesUnpaid()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			BuySilverCoinsButton silver = Host.Add<BuySilverCoinsButton>("Silver");
			silver.StatusGO = Host.Go("Status", false);
			silver.StatusLabel = Host.Add<UILabel>("StatusLabel");
			// Buying 5000 silver costs more gold than the profile has, so the status shows
			// insufficient funds.
			silver.Coins = 5000;
			Host.Click(silver);
			Assert.True(silver.StatusGO.activeSelf);
			Assert.Equal(Localize.Locales["insufficient funds"], silver.StatusLabel.text);

			silver.Coins = 1000;
			// Buying 1000 silver gives 25000 + 1000 = 26000 after the reload, with 10 gold left.
			Host.Click(silver);
			Assert.True(Host.ProfileReloaded());
			Assert.Equal(26000, GlobalScript.SilverCoins);
			Assert.Equal(10, GlobalScript.GoldCoins);

			BuyPremiumButton premium = Host.Add<BuyPremiumButton>("Premium");
			premium.StatusGO = Host.Go("Status", false);
			premium.StatusLabel = Host.Add<UILabel>("StatusLabel");
			// Seven days of premium for 10 gold leave 0 gold and set Premium.
			premium.Price = 10;
			premium.Days = 7;
			Host.Click(premium);
			Assert.True(Host.ProfileReloaded());
			Assert.Equal(1, GlobalScript.Premium);
			Assert.Equal(0, GlobalScript.GoldCoins);

			BuyGoldCoinsButton gold = Host.Add<BuyGoldCoinsButton>("Gold");
			gold.GoogleProductID = "gold_100";
			gold.Coins = 100;
			// A gold purchase only asks the store for the product, and the server gets no request
			// yet.
			Host.Click(gold);
			Host.StepUntil(() => false, 20);
			Assert.Contains("gold_100", GoogleIAB.Requested);
			Assert.DoesNotContain(server.Requests, r => r.StartsWith("AddGoldCoinsAndroid"));

			// The test's own call raises the success event: the server stand-in cannot verify it and refuses.
			var raise = typeof(GoogleIABManager).GetField("purchaseSucceededEvent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			((System.Action<GooglePurchase>)raise.GetValue(null))(new GooglePurchase { productId = "gold_100", purchaseToken = "t" });
			Assert.True(Host.StepUntil(() => server.Requests.Exists(r => r.StartsWith("AddGoldCoinsAndroid"))));
			// The server refuses the token, so nothing is consumed, no reload is requested and the
			// profile's gold stays 0.
			Host.StepUntil(() => false, 20);
			Assert.Empty(GoogleIAB.Consumed);
			Assert.Equal("MainMenuNew", PlayerLoop.RequestedLevel);
			Assert.Equal(0, server.Store.Profiles[SystemInfo.deviceUniqueIdentifier].Gold);
		}
	}

	[Fact]
	public void ShopAndRankTabsShowOnePanel()
	{
		Host.Fresh();
		// Both tab scripts have public Buttons, Panels and CurIndex fields, which are set here by
		// reflection.
		foreach (System.Type tab in new[] { typeof(ShowShopPage), typeof(ShowRankBy) })
		{
			UIButton[] buttons = { Host.Add<UIButton>("B0"), Host.Add<UIButton>("B1") };
			GameObject[] panels = { Host.Go("P0"), Host.Go("P1", false) };
			Component button = Host.Go("Tab").AddComponent(tab);
			tab.GetField("Buttons").SetValue(button, buttons);
			tab.GetField("Panels").SetValue(button, panels);
			tab.GetField("CurIndex").SetValue(button, 1);
			// With CurIndex 1, the click shows panel 1, hides panel 0 and gives button 1 the hover
			// sprite as its normal sprite.
			Host.Click(button);
			Assert.False(panels[0].activeSelf);
			Assert.True(panels[1].activeSelf);
			Assert.Equal("button_normal", buttons[0].normalSprite);
			Assert.Equal("button_hover", buttons[1].normalSprite);
		}
	}
}
