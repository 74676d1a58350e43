/*
 * Keeps a floating NGUI marker over each living teammate other than the local player. Start clones
 * the Sign prefab under the UI camera's object and caches its child sprites, health slider and
 * name label. Each frame, Update projects the unit's position through the game camera and hides
 * the marker unless the unit is in front of the camera and inside the viewport. It then colours
 * the marker by team and places it through the UI camera. Beyond MiniSignDist only the base sign
 * and the name stay visible.
 */
using UnityEngine;

public class CustomIcon : MonoBehaviour {
	[HideInInspector]public UnitAbstract Unit;
	public GameObject Sign;
	[HideInInspector]public GameObject SignInstance;
	[HideInInspector]public UISprite SignInstanceBaseSprite;
	[HideInInspector]public UISprite SignInstanceTypeSprite;
	[HideInInspector]public GameObject SignSliderGO;
	[HideInInspector]public GameObject SignTypeGO;
	[HideInInspector]public UISlider LiveSlider;
	[HideInInspector]public UISprite LiveColor;
	public Vector3 SignOffset;
	/// <summary>
	/// Team 0 uses this colour for the base sign, type sign, health fill and name; every other team
	/// value uses BlueTeamColor.
	/// </summary>
	public Color ReadTeamColor = new Color(1.0f,0.0f,0.0f);
	public Color BlueTeamColor = new Color(0.0f,139.0f/255.0f,1.0f);
	string PlayerName = string.Empty;
	/// <summary>
	/// Distance in world units from the game camera; at or beyond it the type sign and health bar
	/// are hidden.
	/// </summary>
	public float MiniSignDist = 5000.0f;
	
	[HideInInspector]public Camera mGameCam;
	[HideInInspector]public Camera mUICam;
	[HideInInspector]public Vector3 ScreenVector;
	StartScript StartScript;
	UnitAbstract LocalPlayer;
	UILabel PlayerNameLabel;
	
	void Start(){
		Unit = GetComponent<UnitAbstract>();
		UICamera uic = UICamera.FindCameraForLayer(Sign.layer);
		GameObject baseGO = uic.gameObject;
		UIAnchor anchor = baseGO.GetComponent<UIAnchor>();
		if(anchor != null) baseGO = anchor.gameObject;
		SignInstance = Instantiate(Sign) as GameObject;
		// The clone gets the unit reference so it can remove itself once the unit object is
		// destroyed.
		SignInstance.GetComponent<CustomIconAutoDelete>().Unit = Unit;
		// The prefab needs children named TypeSign, BaseSign, LiveBar (with a Foreground child)
		// and PlayerName, or these lookups throw.
		SignTypeGO = SignInstance.transform.FindChild ("TypeSign").gameObject;
		SignInstanceBaseSprite = SignInstance.transform.FindChild ("BaseSign").GetComponent<UISprite>();
		SignInstanceTypeSprite = SignInstance.transform.FindChild ("TypeSign").GetComponent<UISprite>();
		SignSliderGO = SignInstance.transform.FindChild ("LiveBar").gameObject;
		LiveSlider = SignInstance.transform.FindChild ("LiveBar").GetComponent<UISlider>();
		LiveColor = LiveSlider.transform.FindChild ("Foreground").GetComponent<UISprite>();
		PlayerNameLabel = SignInstance.transform.Find("PlayerName").GetComponent<UILabel>();
		// The name is set only here, so it is not updated later.
		PlayerNameLabel.text = Unit.photonView.owner.name;
		PlayerNameLabel.color = (Unit.Team==0)?ReadTeamColor:BlueTeamColor;
		Transform t = SignInstance.transform;
		// Resets the local transform after reparenting so the marker starts at the parent's origin
		// at unit scale.
		t.parent = baseGO.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		// The layer 0 camera projects world positions, and the marker layer's camera maps them
		// back into UI space.
		mGameCam = NGUITools.FindCameraForLayer(0);
		mUICam = NGUITools.FindCameraForLayer(SignInstance.gameObject.layer);
	}
	
