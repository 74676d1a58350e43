/*
 * Moves a rigidbody like a simple vehicle from the Vertical and Horizontal input axes:
 * CurrentSpeed eases toward plus or minus MaxSpeed, or decays to zero without input, and the body
 * moves along its negative local X axis.
 */
using UnityEngine;

public class Tolkatel : MonoBehaviour 
{

	public float MaxSpeed = 30f;
    public float CurrentSpeed;
    public float NeedSpeed;

	void Start() 
	{
	}

	void Update() 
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

            // At 60 fps with full input the factor is about 0.0017, so speed climbs from 0 by
            // roughly 0.05 per frame.
            CurrentSpeed = Mathf.Lerp(CurrentSpeed, NeedSpeed, Time.deltaTime * Mathf.Abs(Input.GetAxis("Vertical") * 0.1f));
        }
        rigidbody.MovePosition(transform.localPosition - transform.right * Time.deltaTime * CurrentSpeed);

		rigidbody.MoveRotation(transform.localRotation * Quaternion.AngleAxis(45f * Input.GetAxis("Horizontal") * Time.deltaTime, Vector3.up));
	}
}
