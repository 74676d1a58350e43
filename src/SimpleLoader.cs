/*
 * Gets the game ready to start. It picks a quality level from system memory and makes sure the
 * main OBB expansion file is present. It then posts device data and stored settings to the profile
 * service and unpacks the line-separated reply into GlobalScript before loading the main menu.
 * Start either calls StartGetInfo at once when the main OBB path is found, or asks
 * GooglePlayDownloader to fetch the file and lets loadLevel poll until a path appears. CurentTimer
 * and the StartTimeOut flag are shared with Update, which stops GetInfo by name once TimeOut
 * passes; on any failure the rotor hides and the repeat and exit buttons appear.
 */
using UnityEngine;
using System.Collections;

public class SimpleLoader : MonoBehaviour {
	public GameObject RepeatButton;
	public GameObject ExitButton;
	public GameObject ProgressRotor;
	public GameObject UpdateGame;
	public UILabel Status;
	/// <summary>
	/// Seconds counted by Update while StartTimeOut is set; GetInfo resets it to zero, so each
	/// attempt gets the full TimeOut (15 s by default).
	/// </summary>
	public float CurentTimer = 0.0f;
	public float TimeOut = 15.0f;
	/// <summary>
	/// Arms the timeout in Update. It is set before every StartGetInfo call and on the download
	/// error path, and is cleared only when the server reports a newer game version.
	/// </summary>
	private bool StartTimeOut = false;
    private string expPath = string.Empty;
    /// <summary>
    /// Lets the LoadFromCacheOrDownload step run once per component instance; once it is set,
    /// loadLevel goes straight to the profile request.
    /// </summary>
    private bool downloadStarted = false;
    void Start () {       
        // Keeps the screen on during the possibly long download and profile request.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Devices under 512 MB get quality level 0 and all others get level 1; for example, 1024
        // MB gives level 1. The true argument also applies the expensive settings changes.
        if (SystemInfo.systemMemorySize < 512)        
            QualitySettings.SetQualityLevel(0, true);                                    
        else
            QualitySettings.SetQualityLevel(1, true);
                                       	
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

        
        // A null main path means the main OBB was not found under expPath, so the download is
        // started and loadLevel waits for it.
        if (mainPath != null)
        {
            StartTimeOut = true;            
            StartGetInfo();
        }
        else
        {
            GooglePlayDownloader.FetchOBB();
            StartCoroutine(loadLevel());            
        }       	
	}

    /// <summary>
    /// Polls every 0.5 s with no limit on attempts, and the timeout is armed only after a path
    /// appears. Then it opens the file once through Unity's cache before requesting the profile.
    /// </summary>
    protected IEnumerator loadLevel()
    {
        string mainPath;
        
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        }
        while (mainPath == null);

