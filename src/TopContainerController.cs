/*
 * Each frame, copies the player's global coins, experience, rate and name into the header labels
 * and progress bar, and loads the SimpleLoader scene if the global config is missing.
 */
using UnityEngine;

public class TopContainerController : MonoBehaviour {
	public UIProgressBar ScoreBar;
	public UILabel Rate;
	public UILabel Scores;
	public UILabel SilverCoins;
	public UILabel PlayerName;
	public UILabel GoldCoins;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(GlobalScript.HeliConfig==null){
			Application.LoadLevel("SimpleLoader");
		}

		SilverCoins.text=GlobalScript.SilverCoins.ToString();
		Scores.text = GlobalScript.XPs.ToString()+"/"+GlobalScript.ToXPs.ToString();
		// Both values are cast to float so the bar gets a fraction: 30/120 gives 0.25, where
		// integer division would give 0.
		ScoreBar.value = (float)GlobalScript.XPs/(float)GlobalScript.ToXPs;
		PlayerName.text= GlobalScript.UserName;
		Rate.text=GlobalScript.XPsRate.ToString();
		GoldCoins.text=GlobalScript.GoldCoins.ToString(); 
	}
}
