using UnityEngine;

/// <summary>
/// The list that holds the battle buttons of the server list.
/// </summary>
public class NetworkGamesList : MonoBehaviour {
}
