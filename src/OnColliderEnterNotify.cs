using UnityEngine;

/// <summary>
/// Sits on a collider that belongs to another object: hits on it count for SendNotifyTo.
/// </summary>
public class OnColliderEnterNotify : MonoBehaviour {
	public GameObject SendNotifyTo;
}
