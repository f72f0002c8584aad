/*
 * Draws a button texture in ControlRect and sets isPressed from the phase of its first touch.
 */
using UnityEngine;

public class ButtonControl : Control
{
	// текстура
	public Texture2D buttonTexture;

	// состояния
	public bool isPressed;

	protected override void Update()
	{
		base.Update();

		// проверка состояний
		if (hasTouches)
		{
			// isPressed is true only on the frame the first touch begins; any later phase of that
			// touch sets it back to false.
			if (GetTouch(0).phase == TouchPhase.Began)
				isPressed = true;
			else
				isPressed = false;
		}
	}

	void OnGUI()
	{
		GUI.DrawTexture(ControlRect, buttonTexture, ScaleMode.ScaleToFit);
	}
}
