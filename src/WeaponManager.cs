/*
 * Holds three serialized weapon slot structs, with the first marked active, plus an ActiveWeapon
 * number; Start and Update do nothing.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour {
	public Weapon WeaponOne= new Weapon(){ActiveWeapon=true,Enabled=true,LeftWeapon=true};
	public Weapon WeaponTwo= new Weapon(){Enabled=true,LeftWeapon=true};
	public Weapon WeaponFree= new Weapon(){Enabled=true,LeftWeapon=true};
	public int ActiveWeapon=1;
	public struct Weapon{
		public GameObject WeaponPrefab;
		public bool LeftWeapon;
		public bool Enabled;
		public bool ActiveWeapon;
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
