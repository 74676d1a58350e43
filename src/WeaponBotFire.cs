/*
 * Runs a bot weapon on the owning client only. Each frame it works out Ready, fires while pressed,
 * counts down the reload and shot timers, and refills the clip when a reload ends. Each shot uses
 * one round, announces itself to all clients by RPC, and network-spawns bullets with random
 * spread, tagged with the unit's team and view ID.
 */
using UnityEngine;

public class WeaponBotFire: Photon.MonoBehaviour {
	public GameObject WeaponPrefab;
	public bool		Ready;
	public float TimeBetweenFireRandom=0.2f; 
	public float TimeBetweenClipRandom=0.2f; 

	public float 	Accuracy=5;
	public float 	TimeBetweenFire=0.3f;
	public float 	TimeBetweenClip=5F;
	public bool		pressed;
	public int 		AmmoInClip=14;
	public int 		WeaponeIndex=0;
	public UnitAbstract Unit;
	public bool FireFromAllStartPoints=false;

	/// <summary>
	/// _TimeBeforeFire is the countdown to the next allowed shot, and 0 means a shot can be fired;
	/// _CurTimeBeforeReload is the countdown of a running reload.
	/// </summary>
	internal float 	_TimeBeforeFire=0.1f;
	internal int 	_CurAmmoInClip=14;
	internal float 	_CurTimeBeforeReload=0;
	internal int	_CurWeaponStartPointIndex=0;

	public void Update() {
		if(photonView.isMine){
			if ((_TimeBeforeFire==0) && Unit.IsLive && (_CurAmmoInClip>0)){
				Ready=true;
			}else{
				Ready=false;	
			}
			
			
			if(pressed){
				
				OnFire();
			}
			
			
			if (_CurTimeBeforeReload>0){
				_CurTimeBeforeReload-=Time.deltaTime;
			}
			// A timer that has dropped below zero marks the end of a reload: with 0.01 left and a
			// deltaTime of 0.02, it clamps to 0 and the clip refills.
			if (_CurTimeBeforeReload<0){
				_CurTimeBeforeReload=0;
				_CurAmmoInClip=AmmoInClip;
			}
			// An empty clip with no reload running starts one. Because Start empties the clip, a
			// bot first waits a full TimeBetweenClip before its first shot.
			if((_CurAmmoInClip==0)&&(_CurTimeBeforeReload==0)){
				_CurTimeBeforeReload=TimeBetweenClip;
			}
			
			
			
			if (_TimeBeforeFire>0){
				_TimeBeforeFire-=Time.deltaTime;
				
			}
			if (_TimeBeforeFire<=0){
				_TimeBeforeFire=0;
			}
		}
	}
		

	public void Start() {
		_CurAmmoInClip=0;
		// Each bot shifts its timings once at start. For example, 0.3 ± 0.2 gives a fire interval
		// between 0.1 and 0.5 seconds.
		TimeBetweenFire+=Random.Range(-TimeBetweenFireRandom, TimeBetweenFireRandom);
		TimeBetweenClip+=Random.Range(-TimeBetweenClipRandom, TimeBetweenClipRandom);
	}

	public void OnFire(){

		if ((_TimeBeforeFire==0) && Unit.IsLive && (_CurAmmoInClip>0)){

			_TimeBeforeFire+=TimeBetweenFire;
			_CurAmmoInClip--; 
			Unit.photonView.RPC("OnFire",PhotonTargets.All, new object[]{WeaponeIndex,Unit.photonView.viewID});//RPC   FIRE
			if(FireFromAllStartPoints){
				//Create all bullets

				foreach(Transform WeaponStartPoint in Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints) {
					// Each bullet is pitched and then yawed by separate random angles within
					// ±Accuracy degrees of the start point's rotation.
					GameObject bullet = PhotonNetwork.Instantiate(WeaponPrefab.name,
					                                              WeaponStartPoint.position, WeaponStartPoint.rotation*Quaternion.AngleAxis(Random.Range(-Accuracy,Accuracy),Vector3.right)*Quaternion.AngleAxis(Random.Range(-Accuracy,Accuracy),Vector3.up), 
					                                              0);
					MoveWithRaycast bulletControl = bullet.GetComponent<MoveWithRaycast>();
					bulletControl.Team = Unit.Team;
					bulletControl.SenderUnitViewID=Unit.photonView.viewID;
					bulletControl = null;
				}
			}else{

				GameObject bullet = PhotonNetwork.Instantiate(WeaponPrefab.name,
				                                              Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints[_CurWeaponStartPointIndex].position, Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints[_CurWeaponStartPointIndex].rotation*Quaternion.AngleAxis(Random.Range(-Accuracy,Accuracy),Vector3.right)*Quaternion.AngleAxis(Random.Range(-Accuracy,Accuracy),Vector3.up), 
				                                              0);
				MoveWithRaycast bulletControl = bullet.GetComponent<MoveWithRaycast>();
				bulletControl.Team = Unit.Team;
				bulletControl.SenderUnitViewID=Unit.photonView.viewID; 
				bulletControl = null;
				// With several start points, single shots cycle through them in order and wrap to
				// index 0 after the last one.
				if(Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints.Length>1){
					if(Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints.Length-1==_CurWeaponStartPointIndex){
						_CurWeaponStartPointIndex=0;
					}else{
						_CurWeaponStartPointIndex++;
					}
				}
			}
		}
	}

}
