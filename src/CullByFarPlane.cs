/*
 * Derives from Photon.MonoBehaviour, but its Start and Update bodies are empty, so it adds no
 * behaviour of its own.
 */
using UnityEngine;

public class CullByFarPlane : Photon.MonoBehaviour {
	
    void Start () 
    {
    }
	
	void Update () 
	{
    }
}
