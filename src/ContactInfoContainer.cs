/*
 * Holds a ContactInfo set in the inspector whose ContactPower starts at 100.
 */
using UnityEngine;

public class ContactInfoContainer : MonoBehaviour {
	
	public HealthManagerContactBaseClass.ContactInfo Info = new HealthManagerContactBaseClass.ContactInfo
	{
		ContactPower=100
	};
}