	void Update(){
		// Both are looked up lazily, because the local player may spawn after this unit starts.
		if(StartScript == null){
			StartScript = GameObject.FindObjectOfType<StartScript>();
		}
		if(LocalPlayer == null && StartScript.LocalPlayer != null){
			LocalPlayer = StartScript.LocalPlayer.GetComponent<UnitAbstract>();
		}
		
		// Enemies, dead units and the local player's own unit fall to the else branch, which hides
		// the marker.
		if(LocalPlayer != null && Unit.IsLive && Unit.Team == LocalPlayer.Team && SignInstance && Unit != LocalPlayer){
			//на основании положения своего югипа относительно камеры вычисляем нужно ли отрисовывать его имя, если да - то в какой точке экрана
			ScreenVector = mGameCam.WorldToViewportPoint(transform.position+SignOffset);
			
			// z > 0 means in front of the camera; for example, viewport (0.5, 1.2, 10) is above
			// the top edge and hides the marker.
			if(ScreenVector.z > 0 && ScreenVector.x > 0 && ScreenVector.x < 1 && ScreenVector.y > 0 && ScreenVector.y < 1){
				if(!SignInstance.activeSelf){
					SignInstance.SetActive(true);
				}
				if(Unit.Team == 0){
					// Each value is compared before it is set, so unchanged values are not
					// rewritten every frame.
					if(SignInstanceBaseSprite.color != ReadTeamColor){
						SignInstanceBaseSprite.color = ReadTeamColor;
					}
					
					if(Vector3.Distance(mGameCam.transform.position,Unit.transform.position)<MiniSignDist){
						if(!SignTypeGO.activeSelf){
							SignTypeGO.SetActive(true);
						}
						
						if(!SignSliderGO.activeSelf){
							SignSliderGO.SetActive(true);
						}
						
						if(SignInstanceTypeSprite.color != ReadTeamColor){
							SignInstanceTypeSprite.color = ReadTeamColor;
						}
						
						if(LiveColor.color != ReadTeamColor){
							LiveColor.color = ReadTeamColor;
						}
					}
					else{
						if(SignTypeGO.activeSelf){
							SignTypeGO.SetActive(false);
						}
						
						if(SignSliderGO.activeSelf){
							SignSliderGO.SetActive(false);
						}
					}
				}
				else{
					if(SignInstanceBaseSprite.color != BlueTeamColor){
						SignInstanceBaseSprite.color = BlueTeamColor;
					}
					
					if(Vector3.Distance(mGameCam.transform.position,Unit.transform.position)<MiniSignDist){
						if(!SignTypeGO.activeSelf){
							SignTypeGO.SetActive(true);
						}
						
						if(!SignSliderGO.activeSelf){
							SignSliderGO.SetActive(true);
						}
						
						if(SignInstanceTypeSprite.color != BlueTeamColor){
							SignInstanceTypeSprite.color = BlueTeamColor;
						}
						
						if(LiveColor.color != BlueTeamColor){
							LiveColor.color = BlueTeamColor;
						}
					}
					else{
						if(SignTypeGO.activeSelf){
							SignTypeGO.SetActive(false);
						}
						
						if(SignSliderGO.activeSelf){
							SignSliderGO.SetActive(false);
						}
					}
				}
				
				// The slider shows the ratio of current to maximum life points.
				if(LiveSlider.value != Unit.CurLivePoints/Unit.MaxLivePoints){
					LiveSlider.value = Unit.CurLivePoints/Unit.MaxLivePoints;
				}
			
				// The viewport point is turned into a UI-camera world point, and z is flattened so
				// the marker lies on the UI plane.
				ScreenVector = mUICam.ViewportToWorldPoint(ScreenVector);
				ScreenVector.z = 0.0f;
			    SignInstance.transform.position = ScreenVector;
			}
			else{
				if(SignInstance.activeSelf){
					SignInstance.SetActive(false);
				}
			}
		}
		else{
			// SignInstance is tested first because Start may not have run yet.
			if(SignInstance && SignInstance.activeSelf){
				SignInstance.SetActive(false);
			}
		}
	}
}
