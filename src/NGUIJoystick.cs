/*
 * Turns this sprite's local offset into a stick value each frame by dividing it by the sprite's
 * measured size, and stores it as the left or right global stick input.
 */
using UnityEngine;

public class NGUIJoystick : MonoBehaviour {
	public float DimX;
	public float DimY;

	public float OutputX;
	public float OutputY;
	/// <summary>The right stick's output goes to GlobalScript.RightCircle, the left one's to LeftCircle.</summary>
	public bool RightStick;

	void Start ()
	{
		DimX = GetComponent<UI2DSprite>().CalculateBounds().size.x;
		DimY = GetComponent<UI2DSprite>().CalculateBounds().size.y;
	}

	void Update () {
		// Size is measured again while it is still zero. For example, a local x of 50 with DimX
		// 100 gives OutputX 0.5.
		if (DimX == 0f)
			DimX = GetComponent<UI2DSprite>().CalculateBounds().size.x;

		if (DimY == 0f)
			DimY = GetComponent<UI2DSprite>().CalculateBounds().size.y;

		OutputX = transform.localPosition.x / DimX;
		OutputY = transform.localPosition.y / DimY;
		if (RightStick)
			GlobalScript.RightCircle = new Vector2(OutputX, OutputY);
		else
			GlobalScript.LeftCircle = new Vector2(OutputX, OutputY);
	}
}
