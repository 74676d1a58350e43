// Stand-ins for the engine maker's sample scripts (standard assets): the planar reflection, the
// water base and the character shadow. Nothing is rendered: each records what the game's scripts
// hand it.
using UnityEngine;

/// <summary>What the water scripts keep of the tile being rendered: the tile and the camera.</summary>
public abstract class WaterTileReceiver : MonoBehaviour
{
	public Transform LastTile;
	public Camera LastCamera;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		LastTile = tr;
		LastCamera = currentCam;
	}
}

public class PlanarReflection : WaterTileReceiver
{
}

public class WaterBase : WaterTileReceiver
{
}

/// <summary>Casts its target's shadow; here it only keeps the target.</summary>
public class CharacterShadow : MonoBehaviour
{
	public GameObject target;
}
