/*
 * Draws a button texture and keeps isPressed true for every frame that hasTouches is true.
 */
using UnityEngine;

public class RepeatButtonControl : Control
{
	// текстура
	public Texture2D buttonTexture;

	// состояния
	public bool isPressed;

	protected override void Update()
	{
		base.Update();

		// проверка состояний
		isPressed = hasTouches;
	}

	void OnGUI()
	{
		GUI.DrawTexture(ControlRect, buttonTexture, ScaleMode.ScaleToFit);
	}
}
