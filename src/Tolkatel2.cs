/*
 * Uses the same speed easing as Tolkatel, but in LateUpdate, and follows the terrain. It keeps yaw
 * in AxisYRot, casts a ray down from far above the target point, snaps the position onto a
 * TerrainCollider hit plus offest, and eases the tilt toward that surface normal.
 */
using UnityEngine;

public class Tolkatel2 : MonoBehaviour 
{

	public float MaxSpeed = 30f;
	public float CurrentSpeed;
	public float NeedSpeed;

	public float AxisYRot;

	public Terrain T;

	private Quaternion curnormal = Quaternion.FromToRotation(Vector3.up, Vector3.up);

	public Vector3 offest;

	void Start() 
	{
	}

	void LateUpdate() 
	{
		if (Input.GetAxis("Vertical") == 0)
		{
			if (Mathf.Abs(CurrentSpeed) > 0.2f)
			{
				CurrentSpeed = Mathf.Lerp(CurrentSpeed, 0f, Time.deltaTime * 2f);
			}
			else
			{
				CurrentSpeed = 0f;
			}
		}
		else
		{
			
			if (Input.GetAxis("Vertical") > 0)
			{
				NeedSpeed = MaxSpeed;
			}
			else
			{
				NeedSpeed = -MaxSpeed;
			}
			
			CurrentSpeed = Mathf.Lerp(CurrentSpeed, NeedSpeed, Time.deltaTime * Mathf.Abs(Input.GetAxis("Vertical") * 0.1f));
		}
		Vector3 NeedPosition = transform.localPosition - transform.right * Time.deltaTime * CurrentSpeed;

		AxisYRot += 45f * Input.GetAxis("Horizontal") * Time.deltaTime;

		RaycastHit[] RCH = Physics.RaycastAll(NeedPosition + Vector3.up * 10000f, Vector3.down);

		
		if (RCH.Length > 0) 
		{
			foreach (RaycastHit hit in RCH)
			{
				if (hit.collider.GetType() == typeof(TerrainCollider))
				{
					// Tilt follows faster at speed: the rate is deltaTime times one plus half the
					// absolute speed, so 0.02 × (1 + 15) = 0.32 at speed 30.
					curnormal = Quaternion.Slerp(curnormal, Quaternion.FromToRotation(Vector3.up, hit.normal), Time.deltaTime * (1 + Mathf.Abs(CurrentSpeed) * 0.5f));
					NeedPosition = hit.point + offest;
				}
			}
		}


		Quaternion NeedRotation = curnormal;
		NeedRotation *= Quaternion.AngleAxis(AxisYRot, Vector3.up);
		rigidbody.MoveRotation(NeedRotation);
		rigidbody.MovePosition(NeedPosition);


	}
}
