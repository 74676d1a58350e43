using UnityEngine;

/// <summary>
/// One model on the hangar stand: the object the camera circles and its index in the shop.
/// </summary>
public class HangarModel : MonoBehaviour {
	public GameObject CenterGameObjectLink;
	public int IndexInShop;
}
