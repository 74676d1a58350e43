/*
 * A player weapon built on WeaponAbstract. OnPress tracks whether the fire control is held, and
 * each LateUpdate, after the base update, tries a shot while it is. A shot needs a zero cooldown,
 * a live unit and ammo in the clip. It uses the spread of the current StarItems entry and
 * network-spawns bullets tagged with team, sender view ID and weapon index.
 */
using UnityEngine;

public class WeaponFire:WeaponAbstract {

	public bool	pressed;

	// Update is called once per frame
	public override void LateUpdate () {
		base.LateUpdate ();
		if(pressed){
			
			OnFire();

		}

	}
	
	/// <summary>
	/// Called with the press and release of the fire control. While the flag stays true, LateUpdate
	/// tries to fire every frame and the cooldown sets the rate.
	/// </summary>
	public void OnPress(bool IsDown){
		if (IsDown){
			pressed=true;
		}else{
			pressed=false;	
		}
	}
	public override void OnFire(){

		if ((_TimeBeforeFire==0) && Unit.IsLive && (_CurAmmoInClip>0)){

			_TimeBeforeFire+=TimeBetweenFire;
			_CurAmmoInClip--; 
			// The fire RPC is sent only for weapons with NeedSendOnFireEvent set; bullets are
			// spawned either way.
			if(Unit.UnitWeapons[WeaponeIndex].NeedSendOnFireEvent){
				Unit.photonView.RPC("OnFire",PhotonTargets.All, new object[]{WeaponeIndex,Unit.photonView.viewID});//RPC   FIRE
			}
			float Accuracy = StarItems[CurrentStarItemIndex].Accuracy;
			if(FireFromAllStartPoints){
				//Create all bullets
				
				foreach(Transform WeaponStartPoint in Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints) {
					// Random.Range(0, 2A) - A gives a spread of ±A, so an Accuracy of 3 gives
					// pitch and yaw offsets from -3 to 3 degrees.
					GameObject bullet = PhotonNetwork.Instantiate(WeaponPrefab.name,
					                                              WeaponStartPoint.position, WeaponStartPoint.rotation*Quaternion.AngleAxis(Random.Range(0,Accuracy*2)-Accuracy,Vector3.right)*Quaternion.AngleAxis(Random.Range(0,Accuracy*2)-Accuracy,Vector3.up), 
					                                              0);
					bullet.GetComponent<MoveWithRaycast>().Team = Unit.Team;
					bullet.GetComponent<MoveWithRaycast>().SenderUnitViewID=Unit.photonView.viewID; 
					bullet.GetComponent<MoveWithRaycast>().WeaponIndex=WeaponeIndex;

				}
				
			}else{
				
				GameObject bullet = PhotonNetwork.Instantiate(WeaponPrefab.name,
				                                              Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints[_CurWeaponStartPointIndex].position, Unit.UnitWeapons[WeaponeIndex].WeaponStartPoints[_CurWeaponStartPointIndex].rotation*Quaternion.AngleAxis(Random.Range(0,Accuracy*2)-Accuracy,Vector3.right)*Quaternion.AngleAxis(Random.Range(0,Accuracy*2)-Accuracy,Vector3.up), 
				                                              0);
				bullet.GetComponent<MoveWithRaycast>().Team = Unit.Team;
				bullet.GetComponent<MoveWithRaycast>().SenderUnitViewID=Unit.photonView.viewID; 
				bullet.GetComponent<MoveWithRaycast>().WeaponIndex=WeaponeIndex;
				// Single shots rotate through the start points and wrap after the last one.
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
