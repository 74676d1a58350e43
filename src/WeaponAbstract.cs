/*
 * Drives a unit's weapon display each frame: it refreshes three star icons, counts down the fire
 * and reload timers, fills two sliders, aims the weapon's start points, and moves an on-screen
 * aiming sign. Start must run first, because it finds the star sprites, creates the sign under the
 * UI camera and looks up the game and UI cameras that LateUpdate relies on. LateUpdate does
 * nothing until Unit is set, and then reads the entry Unit.UnitWeapons[WeaponeIndex]. Subclasses
 * supply OnFire and may override AddStar, LateUpdate and Start.
 */
using UnityEngine;

public abstract class WeaponAbstract : Photon.MonoBehaviour 
{
	/// <summary>
	/// Settings for one star level: which of the three star icons show as filled, and the aiming
	/// sign's width and height in UI pixels.
	/// </summary>
	[System.Serializable]
	public class StarItem
	{
		public bool Star1 = false;
		public bool Star2 = false;
		public bool Star3 = false;
		
		public float SignSize = 128f;
		public float Accuracy = 5f;	
	}
	
	
	public bool UseCameraTarget = false;
	
	
	public int CurrentStarItemIndex = 0;

	
	public Transform T;
	public GameObject Sign;
	public GameObject SignInstance;
	private UISprite SignInstanceSprite;
	public Camera mGameCam;
	public Camera mUICam;
	private Vector3 ScreenVector;	
	public float MinHitDistanceFromCamera = 10f;
	
	/// <summary>
	/// -1 - (1 &lt;&lt; 14) equals -1 - 16384, which has every bit set except bit 14, so the
	/// raycast hits every layer except 14.
	/// </summary>
	private int LayerMask = -1-(1 << 14); //Игнорируем игрока, в котором стоит камера.	
	
	public StarItem[] StarItems;
	
	private UISprite Star1;
	private UISprite Star2;
	private UISprite Star3;

	public float RayLenght = 100f;

	public int WeaponeIndex = 0;
	public int UICameraLayerIndex = 8; 
	
	public UnitAbstract Unit;
	
	public void DeleteSign()
	{
		NGUITools.DestroyImmediate(SignInstance.gameObject);
	}
	
