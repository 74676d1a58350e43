/*
 * Lowers timer by the frame time on each Update and destroys its GameObject immediately once it
 * drops below zero.
 */
using UnityEngine;

public class LocalTimerDestroy : MonoBehaviour 
{
	public float timer = 10.0f;
	void Start () 
	{
	}
	void Update () 
	{
		this.timer -= Time.deltaTime;
		if(this.timer < 0.0f)
		{		
			DestroyImmediate(this.gameObject);
		}
	}
}
