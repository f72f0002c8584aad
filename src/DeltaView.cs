/*
 * Produces a per-frame drag vector over the whole screen, from the mouse axes in the editor and
 * otherwise from the first touch's movement, with y inverted.
 */
using UnityEngine;

public class DeltaView : Control
{
	// чувствительность
	public float sense;

	// данные
	public Vector2 delta;

	protected override void Start ()
	{
		base.Start ();

		ControlRect = new Rect(0f, 0f, Screen.width, Screen.height);
	}

	protected override void Update ()
	{
		base.Update ();

		// чтение данных
		if (Application.isEditor)
			delta = new Vector2(Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"));

		else if (touchCount > 0)
		{
			Touch t = GetTouch(0);
			// sense scales touch input only, so deltaPosition (4, 2) with sense 0.5 gives (2, -1).
			delta = new Vector2(t.deltaPosition.x * sense,
								-t.deltaPosition.y * sense);
		}
		else delta = Vector2.zero;
	}
}
