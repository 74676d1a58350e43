/*
 * Puts a floating marker over a bot by cloning the Sign prefab under the UI camera's object in
 * Start, then moving it each frame to the screen point above the unit. Update hides the marker
 * when the unit is dead, when the team filter excludes it, or when the point is outside the game
 * camera's view. Within MiniSignDist of the game camera the type sprite and health bar are shown;
 * farther away only the base sprite stays. Team 0 is drawn in ReadTeamColor and any other team in
 * BlueTeamColor. The cached bools, colors and slider value mirror what was last pushed to the UI,
 * so SetActive and color writes happen only when something changes.
 */
using UnityEngine;

public class BotSignController : MonoBehaviour
{
	//Sign Setup
	public bool ShowOnlyMyTeam=false;
	
	public GameObject Sign;
	/// <summary>
	/// These flags start true, so the first hide calls SetActive(false), while a first show calls
	/// nothing and relies on the instance's own active state.
	/// </summary>
	private bool SignInstanceactiveSelf = true;
	private bool SignTypeGOactiveSelf = true;
	private bool SignSliderGOactiveSelf = true;
	/// <summary>
	/// -1 differs from any non-negative health fraction, so the first visible frame writes the
	/// slider value.
	/// </summary>
	private float LiveSlidervalue = -1;
	public Color ReadTeamColor = new Color (1, 0, 0);
	public Color BlueTeamColor = new Color (0f, 139f / 255f, 1f);
	
	public Vector3 SignOffset = new Vector3(0,1,0);
	/// <summary>
	/// World-space distance from the game camera to the unit below which the type sprite and health
	/// bar are shown.
	/// </summary>
	public float MiniSignDist = 150;
	
	UnitAbstract Unit;
	int UnitTeam;
	WeaponBotFire WeaponBotFire;
	
	float UpdateTime;
	
	TrainingLevelHelper BotsManager;
	
	GameObject SignInstance;
	GameObject SignTypeGO;
	UISprite SignInstanceBaseSprite;
	UISprite SignInstanceTypeSprite;
	GameObject SignSliderGO;
	UISlider LiveSlider;
	UISprite LiveColor;
	Camera mGameCam;
	Camera mUICam; 
	
	Vector3 ScreenVector;
	
	/// <summary>
	/// These cached colors default to (0,0,0,0), so the first visible frame pushes the team color
	/// unless that color is transparent black.
	/// </summary>
	Color SignInstanceBaseSpritecolor;
	Color SignInstanceTypeSpritecolor;
	Color LiveColorcolor;
	
