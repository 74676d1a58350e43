/*
 * Builds a hangar of five models in a row, a camera that circles the shown model, and Next and
 * Prev buttons that share the model list, then checks what each step shows. Each check covers the
 * one active model, the current index in the camera and in GlobalScript, the start, buy and rent
 * buttons, and the two-line offer label. The offers come from the profile loaded from the test
 * game server, and the later tests buy a model and carry the selected one into the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HangarTests
{
	/// <summary>
	/// Holds the parts of one built hangar so the tests can reach them.
	/// </summary>
	class Hangar
	{
		public CameraAnim Cam;
		public TempButton Next;
		public TempButton Prev;
		public List<HangarModel> Units = new List<HangarModel>();
	}

	/// <summary>
	/// Creates five models ten units apart on x, each with a center child one unit up that the
	/// camera aims at.
	/// </summary>
	static List<HangarModel> Models()
	{
		List<HangarModel> units = new List<HangarModel>();
		for (int i = 0; i < 5; i++)
		{
			HangarModel m = Host.Add<HangarModel>("Model" + i);
			m.IndexInShop = i;
			m.transform.position = new Vector3(i * 10f, 0f, 0f);
			m.CenterGameObjectLink = Host.Go("Center" + i);
			m.CenterGameObjectLink.transform.parent = m.transform;
			m.CenterGameObjectLink.transform.localPosition = Vector3.up;
			units.Add(m);
		}
		return units;
	}

	/// <summary>
	/// Creates a camera that keeps ten units from its target with an offset two units up, with the
	/// popup hidden and the map-statistics camera and its UICamera attached.
	/// </summary>
	static CameraAnim Camera()
	{
		CameraAnim cam = Host.Add<CameraAnim>("Main Camera");
		cam.Dist = 10f;
		cam.Offset = Vector3.up * 2f;
		cam.PopUpMenuGO = Host.Go("Popup", false);
		cam.MapStatNGUI = Host.Add<Camera>("MapStat");
		cam.MapStatNGUIUI = cam.MapStatNGUI.gameObject.AddComponent<UICamera>();
		return cam;
	}

	/// <summary>
	/// Next and Prev differ only in IterSigh, +1 or −1; they share the models, camera, buttons and
	/// label, so either one moves the same index.
	/// </summary>
	static Hangar Build()
	{
		Hangar h = new Hangar { Units = Models(), Cam = Camera() };
		GameObject start = Host.Go("Start"), buy = Host.Go("Buy"), rent = Host.Go("Rent");
		UILabel label = Host.Add<UILabel>("Props");
		foreach (int sign in new[] { 1, -1 })
		{
			TempButton b = Host.Add<TempButton>(sign == 1 ? "Next" : "Prev");
			b.Units = h.Units;
			b.c = h.Cam;
			b.StartButton = start;
			b.BuyButton = buy;
			b.RentButton = rent;
			b.ModelPropLabel = label;
			b.IterSigh = sign;
			if (sign == 1) h.Next = b; else h.Prev = b;
		}
		return h;
	}

	/// <summary>
	/// Checks one shown model: the index in the camera and in GlobalScript, only that model active,
	/// the three buttons' visibility, and the label as the buy line, a newline, then the rent line.
	/// </summary>
	static void AssertShown(Hangar h, int cur, bool start, bool buy, bool rent, string buyLine, string rentLine)
	{
		Assert.Equal(cur, h.Cam.Cur);
		Assert.Equal(cur, GlobalScript.InHangarModelID);
		for (int i = 0; i < h.Units.Count; i++) Assert.Equal(i == cur, h.Units[i].gameObject.activeSelf);
		Assert.Equal(new[] { start, buy, rent }, new[] { h.Next.StartButton.activeSelf, h.Next.BuyButton.activeSelf, h.Next.RentButton.activeSelf });
		Assert.Equal(buyLine + System.Environment.NewLine + rentLine, h.Next.ModelPropLabel.text);
	}

	static string L(string key) { return Localize.Locales[key]; }

	/// <summary>The hangar over a profile loaded from the server stand-in, its first frame run.</summary>
	static Hangar Loaded()
	{
		Host.LoadProfile();
		Hangar h = Build();
		PlayerLoop.Step(0.02f);
		return h;
	}

	[Fact]
	public void SteppingThroughTheModelsShowsEachWithItsOffer()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Hangar h = Loaded();
			// Next then Prev returns to model 0 and redraws its offer.
			Host.Click(h.Next);
			Host.Click(h.Prev);
			AssertShown(h, 0, true, false, false, L("military unit purchased"), "");
			Host.Click(h.Next);
			// Model 1 is rented, so start and buy show and the rent line gives the 24 hours left.
			AssertShown(h, 1, true, true, false, L("Available purchase") + " {S}20000 ", L("Rent military unit expires after") + "24" + L(" hours"));
			Host.Click(h.Next);
			AssertShown(h, 2, false, true, true, L("Available purchase") + " {S}8000 ", L("Available for rent for 24 hours") + " {S}500 ");
			Host.Click(h.Next);
			// Model 3 needs BMD-3 bought first, so only rent is offered; model 4 is unavailable.
			AssertShown(h, 3, false, false, true, L("For the purchase of military units, you must have") + "BMD-3", L("Available for rent for 24 hours") + " {S}2000 ");
			Host.Click(h.Next);
			AssertShown(h, 4, false, false, false, L("Combat units temporarily unavailable"), "");
			// Stepping wraps both ways, from 4 forward to 0 and from 0 back to 4.
			Host.Click(h.Next);
			Assert.Equal(0, h.Cam.Cur);
			Host.Click(h.Prev);
			Assert.Equal(4, h.Cam.Cur);

			// Too little money: gold for the gold model once its prerequisite is bought, silver for the rest.
			string lacking = "[00FF00][" + L("Insufficient funds") + "][-]";
			// With 100 silver and 10 gold nothing is affordable, and marking model 2 bought opens
			// model 3's gold price of 50.
			GlobalScript.SilverCoins = 100;
			GlobalScript.GoldCoins = 10;
			GlobalScript.HeliConfig[2].State = GlobalScript.GlobalState.Buyed;
			Host.Click(h.Prev);
			AssertShown(h, 3, false, false, false, L("The cost of a military unit ") + "{G}50 " + lacking, L("Rent for 24 hours") + " {S}2000 " + lacking);
			// The offer is worked out when stepping, so Next then Prev redraws model 3 with 60
			// gold, which is enough to buy.
			GlobalScript.GoldCoins = 60;
			Host.Click(h.Next);
			Host.Click(h.Prev);
			AssertShown(h, 3, false, true, false, L("Available purchase") + " {G}50 ", L("Rent for 24 hours") + " {S}2000 " + lacking);
			GlobalScript.HeliConfig[2].State = GlobalScript.GlobalState.None;
			Host.Click(h.Prev);
			AssertShown(h, 2, false, false, false, L("The cost of a military unit ") + "{S}8000 " + lacking, L("Rent for 24 hours") + " {S}500 " + lacking);
		}
	}

	[Fact]
	public void TheCameraCirclesTheShownModelAndEscapeTogglesThePopup()
	{
		Host.Fresh();
		GlobalScript.HeliConfig = new Dictionary<long, GlobalScript.HeliConfigUnit>();
		CameraAnim cam = Camera();
		cam.c = Host.Go("Center").transform;
		cam.c.position = new Vector3(5f, 1f, 5f);
		// The camera circles this point, the target plus the offset, at Dist 10, while looking at
		// the target itself.
		Vector3 center = cam.c.position + cam.Offset;
		PlayerLoop.Step(0.5f);
		Vector3 first = cam.transform.position;
		PlayerLoop.Step(0.5f);
		Assert.NotEqual(first, cam.transform.position);
		Assert.Equal(10f, Vector3.Distance(cam.transform.position, center), 3);
		Assert.Equal(1f, Vector3.Dot(cam.transform.forward, (cam.c.position - cam.transform.position).normalized), 3);

		// Holding Escape across two frames toggles the popup only once; a new press after the
		// release closes it and re-enables the map-statistics components.
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Step(0.02f);
		Assert.True(cam.PopUpMenuGO.activeSelf);
		Assert.False(cam.MapStatNGUI.enabled);
		Assert.False(cam.MapStatNGUIUI.enabled);
		PlayerLoop.Step(0.02f);
		Assert.True(cam.PopUpMenuGO.activeSelf);
		Input.SetKey(KeyCode.Escape, false);
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Step(0.02f);
		Assert.False(cam.PopUpMenuGO.activeSelf);
		Assert.True(cam.MapStatNGUI.enabled);
		Assert.True(cam.MapStatNGUIUI.enabled);
	}

	[Fact]
	public void BuyingAModelPostsAndTheReloadedProfileHasIt()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Hangar h = Loaded();
			// Two steps reach model 2, which costs 8000 silver, so 25000 − 8000 = 17000 after the
			// reload.
			Host.Click(h.Next);
			Host.Click(h.Next);
			BuyModel buy = Host.Add<BuyModel>("Buy");
			BoxCollider collider = buy.gameObject.AddComponent<BoxCollider>();
			Host.Click(buy);
			// The buy button's collider turns off once the purchase is sent.
			Assert.False(collider.enabled);
			Assert.True(Host.ProfileReloaded());
			Assert.Equal(GlobalScript.GlobalState.Buyed, GlobalScript.HeliConfig[2].State);
			Assert.Equal(17000, GlobalScript.SilverCoins);
		}
	}

	[Fact]
	public void SelectingAModelLoadsTheMainMenuShowingIt()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Hangar h = Loaded();
			ShowModelInMainMenu menu = null;
			// The main menu level builds its own camera and models and hands its
			// ShowModelInMainMenu to the test.
			PlayerLoop.RegisterLevel("MainMenuNew", () =>
			{
				CameraAnim menuCam = Camera();
				menu = Host.Add<ShowModelInMainMenu>("Show");
				menu.Units = Models();
				menu.c = menuCam;
			});
			Host.Click(h.Next);
			SelectModelAndGotoMainMenu select = Host.Add<SelectModelAndGotoMainMenu>("Select");
			select.c = h.Cam;
			select.LoadingProgress = Host.Add<UIProgressBar>("Bar");
			select.ButtomContainer = Host.Add<UITweener>("Bottom");
			select.ProgressPanel = Host.Add<UIPanel>("Progress");
			// Selecting model 1 sets SelectedID and its prefab name before the level loads; the
			// menu then shows only model 1 and aims its camera at that model's center.
			Host.Click(select);
			Assert.Equal(1, GlobalScript.SelectedID);
			Assert.Equal("t-80-v1", GlobalScript.LocalPrefabName);
			Assert.True(Host.StepUntil(() => menu != null, 40));
			Assert.Equal(1, menu.c.Cur);
			for (int i = 0; i < 5; i++) Assert.Equal(i == 1, menu.Units[i].gameObject.activeSelf);
			Assert.Equal(menu.Units[1].CenterGameObjectLink.transform, menu.c.c);
		}
	}
}
