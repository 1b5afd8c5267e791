// Stand-in for the Joystick Pack asset's on-screen joystick: the host drags it with Drag.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 center;
	public float radius = 1;
	private Vector3 input;

	public float Horizontal => input.x;
	public float Vertical => input.y;

	// a touch at a screen point, in pixels: the offset from the centre in radii, clamped to the unit circle; (0, 0) releases
	public void Drag(Vector2 point)
	{
		input = point == Vector2.zero ? Vector3.zero : ((Vector3)point - center) / radius;
		if (input.magnitude > 1)
			input.Normalize();
	}
}
