/*
 * Turns this networked object into a network-spawned decal and removes it when it collides with an
 * object tagged Tags. Only the owning client reacts. OnCollisionEnter filters the contacts and
 * calls OnEnterWeaponContect at most once.
 */
using UnityEngine;

public class CollizionDetector : MonoBehaviour 
{
	public GameObject createThis;
	public string Tags;
	/// <summary>
	/// Set before spawning, so later contacts in this callback or in later ones are ignored.
	/// </summary>
	private bool Contacted;
	
	void OnEnterWeaponContect(Vector3 point, Vector3 normal)
	{
		Contacted = true;
		
		//Создание контактирующего объекта на позиции контакта
		GameObject newDecal = PhotonNetwork.Instantiate(createThis.name, point, Quaternion.FromToRotation(Vector3.forward, normal), 0);
		newDecal.transform.parent = null;
		
		//Удаление объектов контакта
		Destroy( gameObject.rigidbody );
		PhotonNetwork.Destroy(gameObject);
	}
	
	
	void OnCollisionEnter(Collision collision)
	{
		if (!Contacted && GetComponent<PhotonView>().isMine)
		{
			foreach (ContactPoint contact in collision.contacts) 
			{
				if (contact.otherCollider.tag == Tags && !Contacted)
				{
					if ( contact.otherCollider.GetComponent<PhotonView>() != null )
					{
						// A contact whose collider has a PhotonView owned by the same player is
						// skipped. A tagged collider with no PhotonView always triggers.
						if ( contact.otherCollider.GetComponent<PhotonView>().owner != GetComponent<PhotonView>().owner )
						{
							OnEnterWeaponContect(collision.contacts[0].point, collision.contacts[0].normal);
						}
					}
					else
					{
						OnEnterWeaponContect(collision.contacts[0].point, collision.contacts[0].normal);
					}
				}
			}
		}
    }
}
