/*
 * Base class for networked units, holding health, team, weapons, camera settings and the death
 * sequence. Awake registers human-controlled units in the level's red or blue player list. Bots
 * register themselves from Update through ChecknAddtoBotsList. Damage arrives through the
 * GetDamage RPC. When health reaches zero, the owner broadcasts UnitDestroyed as a buffered RPC,
 * and every client uses it to update kill statistics and the kill feed before DeadAction switches
 * the unit to its dead state. DestroyUnitGameObject is a separate teardown that spawns leftover
 * effects and removes the object from the network.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(PhotonView))]
public abstract class UnitAbstract : Photon.MonoBehaviour
{
	
		private bool Checked = false;
		public bool CastShadow = true;
		/// <summary>
		/// Mask covering every layer except 14.
		/// </summary>
		public int LayerMask = ~(1<<14);
		public StateEffect[] OnDeadUnit_AddThis;
		/// <summary>
		/// Negative values disable the timer. DeadAction attaches the self-destroy component for
		/// any value above -1, including 0.
		/// </summary>
		public float OnDeadUnit_SetSelfDestroyTimer = -1.0f;
		public GameObject[] OnDeadUnit_DisableThisUnitModelParts;
		public StateEffect[] OnDestroyGameObjectAddThis;
		
		public UnitTypes UnitType;
		
	public string UnitName = "T-80";

	public ObzorOptionsStuct ObzorOprions;
	
	public ThisUnitRadarOptionsStuct ThisUnitRadarOptions;
	
	public UnitCameraSetting[] UnitCamerasSettings;
	public UnitCameraSetting UnitDeadCameraSettings;

	public int CurrentCameraIndex = 0;
	

	public UnitWeaponStruct[] UnitWeapons;
	
	
	public GameObject CameraSigh; 
	public GameObject CameraSignInstance; 
	public UISprite CameraSignInstanceSprite;
	public int CameraSignCameraLayerIndex = 8;
	
	public Camera mGameCam;
	public Camera mUICam;
	
	
	public FlagScript FlagAction;
	public StartScript StartScript;
	
	
	private bool _Islive = true;
	/// <summary>
	/// Cleared by DeadAction on the owning client. GetDamage ignores damage and score once it is
	/// false.
	/// </summary>
	public bool IsLive = true;
	
	public float MaxLivePoints = 255;
	/// <summary>
	/// Counts down by the Damage passed to GetDamage. Death is triggered at 0 or below.
	/// </summary>
	public float CurLivePoints = 255;
	
	/// <summary>
	/// 0 selects the red lists and tags and 1 the blue ones. Players get it from the owner's Team
	/// property in Awake. A bot with any other value enters no team list.
	/// </summary>
	public int Team = -1;
	
	
	public Vector3 ForwardVector = Vector3.forward;
	

	internal UILabel LiveLabel;
	internal UISlider LiveProgressBar;
	
	public LevelHelper.BotRespawnItem BotRespawnItemRef;
	
	
	public bool IsBot = false;
	
	
	/// <summary>
	/// Integer divisor for score: GetDamage awards Damage/XPdevider rounded down. With 100, a hit
	/// of 250 gives 2 and a hit of 99 gives 0.
	/// </summary>
	public int XPdevider = 100;
	
	
	public abstract void ChangeViewClick();
	public abstract void SetupCamera();
	public abstract void SetupControls();
	
	public abstract void OnFire(int WeaponIndex, int FireUnitViewID);
	
	
	public float LeftHorizontalAxis = 0;
	public float LeftVericalAxis = 0;
	
	/// <summary>
	/// BotController writes this pair for bots, always clamped to [-1, 1].
	/// </summary>
	public float RightVericalAxis = 0;
	public float RightHorizontalAxis=0;
	
	public GameObject WeaponeForward;
	/// <summary>
	/// The point BotController aims at and ray-casts toward.
	/// </summary>
	public GameObject TargetPoint;
	
	
	
	public enum DestroyBy
	{
		SelfDestroyed,
		Killed,
		Leave
	}
	
	/// <summary>
	/// Every client gets this buffered call, so the view ID check stops other units from reacting.
	/// A scene object with instantiationId below 1 is destroyed locally on each client. Otherwise
	/// only the owner clears its buffered RPCs and network-destroys it.
	/// </summary>
	[RPC] public virtual void DestroyUnitIfScenaObject(int ViewID)
	{
		if(ViewID==photonView.viewID)
		{
			if(this.GetComponent<CustomIcon>()!=null && this.GetComponent<CustomIcon>().SignInstance!=null && this.GetComponent<CustomIcon>().SignInstance.gameObject!=null)
			{
				NGUITools.Destroy(this.GetComponent<CustomIcon>().SignInstance.gameObject);
			}
			if (photonView.isSceneView && photonView.instantiationId<1) Destroy(this.gameObject);
			else if(photonView.isMine)
			{
				
				PhotonNetwork.RemoveRPCs(photonView);
				PhotonNetwork.Destroy(this.gameObject);
			}
		}
	}
	
	[RPC] public virtual void GetDamage(int Damage, int DemagedUnitViewID,int DemagedPlayID,int KillerUnitOwnerID,int KillerUnitViewID,int WeaponIndex)
	{
		// Score pop-up for the local player when its own non-scene unit hit a still-living unit.
		// This check does not look at DemagedUnitViewID.
		if(KillerUnitOwnerID==PhotonNetwork.player.ID && !PhotonView.Find(KillerUnitViewID).isSceneView && this.IsLive==true){
			
			GlobalScript.RoundScores +=Damage/XPdevider;
			this.StartScript.AddScore.text = "+" + ( Damage/XPdevider).ToString();
			this.StartScript.AddScoreTweener.ResetToBeginning();
			this.StartScript.AddScoreTweener.PlayForward();
		}
		
		// Only the unit whose view matches takes the damage, and only while it is alive.
		if (DemagedUnitViewID == photonView.viewID && this.IsLive==true)
		{
			
			CurLivePoints-=Damage;
			if (CurLivePoints<=0 )
			{
				
				
				// For non-scene victims, the death screen names the killer. A scene killer is
				// shown by UnitName with an empty flag. A player killer is shown by nickname, with
				// the flag taken from its REG custom property.
				if(!photonView.isSceneView)
				{
					
					StartScript.LastKillerAbstractUnit = PhotonView.Find(KillerUnitViewID).gameObject.GetComponent<UnitAbstract>();
					if (PhotonView.Find(KillerUnitViewID).isSceneView){
						
						StartScript.DeadCameraLabel.text = StartScript.LastKillerAbstractUnit.UnitName;
						StartScript.DeadCameraFlag.spriteName = string.Empty;
					}else {
						
						PhotonPlayer KillerUnitOwner = PhotonPlayer.Find(KillerUnitOwnerID);
						StartScript.DeadCameraLabel.text = KillerUnitOwner.name;
						StartScript.DeadCameraFlag.spriteName = (string)KillerUnitOwner.customProperties["REG"];
					}
				}
				
				if (photonView.isMine){
					
					// Only the owner announces the death, buffered so later joiners replay it. An
					// unowned view sends -1 as its owner ID.
					photonView.RPC("UnitDestroyed", PhotonTargets.AllBuffered, photonView.owner==null?-1:photonView.owner.ID,KillerUnitOwnerID, (int)DestroyBy.Killed, DemagedUnitViewID, KillerUnitViewID, WeaponIndex);
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Owner-only teardown. It first network-destroys dead-state effects flagged NeedRemovePhoton,
	/// then spawns the destroy effects, then removes the unit. Bots spawn effects as room scene
	/// objects, players as their own network objects. Parenting snaps each instance onto its
	/// anchor's position. A non-scene unit is network-destroyed directly. A scene unit is removed
	/// through a buffered DestroyUnitIfScenaObject call to all clients.
	/// </summary>
	public void DestroyUnitGameObject()
	{
		if(photonView.isMine  )
		{
			for(int i=0;i<this.OnDeadUnit_AddThis.Length;i++)
			{
				StateEffect OnDeadUnitAddthis = this.OnDeadUnit_AddThis[i];
				// Reads CreateThisInstance from the array, which DeadAction fills in by writing
				// back into the array.
				if(OnDeadUnitAddthis.NeedRemovePhoton) if(OnDeadUnitAddthis.CreateThisInstance!=null && photonView.isMine)PhotonNetwork.Destroy(OnDeadUnitAddthis.CreateThisInstance.GetPhotonView());
			}
			
			
			if(this.IsBot==true){
				for(int i=0;i<this.OnDestroyGameObjectAddThis.Length;i++)
				{
					StateEffect OnDestroyGameObjectAddThisItem= this.OnDestroyGameObjectAddThis[i];
					OnDestroyGameObjectAddThisItem.CreateThisInstance = PhotonNetwork.InstantiateSceneObject(OnDestroyGameObjectAddThisItem.CreateThis.name, OnDestroyGameObjectAddThisItem.OnThisTransform.position, OnDestroyGameObjectAddThisItem.OnThisTransform.rotation, 0, null);
					if(OnDestroyGameObjectAddThisItem.SetParentToThisTransform)
					{
						OnDestroyGameObjectAddThisItem.CreateThisInstance.transform.parent = OnDestroyGameObjectAddThisItem.OnThisTransform;
						OnDestroyGameObjectAddThisItem.CreateThisInstance.transform.localPosition = Vector3.zero;
					}
				}
			} else {
				
				for(int i=0;i<this.OnDestroyGameObjectAddThis.Length;i++)
				{
					StateEffect OnDestroyGameObjectAddThisItem = this.OnDestroyGameObjectAddThis[i];
					OnDestroyGameObjectAddThisItem.CreateThisInstance = PhotonNetwork.Instantiate(OnDestroyGameObjectAddThisItem.CreateThis.name, OnDestroyGameObjectAddThisItem.OnThisTransform.position, OnDestroyGameObjectAddThisItem.OnThisTransform.rotation, 0);
					if(OnDestroyGameObjectAddThisItem.SetParentToThisTransform){
						OnDestroyGameObjectAddThisItem.CreateThisInstance.transform.parent = OnDestroyGameObjectAddThisItem.OnThisTransform;
						OnDestroyGameObjectAddThisItem.CreateThisInstance.transform.localPosition =Vector3.zero;
					}
				}
				
			}
			
			
			if(!photonView.isSceneView && photonView.isMine)PhotonNetwork.Destroy(photonView.gameObject);
			else
			{
				photonView.RPC("DestroyUnitIfScenaObject", PhotonTargets.AllBuffered, photonView.viewID);
				
			}
			
			
		}
	}
	
	/// <summary>
	/// Runs on every client, so each one decides from its own side whether it was the killer, the
	/// victim or a bystander. It stops early if StartScript was never found.
	/// </summary>
	[RPC] public virtual void UnitDestroyed(int DestroyedUbitOwnerActorID, int WeaponOwnerActorID, int DestroyBy,int DamagedUnitViewID,  int KillerUnitViewID, int WeaponIndex)
	{
		if (StartScript == null){
			Debug.Log ("StartScript is Null");
			return;
		}
		PhotonView PhotonViewDamagedUnit = PhotonView.Find (DamagedUnitViewID);
		PhotonPlayer CurPlayer = PhotonNetwork.player;
		if(DamagedUnitViewID == photonView.viewID){
			StartScript.UnitDestroyed(DestroyedUbitOwnerActorID,WeaponOwnerActorID, DestroyBy, DamagedUnitViewID, KillerUnitViewID, WeaponIndex);
		
		}
		// Killer branch: the local player owned the weapon, and the killing unit is neither a bot
		// nor a scene object. The local unit's button for WeaponIndex gets a star, and one counter
		// chosen by the victim's UnitType goes up.
		if (PhotonPlayer.Find (WeaponOwnerActorID) == CurPlayer 
			&& DamagedUnitViewID == photonView.viewID 
			&& !PhotonView.Find (KillerUnitViewID).gameObject.GetComponent<UnitAbstract> ().IsBot 
			&& !PhotonView.Find (KillerUnitViewID).isSceneView) 
		{
			
			if (this.StartScript.LocalPlayer && this.StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitWeapons[WeaponIndex].ButtonInstance)
				this.StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitWeapons[WeaponIndex].ButtonInstance.GetComponent<WeaponAbstract>().AddStar();
			
			
			if (UnitType == UnitTypes.Helicopter) GlobalScript.HeliKilledCounter++;
			else if(UnitType == UnitTypes.Support) GlobalScript.SupportKilledCounter++;
			else if(UnitType == UnitTypes.Tank) GlobalScript.TankKilledCounter++;
			else if(UnitType == UnitTypes.Target) GlobalScript.TargetsKilledCounter++;
		}else
		if (PhotonPlayer.Find (DestroyedUbitOwnerActorID)==PhotonNetwork.player && 
			!PhotonViewDamagedUnit.isSceneView && 
			!PhotonViewDamagedUnit.gameObject.GetComponent<UnitAbstract>().IsBot && 
			DamagedUnitViewID == photonView.viewID) 
		{

			GlobalScript.MyDepthCounter++;
			StartScript.LevelHelper.CurPingInterval = StartScript.LevelHelper.PingInterval;

		}
		
		string UnitOwnerTeamColorOpenTag = "";					
		string UnitOwnerTeamColorCloseTag = "";
		string OwnerUnitName = "";

		// Victim name and tag: bots and scene objects use UnitName and Team, players use their
		// nickname and Team custom property. The property is unboxed as byte, so it must be stored
		// as a byte. Teams other than 0 and 1 get no colour tags.
		if (PhotonViewDamagedUnit.isSceneView || PhotonViewDamagedUnit.gameObject.GetComponent<UnitAbstract>().IsBot){	
			UnitAbstract DamagedUnit = PhotonViewDamagedUnit.gameObject.GetComponent<UnitAbstract>();
			if(DamagedUnit) {	
				OwnerUnitName = DamagedUnit.UnitName;
				if (DamagedUnit.Team == 0){
					UnitOwnerTeamColorOpenTag = "[bd5151]";
					UnitOwnerTeamColorCloseTag= "[-]";
				}
				else if(DamagedUnit.Team == 1){
					UnitOwnerTeamColorOpenTag = "[308BF4]";
					UnitOwnerTeamColorCloseTag= "[-]";
				}
			}
			
		} else
		{	
			PhotonPlayer DamagedUnitOwner = PhotonPlayer.Find(DestroyedUbitOwnerActorID);
			if((byte)DamagedUnitOwner.customProperties["Team"]==0) {
				
				
				UnitOwnerTeamColorOpenTag = "[bd5151]";
				UnitOwnerTeamColorCloseTag= "[-]";
			}
			else if((byte)DamagedUnitOwner.customProperties["Team"]==1){
				
				UnitOwnerTeamColorOpenTag = "[308BF4]";
				UnitOwnerTeamColorCloseTag= "[-]";
			}
			
			OwnerUnitName = DamagedUnitOwner.name;	
		}

		PhotonView PhotonViewKillerUnit = PhotonView.Find(KillerUnitViewID);
		string KillerOwnerTeamColorOpenTag = "";
		string KillerOwnerTeamColorCloseTag = "";
		string KillerOwnerName = "";

		// Killer naming follows the same rules. If neither the killer view nor the weapon owner is
		// found, the name stays empty.
		if (PhotonViewKillerUnit != null && (PhotonViewKillerUnit.isSceneView || PhotonViewKillerUnit.gameObject.GetComponent<UnitAbstract>().IsBot)){
			UnitAbstract KillerUnit = PhotonViewKillerUnit.gameObject.GetComponent<UnitAbstract>();
			if(KillerUnit){
				KillerOwnerName = KillerUnit.UnitName;
				if (KillerUnit.Team == 0) {
					KillerOwnerTeamColorOpenTag= "[bd5151]";
					KillerOwnerTeamColorCloseTag= "[-]";
				}
				else if(KillerUnit.Team == 1) { 
					KillerOwnerTeamColorOpenTag= "[308BF4]";
					KillerOwnerTeamColorCloseTag= "[-]";
				}
			}
			
		} else if (PhotonPlayer.Find(WeaponOwnerActorID) != null) {
			PhotonPlayer KillerUnitOwner = PhotonPlayer.Find(WeaponOwnerActorID);
			
			if((byte)KillerUnitOwner.customProperties["Team"]==0){		
				KillerOwnerTeamColorOpenTag= "[bd5151]";
				KillerOwnerTeamColorCloseTag= "[-]";
			}
			else if((byte)KillerUnitOwner.customProperties["Team"]==1) {
				
				KillerOwnerTeamColorOpenTag= "[308BF4]";
				KillerOwnerTeamColorCloseTag= "[-]";
			}
			KillerOwnerName = KillerUnitOwner.name;	
		}
		
		
		// Kill-feed line: killer, the localized destroy word, then the victim.
		this.StartScript.StatusLinesStack.Push(KillerOwnerTeamColorOpenTag+KillerOwnerName+KillerOwnerTeamColorCloseTag+" "+Localize.Locales["destroy"]+" "+UnitOwnerTeamColorOpenTag+OwnerUnitName+UnitOwnerTeamColorCloseTag);
		
		
		// Only the victim's own component switches to the dead state.
		if(DamagedUnitViewID == photonView.viewID) this.DeadAction();
		
	}
	
	/// <summary>
	/// Switches the unit to its dead state. On the owner, health and IsLive are cleared. For a
	/// human player, the death timer also starts, weapon buttons are removed and the health UI
	/// shows 0 / MaxLivePoints. The owner then network-spawns the dead-state effects at their
	/// anchors and may attach the self-destroy timer. On every client, the unit's icon is removed
	/// and the listed model parts are hidden.
	/// </summary>
	public void DeadAction()
	{
		if(photonView.isMine ){
			IsLive = false;
			CurLivePoints = 0;
			if(!IsBot)
			{
				this.StartScript.CurDeadTimer = 0;
				
				this.StartScript.DeadTimerEnabled = true;
				
				// The child count is read once, and each pass removes child 0 together with its
				// sign, so the loop runs once per button present at the start.
				for(int i = StartScript.WeaponButtonGridGO.transform.childCount, j=0;j<i;j++)
				{
					NGUITools.Destroy(StartScript.WeaponButtonGridGO.transform.GetChild(0).gameObject.GetComponent<WeaponAbstract>().SignInstance.gameObject);
					NGUITools.Destroy(StartScript.WeaponButtonGridGO.transform.GetChild(0).gameObject);
				}
				
				
				CurLivePoints = 0;
				LiveLabel.text = CurLivePoints + " / " + MaxLivePoints;
				LiveProgressBar.value = CurLivePoints / MaxLivePoints;
			}
			
			if(IsBot==true){
				for(int i=0;i<OnDeadUnit_AddThis.Length;i++){
					StateEffect OnDeadUnitAddThisItem = OnDeadUnit_AddThis[i];
					bool SetParent = OnDeadUnitAddThisItem.SetParentToThisTransform;
					Transform CreateTransform = OnDeadUnitAddThisItem.OnThisTransform;
					
					OnDeadUnitAddThisItem.CreateThisInstance = PhotonNetwork.Instantiate(OnDeadUnitAddThisItem.CreateThis.name, CreateTransform.position, CreateTransform.rotation, 0);
					if(SetParent){OnDeadUnitAddThisItem.CreateThisInstance.transform.parent = CreateTransform; OnDeadUnitAddThisItem.CreateThisInstance.transform.localPosition = Vector3.zero;}
					// StateEffect is a struct, so the local variable is a copy. This write-back
					// stores the instance in the array, where DestroyUnitGameObject later finds
					// it.
					OnDeadUnit_AddThis[i].CreateThisInstance = OnDeadUnitAddThisItem.CreateThisInstance;
				}
			} else {
				
				for(int i=0;i<OnDeadUnit_AddThis.Length;i++){
					StateEffect OnDeadUnitAddThisItem = OnDeadUnit_AddThis[i];
					bool SetParent = OnDeadUnitAddThisItem.SetParentToThisTransform;
					Transform CreateTransform = OnDeadUnitAddThisItem.OnThisTransform;
					
					OnDeadUnitAddThisItem.CreateThisInstance = PhotonNetwork.Instantiate(OnDeadUnitAddThisItem.CreateThis.name, CreateTransform.position, CreateTransform.rotation, 0);
					if(SetParent){OnDeadUnitAddThisItem.CreateThisInstance.transform.parent = CreateTransform; OnDeadUnitAddThisItem.CreateThisInstance.transform.localPosition =Vector3.zero;}
					OnDeadUnit_AddThis[i].CreateThisInstance = OnDeadUnitAddThisItem.CreateThisInstance;
				}
			}
			
			if(this.OnDeadUnit_SetSelfDestroyTimer>-1.0f){
				this.gameObject.AddComponent<PhotonDestroyUnitAbstractAfterThis>().destroyTime = OnDeadUnit_SetSelfDestroyTimer;
			}
		}
		if(this.GetComponent<CustomIcon>()!=null && this.GetComponent<CustomIcon>().SignInstance!=null && this.GetComponent<CustomIcon>().SignInstance.gameObject!=null){
			NGUITools.Destroy(this.GetComponent<CustomIcon>().SignInstance.gameObject);
		}
		foreach(GameObject gameobject in this.OnDeadUnit_DisableThisUnitModelParts ){
			gameobject.SetActive(false);
		}
	}
	
	public virtual void Update()
	{
		// Bots retry registration every frame until it succeeds.
		if(IsBot && !Checked)
		{
			ChecknAddtoBotsList();
		}
	}
	
	/// <summary>
	/// Removes this unit from all four bot and target lists, then adds it back by team: team 0 to
	/// RedBots, team 1 to BlueBots. A Target-type bot also goes into RedTargets or BlueTargets.
	/// Checked is set only when an add happens, so a bot on any other team repeats the removal
	/// every frame. Example: a team-1 Target ends up in BlueBots and BlueTargets.
	/// </summary>
	public void ChecknAddtoBotsList()
	{
		if(!Checked)
		{
			if(StartScript.LevelHelper.RedBots.Contains(this)) StartScript.LevelHelper.RedBots.Remove(this);
			if(StartScript.LevelHelper.BlueBots.Contains(this)) StartScript.LevelHelper.BlueBots.Remove(this);
			if(StartScript.LevelHelper.RedTargets.Contains(this)) StartScript.LevelHelper.RedTargets.Remove(this);
			if(StartScript.LevelHelper.BlueTargets.Contains(this)) StartScript.LevelHelper.BlueTargets.Remove(this);
			
			if(IsBot && Team==0 && !StartScript.LevelHelper.RedBots.Contains(this))
			{
				StartScript.LevelHelper.RedBots.Add(this);
				Checked = true;
			}
			else if(IsBot && Team==1 && !StartScript.LevelHelper.BlueBots.Contains(this))
			{
				StartScript.LevelHelper.BlueBots.Add(this);
				Checked = true;
			}
			
			if(UnitType == UnitTypes.Target && IsBot && Team==0 && !StartScript.LevelHelper.RedTargets.Contains(this))
			{
				StartScript.LevelHelper.RedTargets.Add(this);
				Checked = true;
			}
			else if(UnitType == UnitTypes.Target && IsBot && Team==1 && !StartScript.LevelHelper.BlueTargets.Contains(this))
			{
				StartScript.LevelHelper.BlueTargets.Add(this);
				Checked = true;
			}
		}
	}
	
	/// <summary>
	/// Finds StartScript on the GameRoundManager object. Human units need it: they are parented
	/// under its players container and added once to RedPlayers or BluePlayers by the owner's Team
	/// property. Only the owning client sets up the camera and controls.
	/// </summary>
	public virtual void Awake()
	{
		GameObject GameRoundManager = GameObject.Find("GameRoundManager");
		if(GameRoundManager!=null)
		{
			this.StartScript = GameRoundManager.GetComponent<StartScript>();
		}
		if(!IsBot)
		{
			this.transform.parent = StartScript.LinkToPlayersContainer.transform;
			Team = (byte)photonView.owner.customProperties["Team"];
			if(Team==0 && !StartScript.LevelHelper.RedPlayers.Contains(this))
			{
				StartScript.LevelHelper.RedPlayers.Add(this);
			}
			else if(Team==1 && !StartScript.LevelHelper.BluePlayers.Contains(this))
			{
				StartScript.LevelHelper.BluePlayers.Add(this);
			}
			if(photonView.isMine)
			{
				SetupCamera();
				SetupControls();
			}
		}
	}
	
	
	[System.Serializable]
	public struct StateEffect
	{
		public bool NeedRemovePhoton;
		
		public Transform OnThisTransform;
		public bool SetParentToThisTransform;
		public GameObject CreateThis;
		public GameObject CreateThisInstance;
		
	}
	
	public enum UnitTypes
	{
		/// <summary>
		/// Chooses which kill counter UnitDestroyed increments. Target also places bots into the
		/// target lists.
		/// </summary>
		Tank = 0,
		Support = 1,
		Target = 2,
		Helicopter = 3,
	}
	[System.Serializable]
	public class ObzorOptionsStuct
	{
		public float ForwardMaxVisability = 50;
		public float RoundMaxVisability = 10;
	}
	
	[System.Serializable]
	public class ThisUnitRadarOptionsStuct
	{
		public string UnitIcon = "TankIcon";
		public GameObject RadarPrefab;
		public GameObject RadarGO;
		
		public Vector3 UnitMarkOffset = Vector3.zero;
		
		
		public Vector3 ScreenVector;
		public bool CachedVisible = false;
		public bool CachedMiniMapVisibility = false;
		public Camera mGameCam;
		public Camera mUICam;
	}
	
	[System.Serializable]
	public class UnitWeaponStruct
	{
		public bool NeedSendOnFireEvent;
		public Transform WeaponSignForward;
		public GameObject ButtonPrefab;
		/// <summary>
		/// Carries the WeaponAbstract that receives a star for each kill with this weapon.
		/// </summary>
		public GameObject ButtonInstance;
		/// <summary>
		/// BotController aims from the first start point of weapon 0.
		/// </summary>
		public Transform[] WeaponStartPoints;
		public GameObject[] SetActiveOnFire;
	}
	
	[System.Serializable]
	public class UnitCameraSetting
	{
		
		
		public Transform TargetTransform;
		public float AngleY = 0.0F;
		public float AngleX = 0.0F;
		public float FOV;
		
		public float Distance= 4.5f;
		public float AngleLerpAmmount = 2;
		
		public bool EnabledSmooth = true;
		public Vector3 CenterOffset = Vector3.zero;
		
		public float MaxAngleX = 90;
		public float MaxAngleY = 90;
		public float MinAngleX = -90;
		public float MinAngleY = -90;
		
		public bool RayCast = true;
		
		
	}
	
	
}