	void Start ()
	{
		Unit = GetComponent<UnitAbstract>();
		UnitTeam = Unit.Team;
		WeaponBotFire = GetComponent<WeaponBotFire>();
		UpdateTime = Random.Range(4f,5f);
		BotsManager = GameObject.Find("Bots").GetComponent<TrainingLevelHelper>();
		// The UI camera is looked up by the prefab's layer, and the marker is parented to that
		// camera's object.
		UICamera m_Cam = UICamera.FindCameraForLayer(Sign.layer);
		GameObject anch = m_Cam.gameObject;
    	UIAnchor anchor = anch.GetComponent<UIAnchor>();
       if (anchor != null) anch = anchor.gameObject;
			
		SignInstance = Instantiate(Sign) as GameObject;
		SignInstance.GetComponent<CustomIconAutoDelete>().Unit = Unit;
		SignTypeGO = SignInstance.transform.FindChild("TypeSign").gameObject;
		SignInstanceBaseSprite = SignInstance.transform.FindChild("BaseSign").GetComponent<UISprite>();
		SignInstanceTypeSprite = SignInstance.transform.FindChild("TypeSign").GetComponent<UISprite>();
		SignSliderGO = SignInstance.transform.FindChild("LiveBar").gameObject;
		LiveSlider = SignInstance.transform.FindChild("LiveBar").GetComponent<UISlider>();
		LiveColor = LiveSlider.transform.FindChild("Foreground").GetComponent<UISprite>();
		Transform t = SignInstance.transform;
		// After reparenting, the local transform is reset so the marker starts at the parent's
		// origin with unit scale until Update positions it.
		t.parent = anch.transform;
     	t.localPosition = Vector3.zero;
     	t.localRotation = Quaternion.identity;
     	t.localScale    = Vector3.one;
		
		// Layer 0's camera projects the unit into the viewport, and the marker layer's camera maps
		// that viewport point back into UI space.
		mGameCam = NGUITools.FindCameraForLayer(0);
		mUICam = NGUITools.FindCameraForLayer(SignInstance.gameObject.layer);
	}
	// Update is called once per frame
	void Update ()
	{
		// && binds tighter than ||, so the marker shows for a live unit when ShowOnlyMyTeam is
		// false or its live Team equals GlobalScript.LastTeam.
		if (Unit.IsLive && !ShowOnlyMyTeam || Unit.IsLive && Unit.Team == GlobalScript.LastTeam)
		{
			ScreenVector = mGameCam.WorldToViewportPoint(transform.position + SignOffset);
			// Bounds are strict: (0.5, 0.5, 10) is on screen, while z <= 0 (behind the camera) or
			// x = 1 hides the marker.
			if (ScreenVector.z>0 && ScreenVector.x>0 && ScreenVector.x<1 && ScreenVector.y >0 && ScreenVector.y<1 )
			{
				if (!SignInstanceactiveSelf){SignInstance.SetActive(true); SignInstanceactiveSelf=true;}
				
				// UnitTeam is read once in Start, so a later team change does not recolor the
				// marker.
				if (UnitTeam==0)
				{
					if (SignInstanceBaseSpritecolor!=ReadTeamColor){SignInstanceBaseSprite.color=ReadTeamColor; SignInstanceBaseSpritecolor=ReadTeamColor;} 
					// With MiniSignDist at 150, a unit 120 units away shows the full sign, while
					// one at 200 shows only the base sprite.
					if (Vector3.Distance (mGameCam.transform.position, Unit.transform.position)<MiniSignDist)
					{
						if (!SignTypeGOactiveSelf ){SignTypeGO.SetActive(true); SignTypeGOactiveSelf=true;}
						if (!SignSliderGOactiveSelf ){SignSliderGO.SetActive(true); SignSliderGOactiveSelf=true;}
						
						if (SignInstanceTypeSpritecolor!=ReadTeamColor){SignInstanceTypeSprite.color=ReadTeamColor; SignInstanceTypeSpritecolor=ReadTeamColor;}
						if (LiveColorcolor!=ReadTeamColor){LiveColor.color=ReadTeamColor; LiveColorcolor=ReadTeamColor;}
					}
					else
					{
						if (SignTypeGOactiveSelf){SignTypeGO.SetActive(false); SignTypeGOactiveSelf=false;}
						if (SignSliderGOactiveSelf){SignSliderGO.SetActive(false); SignSliderGOactiveSelf=false;}
					}
				}
				else
				{
					if (SignInstanceBaseSpritecolor!=BlueTeamColor){SignInstanceBaseSprite.color=BlueTeamColor; SignInstanceBaseSpritecolor=BlueTeamColor;} 
					if (Vector3.Distance (mGameCam.transform.position, Unit.transform.position)<MiniSignDist)
					{
						if (!SignTypeGOactiveSelf ){SignTypeGO.SetActive(true); SignTypeGOactiveSelf=true;}
						if (!SignSliderGOactiveSelf ){SignSliderGO.SetActive(true); SignSliderGOactiveSelf=true;}
						
						if (SignInstanceTypeSpritecolor!=BlueTeamColor){SignInstanceTypeSprite.color=BlueTeamColor; SignInstanceTypeSpritecolor=BlueTeamColor;}
						if (LiveColorcolor!=BlueTeamColor){LiveColor.color=BlueTeamColor; LiveColorcolor=BlueTeamColor;}
					}
					else
					{
						if (SignTypeGOactiveSelf){SignTypeGO.SetActive(false); SignTypeGOactiveSelf=false;}
						if (SignSliderGOactiveSelf){SignSliderGO.SetActive(false); SignSliderGOactiveSelf=false;}
					}
				}
				
				// The health fraction is compared with the cached value so that the slider is
				// assigned only when it changes.
				if (LiveSlidervalue!=Unit.CurLivePoints/Unit.MaxLivePoints){LiveSlider.value=Unit.CurLivePoints/Unit.MaxLivePoints; LiveSlidervalue=Unit.CurLivePoints/Unit.MaxLivePoints;}

				ScreenVector = mUICam.ViewportToWorldPoint(ScreenVector); 
				// Zeroing z keeps the marker on the UI plane whatever depth the UI camera returns.
				ScreenVector.z = 0; 
				SignInstance.transform.position = ScreenVector;
			}
			else
			{
				if (SignInstanceactiveSelf){SignInstance.SetActive(false); SignInstanceactiveSelf=false;}
			}
		}
		else
		{
			if (SignInstanceactiveSelf){SignInstance.SetActive(false); SignInstanceactiveSelf=false;}
		}
	}
}
