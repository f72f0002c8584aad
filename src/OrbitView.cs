using UnityEngine;

/// <summary>
/// Orbits the camera around target by dragging. Angles are seeded from the current rotation so the
/// first frame doesn't jump.
/// </summary>
[RequireComponent(typeof(DeltaView))]

public class OrbitView : Control
{
	// объект вращения
	public Transform target;

	// чувствительность
	public float xSpeed;
	public float ySpeed;

	// границы по вертикали
	public float yMinLimit;
	public float yMaxLimit;

	// расстояние до цели
	public float distance = 10;

	Transform tform;

	// текущее положение камеры
	float x, y;

	protected override void Start()
	{
		base.Start ();

		ControlRect = new Rect(0f, 0f, Screen.width, Screen.height);

		// инициализация данных
		tform = transform;
		x = tform.eulerAngles.y;
		y = tform.eulerAngles.x;
	}

	// для корректной работы вызывается после всех юпдейтов
	void LateUpdate()
	{
		// Runs in LateUpdate so the target has already moved this frame.
		if (target)
		{
			// вычисление изменений от ввода
			if (hasTouches)
			{
				Touch touch = GetTouch(0);

				// для ПК и android
				x += touch.deltaPosition.x * xSpeed * 0.02f;
				y -= touch.deltaPosition.y * ySpeed * 0.02f;
			}

			y = ClampAngle(y, yMinLimit, yMaxLimit);		// ограничение по вертикали
			
			// коррекция трансоформы
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			// The camera sits distance units back along the rotated −Z, facing the target.
			Vector3 position = rotation * new Vector3(0, 0, -distance) + target.position;

			// применение к локальной трансформе
			transform.rotation = rotation;
			transform.position = position;
		}
	}

	// ограничение угла
    float ClampAngle(float angle, float min, float max)
    {
		// eulerAngles returns 0..360. Wrapping 350 to −10 lets a negative yMinLimit clamp
		// correctly.
		if (Mathf.Abs(angle) > 180f)
			angle -= 360f * Mathf.Sign(angle);

        return Mathf.Clamp (angle, min, max);
    }
}
