/*
 * Turns pointer and touch input into a four-step button state. A Down, Up or Stay mouseState sets
 * buttonState directly. Otherwise CheckTouches steps Normal, Down, Stay and Up one frame at a
 * time, so on the touch path Down lasts exactly one frame.
 */
using UnityEngine;

public class SmartButton : Control
{
	// состояния кнопки
	public enum ButtonState {Normal, Down, Stay, Up};

	// текстура
	public Texture2D buttonTexture;
	
	// вкл/выкл мультитач
	public bool enableMultiTouch;

	// текущее состояние кнопки
	public ButtonState buttonState = ButtonState.Normal;

	protected override void Update()
	{
		base.Update();

		// контроль состояний кнопки
		switch (mouseState)
		{
		// For Out and Hover, touches drive the state: Up returns to Normal; with a touch, Normal
		// becomes Down and then Stay; without one, Down or Stay becomes Up.
		case MouseState.Out:
			CheckTouches();
			break;

		case MouseState.Hover:
			CheckTouches();
			break;

		case MouseState.Down:
			buttonState = ButtonState.Down;
			break;

		case MouseState.Up:
			buttonState = ButtonState.Up;
			break;

		case MouseState.Stay:
			buttonState = ButtonState.Stay;
			break;
		}
	}

	public void GetTouch()
	{
	}

	// контроль состояний кнопки по тачам
	void CheckTouches()
	{
		// обнулили статус
		if (buttonState == ButtonState.Up)
			buttonState = ButtonState.Normal;

		// тач есть
		if (hasTouches)
		{
			// затухание
			if (buttonState == ButtonState.Down)
				buttonState = ButtonState.Stay;

			// начало
			if (buttonState == ButtonState.Normal)
				buttonState = ButtonState.Down;
		}
		// нет тача
		else if (buttonState == ButtonState.Down || buttonState == ButtonState.Stay)
			buttonState = ButtonState.Up;
	}

	/// <summary>
	/// The texture is optional; without one the button still tracks its state.
	/// </summary>
	void OnGUI()
	{
		if (buttonTexture)
			GUI.DrawTexture(ControlRect, buttonTexture, ScaleMode.ScaleToFit);
	}
}
