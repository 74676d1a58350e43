/*
 * Rotates the object from mouse movement each frame. In combined mode, yaw is added to the current
 * local Y angle while pitch is kept in its own clamped accumulator; the other two modes drive only
 * yaw or only pitch. Holding F suspends all input handling, and M toggles mouse look on or off.
 */
using UnityEngine;

public class MouseLook_tc : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    /// <summary>
    /// Accumulated pitch in degrees, kept between minimumY and maximumY; held here rather than read
    /// back from localEulerAngles.x, which Unity reports in the 0..360 range.
    /// </summary>
    float rotationY = 0F;

    private bool mouse = true;

    void Update()
    {
        // Returns before the M check, so a toggle press is ignored while F is held.
        if (Input.GetKey(KeyCode.F))
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            mouse = !mouse;
        }

        if (mouse)
        {
            if (axes == RotationAxes.MouseXAndY)
            {
                float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                // Example: sensitivityY 15, axis value 2 and rotationY 50 give 80, clamped to 60
                // and applied below as an X angle of -60.
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
            }
            else if (axes == RotationAxes.MouseX)
            {
                // Rotate works in local space by default and adds yaw here with no limit.
                transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
            }
            else
            {
                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            }
        }
    }

    void Start()
    {
        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }
}
