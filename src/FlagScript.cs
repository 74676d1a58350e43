using UnityEngine;

/// <summary>
/// A flag a unit can carry.
/// </summary>
public class FlagScript : MonoBehaviour {
}
