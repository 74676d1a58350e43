/*
 * Opens the settings panel and fills its controls from PlayerPrefs, falling back to a default for
 * each missing key. After a scene load it also opens the panel by itself when any of five settings
 * has never been saved.
 */
using UnityEngine;

public class ShowSettingsPanelButton : MonoBehaviour {
	public UIPanel SettingsPanel;
	public UIToggle UseAccel;
	public UIToggle UseJoystic;
	
	public UIToggle LandUseJoystic;
	public UIToggle LandUseScreenTouch;
	
	public UIToggle RusLeng;
	public UIToggle EngLeng;
	public UISprite REG;
	public UIToggle InvertY;
	public UIScrollBar AccelSens;
	public UIToggle InputFiltering;
	/// <summary>
	/// The IF and ControlStyleSens keys are not checked here, so a missing one alone never opens
	/// the panel.
	/// </summary>
	void OnLevelWasLoaded (int level)  {
		if (!PlayerPrefs.HasKey("GlobalScript.InvertY") || !PlayerPrefs.HasKey("GlobalScript.ControlStyle")|| !PlayerPrefs.HasKey("GlobalScript.LandControlStyle")|| !PlayerPrefs.HasKey("GlobalScript.REG")|| !PlayerPrefs.HasKey("GlobalScript.Leng")) {
			SettingsPanel.gameObject.SetActive(true);
		}
	}
	private void OnClick()
	{
		SettingsPanel.gameObject.SetActive(true);		
		if (PlayerPrefs.HasKey("GlobalScript.IF")) {
			InputFiltering.value=PlayerPrefs.GetInt("GlobalScript.IF")==1;
		} else {
			InputFiltering.value=true;
		}
		if (PlayerPrefs.HasKey("GlobalScript.InvertY"))  {
			InvertY.value=PlayerPrefs.GetInt("GlobalScript.InvertY")==1;
		} else {
			InvertY.value=true;
		}
		// A saved ControlStyle of 0 selects the accelerometer and 1 the joystick; any other stored
		// value leaves both toggles off.
		if (PlayerPrefs.HasKey("GlobalScript.ControlStyle")) {
			UseAccel.value=PlayerPrefs.GetInt("GlobalScript.ControlStyle")==0;
			UseJoystic.value=PlayerPrefs.GetInt("GlobalScript.ControlStyle")==1;
		} else
		{UseAccel.value=true; UseJoystic.value=false;} 
		if (PlayerPrefs.HasKey("GlobalScript.LandControlStyle")) {
			LandUseJoystic.value=PlayerPrefs.GetInt("GlobalScript.LandControlStyle")==0;
			LandUseScreenTouch.value=PlayerPrefs.GetInt("GlobalScript.LandControlStyle")==1;
		} else
		{ LandUseJoystic.value=false; LandUseScreenTouch.value=true;} 	
		if (PlayerPrefs.HasKey("GlobalScript.ControlStyleSens"))
		{
			AccelSens.value=PlayerPrefs.GetFloat("GlobalScript.ControlStyleSens");
		} else
			AccelSens.value=15;
		
		
		
		// Any saved language other than the Russian enum name, for example "English", turns on
		// EngLeng; with no saved language, Russian is the default.
		if (PlayerPrefs.HasKey("GlobalScript.Leng")) {
		RusLeng.value=PlayerPrefs.GetString("GlobalScript.Leng")== SystemLanguage.Russian.ToString();
		EngLeng.value=PlayerPrefs.GetString("GlobalScript.Leng")!= SystemLanguage.Russian.ToString();
		} else
		{
		RusLeng.value=true;
		EngLeng.value=false;
		}
		if(	PlayerPrefs.HasKey("GlobalScript.REG"))	{
			REG.spriteName=PlayerPrefs.GetString("GlobalScript.REG");
		} else {
			REG.spriteName="ru";
		}
	}
}