        if (!downloadStarted)
        {
            downloadStarted = true;
            string uri = "file://" + mainPath;
            // Version 0 is passed to LoadFromCacheOrDownload, so the cache treats every run as the
            // same version of this file.
            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
            yield return www;

            // Either branch arms the timeout; only a load without error goes on to the profile
            // request.
            if (www.error == null)
            {
                StartTimeOut = true;
                StartGetInfo();                
            }
            else
            {
                StartTimeOut = true;
                ProgressRotor.SetActive(false);
                RepeatButton.SetActive(true);
                ExitButton.SetActive(true);
                Status.text = Localize.Locales["ErrorLoadingGameProfileHavingProblemsConnectingToInternet"];
            }
        }
        else
        {
            StartTimeOut = true;
            StartGetInfo();
        }
    }
	/// <summary>
	/// Nothing here resets CurentTimer or StartTimeOut, so once the limit passes the error UI is
	/// set again every frame until GetInfo restarts and zeroes the timer.
	/// </summary>
	void Update(){
		if(StartTimeOut){
			CurentTimer += Time.deltaTime;
			if(CurentTimer > TimeOut){
				// Stopping by string only reaches a coroutine started with the string overload,
				// which is why StartGetInfo uses StartCoroutine("GetInfo").
				StopCoroutine("GetInfo");
				ProgressRotor.SetActive(false);
				RepeatButton.SetActive(true);
				ExitButton.SetActive(true);
				Status.text = Localize.Locales["ErrorLoadingGameProfileHavingProblemsConnectingToInternet"];
			}
		}
	}
	public void StartGetInfo(){

        // The string form is needed so that Update's StopCoroutine("GetInfo") can cancel a request
        // that runs too long.
        StartCoroutine("GetInfo");

	}
	/// <summary>
	/// Restores stored preferences into GlobalScript, using defaults where a key is missing, and
	/// loads the locale table. It then posts the device form and parses the reply. The reply holds
	/// a fixed header followed by one 30-line block for each model.
	/// </summary>
	IEnumerator GetInfo(){
		ProgressRotor.SetActive(true);
		RepeatButton.SetActive(false);
		ExitButton.SetActive(false);
		CurentTimer = 0.0f;

        // The region defaults to "ru" when nothing is stored; the value is sent in the form and
        // later in the Photon player properties.
        if (PlayerPrefs.HasKey("GlobalScript.REG"))
            GlobalScript.REG = PlayerPrefs.GetString("GlobalScript.REG");
        else
            GlobalScript.REG = "ru";

        if(PlayerPrefs.HasKey("GlobalScript.ControlStyle"))
           GlobalScript.AirControlType = PlayerPrefs.GetInt("GlobalScript.ControlStyle");
        else
            GlobalScript.AirControlType = 0;

        if (PlayerPrefs.HasKey("GlobalScript.LandControlStyle"))
            GlobalScript.GroundControlType = PlayerPrefs.GetInt("GlobalScript.LandControlStyle");
        else
            GlobalScript.GroundControlType = 0;
                

        // Y is inverted only when both keys exist, InvertY is 1 and ControlStyle is 1; every other
        // case gives 1.0.
        if((PlayerPrefs.HasKey("GlobalScript.InvertY")) && (PlayerPrefs.HasKey("GlobalScript.ControlStyle")))
        {
            if ((PlayerPrefs.GetInt("GlobalScript.InvertY") == 1) & (PlayerPrefs.GetInt("GlobalScript.ControlStyle") == 1))
                GlobalScript.InvertY = -1.0f;
            else
                GlobalScript.InvertY = 1.0f;

             
        }
        else
            GlobalScript.InvertY = 1.0f;

        // Any stored value other than the Russian enum name selects English, and no stored value
        // selects Russian. Locales must be loaded here, before the Status text and the upgrade
        // labels below look up keys.
        if (PlayerPrefs.HasKey("GlobalScript.Leng"))
        {

            if(PlayerPrefs.GetString("GlobalScript.Leng")==SystemLanguage.Russian.ToString())
            {
                Localize.SystemLanguage = SystemLanguage.Russian;
                Localize.LoadLocales();
            }
            else
            {
                Localize.SystemLanguage = SystemLanguage.English;
                Localize.LoadLocales();
            }
        }
        else
        {
            Localize.SystemLanguage = SystemLanguage.Russian;
            Localize.LoadLocales();
        }

        // Input filtering is on by default; a stored 1 turns it on and any other stored value
        // turns it off.
        if (PlayerPrefs.HasKey("GlobalScript.IF"))
        {
            if (PlayerPrefs.GetInt("GlobalScript.IF") == 1)
                GlobalScript.InputFilter = true;
            else
                GlobalScript.InputFilter = false;
        }
        else
        {
            GlobalScript.InputFilter = true;
        }


        // The stored value is a 0..1 fraction mapped onto 10..30, and Mathf.Lerp clamps it; for
        // example, 0.25 gives 15. With no stored value, 15 is used directly.
        if (PlayerPrefs.HasKey("GlobalScript.ControlStyleSens"))
            GlobalScript.Sens = Mathf.Lerp(10f, 30f, PlayerPrefs.GetFloat("GlobalScript.ControlStyleSens"));
        else
            GlobalScript.Sens = 15.0f;

        
		GlobalScript.DeviceID = SystemInfo.deviceUniqueIdentifier;
		Status.text = Localize.Locales["LoadingTheGamingProfile"];


                WWWForm form;
                form = new WWWForm();


                // Free-text device fields are URL-escaped; memory is sent as an integer, and
                // language and region are sent as they are.
                form.AddField("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));                
				form.AddField("DeviceModel", WWW.EscapeURL(SystemInfo.deviceModel));				
				form.AddField("DeviceOS", WWW.EscapeURL(SystemInfo.operatingSystem));				
				form.AddField("DeviceMemory", SystemInfo.systemMemorySize);
                form.AddField("Leng", Application.systemLanguage.ToString());
                form.AddField("REG", GlobalScript.REG);
                
                WWW w = new WWW("http://game-server.example/GetUserProfileInfov3.aspx", form);
        // While this waits, Update can cancel the whole coroutine on timeout, in which case the
        // reply is never parsed.
        yield return w;

        if (w.error == null){
						
						string[] UserInfoAnwer = w.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
						
						// A short or non-numeric reply throws here and ends the coroutine; the
						// still-armed timeout then shows the error UI.
						GlobalScript.UserID = System.Convert.ToInt64(UserInfoAnwer[0]);
						GlobalScript.UserName = UserInfoAnwer[1];
						
						GlobalScript.SilverCoins = System.Convert.ToInt64(UserInfoAnwer[2]);
						GlobalScript.GoldCoins = System.Convert.ToInt64(UserInfoAnwer[3]);
						
						GlobalScript.XPs = System.Convert.ToInt64(UserInfoAnwer[4]);
						GlobalScript.XPsRate = System.Convert.ToInt64(UserInfoAnwer[5]);
						GlobalScript.ToXPs = System.Convert.ToInt64(UserInfoAnwer[6]);
						
						
						GlobalScript.Premium = System.Convert.ToInt32(UserInfoAnwer[7]);

            if (GlobalScript.CurVer < System.Convert.ToInt64(UserInfoAnwer[10]))
            {
                Status.text = Localize.Locales["YourVersionOfTheGameIsOutdatedTryToUpdateTheGame"];
                UpdateGame.SetActive(true);
                StartTimeOut = false;
            }
            else
            {
                GlobalScript.RazoviyPremium = System.Convert.ToInt32(UserInfoAnwer[8]);
                // Keeps the text before the last colon, so "12:30:00" becomes "12:30". A value
                // with no colon makes LastIndexOf return -1, and Substring then throws.
                GlobalScript.PremiumTime = UserInfoAnwer[9].Substring(0, UserInfoAnwer[9].LastIndexOf(":"));

                long ModelsCount = System.Convert.ToInt64(UserInfoAnwer[11]);
                int StartPoint = 13;

                // A new dictionary replaces any earlier configuration on every successful load.
                GlobalScript.HeliConfig = new System.Collections.Generic.Dictionary<long, GlobalScript.HeliConfigUnit>();
                for (int i = 0; i < ModelsCount; i++)
                {
                    GlobalScript.HeliConfigUnit HCU = new GlobalScript.HeliConfigUnit();

                    HCU.ModelName = UserInfoAnwer[StartPoint + i * 30];
                    // Blank numeric fields become 0; any other text must be a valid number.
                    HCU.DepencModel = (UserInfoAnwer[StartPoint + 1 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 1 + i * 30]));
                    HCU.PrefabName = UserInfoAnwer[StartPoint + 2 + i * 30];
                    HCU.GlobalState = (GlobalScript.GlobalState)(UserInfoAnwer[StartPoint + 3 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 3 + i * 30]));


                    HCU.Price = (UserInfoAnwer[StartPoint + 4 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 4 + i * 30]));
                    HCU.RentPrice = (UserInfoAnwer[StartPoint + 5 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 5 + i * 30]));

                    HCU.Upgrade1SpriteName = UserInfoAnwer[StartPoint + 6 + i * 30];
                    // Label lines hold locale keys, not display text, so Localize.LoadLocales must
                    // already have run.
                    HCU.Upgrade1LocalLabelName = Localize.Locales[UserInfoAnwer[StartPoint + 7 + i * 30]];
                    HCU.Upgrade1Price = (UserInfoAnwer[StartPoint + 8 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 8 + i * 30]));

                    HCU.Upgrade2SpriteName = UserInfoAnwer[StartPoint + 9 + i * 30];
                    HCU.Upgrade2LocalLabelName = Localize.Locales[UserInfoAnwer[StartPoint + 10 + i * 30]];
                    HCU.Upgrade2Price = (UserInfoAnwer[StartPoint + 11 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 11 + i * 30]));

                    HCU.Upgrade3SpriteName = UserInfoAnwer[StartPoint + 12 + i * 30];
                    HCU.Upgrade3LocalLabelName = Localize.Locales[UserInfoAnwer[StartPoint + 13 + i * 30]];
                    HCU.Upgrade3Price = (UserInfoAnwer[StartPoint + 14 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 14 + i * 30]));

                    HCU.Upgrade4SpriteName = UserInfoAnwer[StartPoint + 15 + i * 30];
                    HCU.Upgrade4LocalLabelName = Localize.Locales[UserInfoAnwer[StartPoint + 16 + i * 30]];
                    HCU.Upgrade4Price = (UserInfoAnwer[StartPoint + 17 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 17 + i * 30]));

                    // A model whose GlobalState is None takes its per-user state from offset 18
                    // (blank gives 0); any other GlobalState overrides the per-user value.
                    HCU.State = (HCU.GlobalState == GlobalScript.GlobalState.None) ? (UserInfoAnwer[StartPoint + 18 + i * 30] == string.Empty ? 0 : ((GlobalScript.GlobalState)System.Convert.ToInt64(UserInfoAnwer[StartPoint + 18 + i * 30]))) : HCU.GlobalState;

                    // Unlike the fields around it, offset 19 has no blank check, so it must always
                    // hold a number.
                    HCU.RentValid = (System.Convert.ToInt64(UserInfoAnwer[StartPoint + 19 + i * 30]));
                    HCU.Upgrade1State = (UserInfoAnwer[StartPoint + 20 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 20 + i * 30]));
                    HCU.Upgrade2State = (UserInfoAnwer[StartPoint + 21 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 21 + i * 30]));
                    HCU.Upgrade3State = (UserInfoAnwer[StartPoint + 22 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 22 + i * 30]));
                    HCU.Upgrade4State = (UserInfoAnwer[StartPoint + 23 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 23 + i * 30]));
                    HCU.UniUpgrade1State = (UserInfoAnwer[StartPoint + 24 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 24 + i * 30]));
                    HCU.UniUpgrade2State = (UserInfoAnwer[StartPoint + 25 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 25 + i * 30]));
                    HCU.UniUpgrade3State = (UserInfoAnwer[StartPoint + 26 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 26 + i * 30]));
                    HCU.UniUpgrade4State = (UserInfoAnwer[StartPoint + 27 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 27 + i * 30]));
                    HCU.Price2 = (UserInfoAnwer[StartPoint + 28 + i * 30] == string.Empty ? 0 : System.Convert.ToInt64(UserInfoAnwer[StartPoint + 28 + i * 30]));
                    
                    // The key is parsed as Int32 and widened to the long key type; a duplicate key
                    // makes Dictionary.Add throw.
                    GlobalScript.HeliConfig.Add(System.Convert.ToInt32(UserInfoAnwer[StartPoint - 1 + i * 30]), HCU);
                }



                PhotonNetwork.player.name = GlobalScript.UserName;

                // Clears the round statistics so the menu starts clean; -1 is used for both team
                // fields.
                GlobalScript.RoundScores = 0;
                GlobalScript.SupportKilledCounter = 0;
                GlobalScript.TankKilledCounter = 0;
                GlobalScript.TargetsKilledCounter = 0;
                GlobalScript.HeliKilledCounter = 0;
                GlobalScript.LastWinTeam = -1;
                GlobalScript.LastTeam = -1;

                // Team starts at byte 255, and the user ID is cast to int for the Photon property.
                ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable() { { "Team", (byte)255 }, { "REG", GlobalScript.REG }, { "ID", (int)GlobalScript.UserID } };
                PhotonNetwork.player.SetCustomProperties(ht);


                // Called only after every GlobalScript field above has been filled in, just before
                // the menu scene loads.
                GlobalScript.ProfileLoaded();

                Application.LoadLevel("MainMenuNew");
            }
		} else {
			ProgressRotor.SetActive(false);
			RepeatButton.SetActive(true);
			ExitButton.SetActive(true);
			Status.text = Localize.Locales["ErrorLoadingGameProfileHavingProblemsConnectingToInternet"];
		}
	}


}
