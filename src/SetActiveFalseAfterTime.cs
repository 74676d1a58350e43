/*
 * Deactivates its object once more than Timer seconds have passed since it was enabled or
 * ResetTimer was last called.
 */
using UnityEngine;

public class SetActiveFalseAfterTime : MonoBehaviour {
	private float CurTime;
	public float Timer=0.1f;
	private void OnEnable () {
		CurTime=0;
	}
	private void Update () {
		CurTime+=Time.deltaTime;
		if (CurTime>Timer) { 
			gameObject.SetActive(false);
		}
	}
	public void ResetTimer () {
		CurTime=0;
	}
}
