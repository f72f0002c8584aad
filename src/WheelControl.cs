/*
 * Implements a steering wheel. A drag on the control turns Angle, which is clamped to plus or
 * minus maxAngle, and the direction of each drag depends on which half of ControlRect it falls in,
 * so circling the wheel turns it steadily. When released, the wheel eases back to zero, and it is
 * drawn rotated by Angle about its centre.
 */
using UnityEngine;

public class WheelControl : Control
{
	// максимальный угол
	public float maxAngle;

	float angle;
	public float Angle { 
		get { return angle; }
		// Every += goes through this clamp: with maxAngle 90, an angle of 85 plus 10 gives 90.
		set { angle = Mathf.Clamp(value, -maxAngle, maxAngle); }
	}

	// текстура колеса для отображения
	public Texture wheelTexture;

	#region Override protected methods

	protected override void Update()
	{
		base.Update();

		// проверка состояний
		Vector2 position = Vector2.zero;
		Vector2 delta = Vector2.zero;	

		// ПК и android
		if (mouseState == MouseState.Stay)
		{
			// данные для ПК
			position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			// y is flipped to top-origin GUI space to compare with ControlRect, and the mouse axes
			// are tripled.
			delta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
			delta *= 3;

			// обновляем
			UpdateWheel(position, delta);
		}

		// для iOS
		else if (hasTouches)
		{
			Touch touch = GetTouch(0);

			// данные для iOS
			position = new Vector2(touch.position.x, Screen.height - touch.position.y);
			delta = new Vector2(touch.deltaPosition.x, touch.deltaPosition.y);

			// обновляем
			UpdateWheel(position, delta);
		}

		// или хардкор с обнулением
		else
			Angle = Mathf.Lerp(Angle, 0f, Time.smoothDeltaTime);
	}

	// обновление угла поворота колеса
	void UpdateWheel(Vector2 position, Vector2 delta)
	{
		// Clockwise motion adds to Angle: moving right across the top half adds delta.x, and
		// moving down on the right half (negative delta.y) is subtracted, which also adds.
		if (position.y > ControlRect.center.y)
			Angle -= delta.x;
		else
			Angle += delta.x;

		if (position.x < ControlRect.center.x)
			Angle += delta.y;
		else
			Angle -= delta.y;
	}

	#endregion

	void OnGUI()
	{
		// The saved matrix is restored so the rotation does not affect later GUI drawing.
		Matrix4x4 backup = GUI.matrix;

		// вращение
		GUIUtility.RotateAroundPivot(Angle, ControlRect.center);
		GUI.DrawTexture(ControlRect, wheelTexture, ScaleMode.StretchToFill);

		GUI.matrix = backup;
	}
}
