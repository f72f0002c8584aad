/*
 * Implements a virtual thumbstick. It turns the first touch's offset from a centre placed by
 * screen fractions into a vector clamped per axis to -1..1, reads the Horizontal and Vertical axes
 * in the editor, and draws its texture over the stick's square.
 */
using UnityEngine;

public class JoystickControl : Control
{
	// текстура
	public Texture2D joyTexture;

	// место отображения
	public Vector2 joyCenter;

	// радиус
	public float radius;

	// позиция
	public Vector2 joyPosition;

	Vector2 jCenter;
	float rad;

	protected override void Start()
	{
		base.Start();

		float w = Screen.width;
		float h = Screen.height;

		// joyCenter.y is measured from the top, so it is flipped into bottom-origin touch space:
		// on 800x480 with joyCenter (0.2, 0.8), jCenter is (160, 96).
		jCenter = new Vector2(w * joyCenter.x, h - h * joyCenter.y);
		// The radius is a fraction of the shorter screen side: 480 * 0.25 gives 120 px.
		rad = (h < w ? h : w) * radius;

		// The rect's y is flipped back into top-origin GUI coordinates.
		ControlRect = new Rect(jCenter.x - rad, h - jCenter.y - rad , 2 * rad, 2 *rad);
	}

	protected override void Update ()
	{
		base.Update ();

		// чтение данных
		if (Application.isEditor)
			joyPosition = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

		else if (touchCount > 0)
		{
			Touch t = GetTouch(0);

			// Dividing by rad*0.01 and then multiplying by 0.01 equals dividing by rad, so a touch
			// 60 px right of the centre with rad 120 gives x 0.5.
			float x = (t.position.x - jCenter.x) / (rad * 0.01f) * 0.01f;
			float y = (t.position.y - jCenter.y) / (rad * 0.01f) * 0.01f;
			x = Mathf.Clamp(x, -1f, 1f);
			y = Mathf.Clamp(y, -1f, 1f);

			joyPosition = new Vector2(x, y);
		}
		else joyPosition = Vector2.zero;
	}

	void OnGUI()
	{
		GUI.DrawTexture(ControlRect, joyTexture);		
	}
}
