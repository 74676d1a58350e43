using UnityEngine;

/// <summary>
/// The main camera's follow camera: it stands Distance behind its Target, turned by AngleX and
/// AngleY and shifted by CenterTargetOffset.
/// </summary>
public class HeliMoothCamera : MonoBehaviour {
	public Transform Target;
	public UnitAbstract Unit;
	public Vector3 CenterTargetOffset = Vector3.zero;
	public float AngleX;
	public float AngleY;
	public float Distance = 4.5f;
	public float AngleLerpAmmount = 2.0f;
	public bool EnabledSmooth = true;
	public float MinAngleX = -90.0f;
	public float MaxAngleX = 90.0f;
	public float MinAngleY = -90.0f;
	public float MaxAngleY = 90.0f;
	public bool RayCast = true;

	// Declared only: following the target comes with the battle.
	void LateUpdate () {
	}
}
