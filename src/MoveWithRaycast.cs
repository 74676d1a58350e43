/*
 * Moves a projectile every frame. On the owning client, it casts a ray over the distance covered
 * since the last frame to find objects tagged in Tags. A hit spawns a networked decal. A hit on a
 * non-WC target can also damage a unit on another team, after which the owner removes the
 * projectile and its buffered RPCs.
 */
using UnityEngine;

public class MoveWithRaycast : Photon.MonoBehaviour
{
	public int WeaponIndex;
	public float SpeedX;
	public float SpeedY;
	public float SpeedZ;
	public GameObject createThis;
	private bool Contacted;
	private Vector3 LastPosition;
	/// <summary>
	/// True moves along the object's own axes; false moves along world axes.
	/// </summary>
	public bool local = true;
	
	public float MinDamage = 100;
	public float MaxDamage = 150;
	public int Team = -1;
	public int SenderUnitViewID = -1;
	
	public string[] Tags =  new string[]{ "WC", "BotWC" };
	
	void OnEnterWeaponContect(Vector3 point, Vector3 normal, GameObject Enemy)
	{
		Contacted = true;
		
		//Создание контактирующего объекта на позиции контакта
		GameObject newDecal = PhotonNetwork.Instantiate(createThis.name, point, Quaternion.FromToRotation(Vector3.forward, normal), 0);
		newDecal.transform.parent = null;
		
		// A hit on a WC-tagged object only leaves a decal, and the projectile is not removed on
		// that path.
		if (Enemy.tag != "WC")
		{
			//Считается ранение объектов типа GameObject
			UnitAbstract enemyGame = Enemy.GetComponent<UnitAbstract>();
			// A collider without UnitAbstract can forward the hit to a unit through
			// OnColliderEnterNotify.SendNotifyTo.
			if (enemyGame == null)
				if (Enemy.GetComponent<OnColliderEnterNotify>() != null) 
					enemyGame = Enemy.GetComponent<OnColliderEnterNotify>().SendNotifyTo.GetComponent<UnitAbstract>();
			
			if (enemyGame != null) {
				if (enemyGame.IsLive) {
					if (enemyGame.Team != Team)
					{
						int damage = (int)UnityEngine.Random.Range(MinDamage, MaxDamage);
						// For example, with MinDamage 100, MaxDamage 150 and CurLivePoints 80, any
						// roll gives 81.
						if (damage > (int)enemyGame.CurLivePoints) damage = (int)enemyGame.CurLivePoints + 1;
						
						// The master client hitting a scene-owned target applies damage locally
						// only. Otherwise damage is applied locally and also sent by RPC, to the
						// master client for scene objects or to the target's owner.
						if (enemyGame.photonView.isSceneView && PhotonNetwork.player.isMasterClient)
						{
						enemyGame.GetDamage (damage,
						    				 enemyGame.photonView.viewID, 
							 				 enemyGame.photonView.isSceneView ? -1 : enemyGame.photonView.owner.ID, 
							 				 PhotonView.Find(SenderUnitViewID).isSceneView ? -1 : photonView.owner.ID, 
							 				 SenderUnitViewID,
							 				 WeaponIndex
							 			   );
						}
						else
						{
						enemyGame.GetDamage (damage,
						    				 enemyGame.photonView.viewID, 
							 				 enemyGame.photonView.isSceneView ? -1 : enemyGame.photonView.owner.ID, 
							 				 PhotonView.Find(SenderUnitViewID).isSceneView ? -1 : photonView.owner.ID, 
							 				 SenderUnitViewID,
							 				 WeaponIndex
							 			   );
						
						enemyGame.photonView.RPC("GetDamage",
					   	 						 enemyGame.photonView.isSceneView ? PhotonNetwork.masterClient : enemyGame.photonView.owner,
						 						 new object[]
													{
														damage,
						    				 			enemyGame.photonView.viewID, 
							 				 			enemyGame.photonView.isSceneView ? -1 : enemyGame.photonView.owner.ID, 
							 				 			PhotonView.Find(SenderUnitViewID).isSceneView ? -1 : photonView.owner.ID, 
							 				 			SenderUnitViewID,
							 				 			WeaponIndex
													}
												);
						}
						
					}
					else
					{
						// A same-team hit reports friendly fire only when the shooter's view is
						// not a scene object.
						if (!PhotonView.Find(SenderUnitViewID).isSceneView) 
						{
							//Friendly Fire
							Object.FindObjectOfType<StartScript>().FriendlyFire();
						}
					}
				}
			}
			
			if (photonView.isMine)
			{
	            PhotonNetwork.RemoveRPCs(this.photonView);	
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
	
	void Start()
	{
		LastPosition = transform.position;
	}
	
	void Update()
    {
		if (local)
			transform.Translate( new Vector3(SpeedX, SpeedY, SpeedZ) * Time.deltaTime);
		else
			transform.Translate( new Vector3(SpeedX, SpeedY, SpeedZ) * Time.deltaTime, Space.World);
		
		if (photonView.isMine)
		{
			RaycastHit hit = new RaycastHit();
			// Casts from the last position toward the current one over the distance moved, so
			// colliders between the two frame positions are found even at high speed.
			if (Physics.Raycast(LastPosition, (transform.position - LastPosition).normalized, out hit, Vector3.Distance(LastPosition, transform.position)))
			{
				string hitTag = hit.collider.gameObject.tag;
				if (!Contacted)
					for (int i=0; i < Tags.Length; i++)
					{
						string tag = Tags[i];
						if (hitTag == tag && !Contacted)
						{
							OnEnterWeaponContect(hit.point, hit.normal, hit.collider.gameObject);
						}
					}
			}
			else	
			{
				// If the forward cast finds nothing, it casts back along the same segment from the
				// current position.
				if (Physics.Raycast(transform.position, (LastPosition - transform.position).normalized, out hit, Vector3.Distance(LastPosition, transform.position)))
				{
					string hitTag = hit.collider.gameObject.tag;
					if (!Contacted)
						for (int i=0; i < Tags.Length; i++)
						{
							string tag = Tags[i];
							if (hitTag == tag && !Contacted)
							{
								OnEnterWeaponContect(hit.point, hit.normal, hit.collider.gameObject);
							}
						}
				}
			}
		}
		
		// Stored after the checks, so the next frame's ray covers exactly that frame's movement.
		LastPosition = transform.position;
	}
}
