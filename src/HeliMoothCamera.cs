using UnityEngine;

/// <summary>
/// The main camera's follow camera: it stands Distance behind its Target, turned by AngleX (about
/// the target's up) and AngleY (up and down), both in radians, and looks at the target's centre
/// shifted by CenterTargetOffset. With RayCast it stays in front of what stands in between.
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

	void LateUpdate () {
		if (Target == null) {
			return;
		}
		AngleX = Mathf.Clamp(AngleX, MinAngleX, MaxAngleX);
		AngleY = Mathf.Clamp(AngleY, MinAngleY, MaxAngleY);
		Vector3 center = Target.position + Target.rotation * CenterTargetOffset;
		Quaternion turn = Quaternion.Euler(AngleY * Mathf.Rad2Deg, Target.eulerAngles.y + AngleX * Mathf.Rad2Deg, 0);
		Vector3 wanted = center - turn * Vector3.forward * Distance;
		if (RayCast) {
			foreach (RaycastHit hit in Physics.RaycastAll(center, (wanted - center).normalized)) {
				if (hit.distance < Vector3.Distance(center, wanted) && !Inside(hit.collider.transform)) {
					wanted = hit.point;
				}
			}
		}
		transform.position = EnabledSmooth ? Vector3.Lerp(transform.position, wanted, AngleLerpAmmount * Time.deltaTime) : wanted;
		transform.LookAt(center);
	}

	/// <summary>True for a collider of the target's own unit.</summary>
	bool Inside (Transform part) {
		Transform top = Target;
		while (top.parent != null) {
			top = top.parent;
		}
		for (; part != null; part = part.parent) {
			if (part == top) {
				return true;
			}
		}
		return false;
	}
}