	/// <summary>
	/// Raises the level by one but stops at the last entry. For example, with 3 StarItems the index
	/// goes 0, 1, 2 and then stays at 2.
	/// </summary>
	public virtual void AddStar()
	{
		if(CurrentStarItemIndex < StarItems.Length-1)
			CurrentStarItemIndex++;
	}	
	
	
	public virtual void LateUpdate ()
	{
		if(Unit!=null)
		{
			switch (StarItems[CurrentStarItemIndex].Star1)
			{
				case true:
					Star1.spriteName = "FillStar";
					break;
				case false:
					Star1.spriteName = "EmptyStar";
					break;
			}
			switch (StarItems[CurrentStarItemIndex].Star2)
			{
				case true:
					Star2.spriteName = "FillStar";
					break;
				case false:
					Star2.spriteName = "EmptyStar";
					break;
			}
			switch (StarItems[CurrentStarItemIndex].Star3)
			{
				case true:
					Star3.spriteName = "FillStar";
					break;
				case false:
					Star3.spriteName = "EmptyStar";
					break;
			}
			
			// Reload cycle, traced with AmmoInClip 14 and TimeBetweenClip 5: when the clip count
			// is 0 and no reload is running, the timer is set to 5. It then drops by the frame
			// time each frame. Once it goes below zero, it is cleared and the clip is refilled to
			// 14.
			if(_CurTimeBeforeReload>0)
				_CurTimeBeforeReload -= Time.deltaTime;
			
			if(_CurTimeBeforeReload<0)
			{
				_CurTimeBeforeReload = 0;
				_CurAmmoInClip = AmmoInClip;
			}
			
			if(_CurAmmoInClip==0 && _CurTimeBeforeReload == 0)
			{
				_CurTimeBeforeReload = TimeBetweenClip;
			}
			
			if(_TimeBeforeFire>0)
				_TimeBeforeFire -= Time.deltaTime;
			
			if(_TimeBeforeFire<0)
			{
				_TimeBeforeFire = 0;
			}
					
			// Both sliders run from 0 to 1. For example, 7 of 14 rounds gives 0.5, and 2.5 s left
			// of a 5 s reload also gives 0.5.
			AmmoInClipSlider.value = (float)_CurAmmoInClip/(float)AmmoInClip;
			ClipReloadSlider.value = _CurTimeBeforeReload/TimeBetweenClip;
			
			if(!UseCameraTarget)
			{
				// The aim point lies RayLenght ahead of the weapon's sign-forward transform. The
				// ray is cast from the camera towards that point for up to 1000 units, so aiming
				// follows what the camera sees along that line.
				ScreenVector = mGameCam.WorldToViewportPoint(Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.position + Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.forward*RayLenght ); //Экранная точка единицы дистанции.
				
				RaycastHit hitInfo;
				Vector3 directerVector;
				if (!Physics.Raycast(mGameCam.transform.position, ((Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.position + Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.forward*RayLenght) - mGameCam.transform.position).normalized, out hitInfo, 1000, LayerMask))
				{
					directerVector = Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.position + Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.forward*RayLenght;
				}
				else
				{
					UnitAbstract tempUnitAbstarct = hitInfo.collider.gameObject.GetComponent<UnitAbstract>();
					if(tempUnitAbstarct!=null)
					{
						// The sign turns green over a unit of another team. It turns teal over a
						// unit of the same team or any collider without a UnitAbstract.
						if(tempUnitAbstarct.Team != Unit.Team)
						{
							SignInstanceSprite.color = Color.green;
						}
						else
						{
							SignInstanceSprite.color = new Color(55f/255,170f/255,170f/255);
						}
					}
					else
					{
						SignInstanceSprite.color = new Color(55f/255,170f/255,170f/255);		
					}
					
					// A hit closer to the camera than MinHitDistanceFromCamera keeps the far fixed
					// point as the aim, so the guns do not swing towards nearby objects.
					if(hitInfo.distance<MinHitDistanceFromCamera)
					{
						directerVector = Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.position + Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.forward*RayLenght;
					}
					else
					{
						directerVector = hitInfo.point;
					}
					
					if(T)
					{
						T.position = hitInfo.point;
					}
				}
				
				for(int i=0;i<Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints.Length ; i++)
				{
					Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints[i].LookAt(directerVector);
				}
			}
			else
			{
				// In camera-target mode the start points are not turned, and the sign is placed
				// for a point 1000 units ahead.
				ScreenVector = mGameCam.WorldToViewportPoint(Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.position + Unit.UnitWeapons[WeaponeIndex].WeaponSignForward.forward*1000 ); //Экранная точка единицы дистанции.
			}
			
			// Viewport z > 0 means the point is in front of the camera, and x and y strictly
			// between 0 and 1 mean it is on screen. Otherwise the sign is hidden.
			if(ScreenVector.z > 0 && ScreenVector.x>0 && ScreenVector.x<1 && ScreenVector.y>0 && ScreenVector.y<1 )
			{
				if(!SignInstanceSprite.gameObject.activeSelf)
				{
					SignInstanceSprite.gameObject.SetActive(true);
				}
				
				// Converts the viewport point into the UI camera's world space. z is then set to 0
				// to keep the sign on the UI plane.
				ScreenVector = mUICam.ViewportToWorldPoint(ScreenVector);
				ScreenVector.z = 0;
				
				SignInstance.transform.position = ScreenVector;
				
				SignInstanceSprite.SetDimensions((int)(StarItems[CurrentStarItemIndex].SignSize), (int)(StarItems[CurrentStarItemIndex].SignSize));				
				
			}
			else if(SignInstanceSprite.gameObject.activeSelf)
			{
				SignInstanceSprite.gameObject.SetActive(false);
			}
			
		}
	}
	
	public float TimeBetweenFire = 0.3f;
	public float TimeBetweenClip = 5f;
	public int AmmoInClip = 14;
	public bool FireFromAllStartPoints;
	public UISlider AmmoInClipSlider;
	public UISlider ClipReloadSlider;
	
	
	internal float _CurTimeBeforeReload = 0;	
	internal float _TimeBeforeFire = 0.1f;
	public int _CurAmmoInClip = 14;
	
	internal int _CurWeaponStartPointIndex = 0;
	
	public GameObject WeaponPrefab;
	
	public virtual void Start ()
	{
		Star1 = gameObject.transform.Find("1Star").GetComponent<UISprite>();
		Star2 = gameObject.transform.Find("2Star").GetComponent<UISprite>();
		Star3 = gameObject.transform.Find("3Star").GetComponent<UISprite>();
		
		UICamera tempUICamera = UICamera.FindCameraForLayer(UICameraLayerIndex);
		GameObject tempGameObject = tempUICamera.gameObject;
		
		UIAnchor tempUIAnchor = tempGameObject.GetComponent<UIAnchor>();
		if(tempUIAnchor != null)
		{
			tempGameObject = tempUIAnchor.gameObject;
		}
		
		// The sign copy is parented with zero local position, identity rotation and unit scale, so
		// it starts at its parent's origin.
		SignInstance = (GameObject)Instantiate(Sign);
		Transform tempTrans = SignInstance.transform;
		tempTrans.parent = tempGameObject.transform;
		tempTrans.localPosition = Vector3.zero;
		tempTrans.localRotation = Quaternion.identity;
		tempTrans.localScale = Vector3.one;
		
		SignInstanceSprite = SignInstance.GetComponentInChildren<UISprite>();
		
		// Layer 0 is Unity's Default layer; the camera rendering it is taken as the game camera.
		mGameCam = NGUITools.FindCameraForLayer(0);
		mUICam = NGUITools.FindCameraForLayer(UICameraLayerIndex);
	}
	
	public abstract void OnFire();
}
