/*
 * Orbits this transform around target c at distance Dist, and toggles a popup menu with Escape.
 * Opening the popup disables the map-stats camera and its UI camera, and closing it turns them
 * back on. Start signs in to Google Play Games, and if that succeeds it reports the XP score and
 * full achievement progress.
 */
using UnityEngine;

public class CameraAnim : MonoBehaviour {

	public int Cur;

	public float y;
	public Transform c;
	public GameObject PopUpMenuGO;
	public Camera MapStatNGUI;
	public UICamera MapStatNGUIUI;
	public Vector3 Offset = Vector3.zero;
	public float Dist;
	
		void OnLevelWasLoaded  (int level) 
		{
			// Each newly loaded level restores Cur from GlobalScript.SelectedID.
			Cur = GlobalScript.SelectedID;
				PhotonNetwork.MaxResendsBeforeDisconnect = 10;
		}

	void Start () 
	{
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) => {
            if (success) 
			{
				GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(GlobalScript.XPs,"YOUR_LEADERBOARD_ID",null);
			}
			if (success) 
			{
				GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID",100.0f,null);
			}
    	});
	}
	
	void Update () {
	
				if (c!=null)
	{
     		// At 1.5 degrees per second, wrapped into [0, 360), one full orbit takes 240 seconds.
     		y = Mathf.Repeat( y + Time.deltaTime * 1.5f, 360 );
    		// The orbit centre is c shifted by Offset, and the camera sits Dist along the rotated
    		// forward vector.
    		transform.position = (c.position+Offset) + Quaternion.Euler( 0, y, 0 ) * Vector3.forward * Dist;
    		transform.LookAt(c);
		}
	
				if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (PopUpMenuGO.activeSelf == true)
				{
					PopUpMenuGO.SetActive(false);
					MapStatNGUI.enabled=true;
					MapStatNGUIUI.enabled=true;
				}
				else
				{
					PopUpMenuGO.SetActive(true);
					MapStatNGUI.enabled=false;
					MapStatNGUIUI.enabled=false;
				}
			}
	}
}
