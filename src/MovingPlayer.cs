/*
 * Drives the player's movement from input each frame. Editor builds read the Horizontal and
 * Vertical axes, and device builds read the on-screen joystick. The result maps onto the X and Z
 * axes.
 */
using UnityEngine;

public class MovingPlayer : Moving
{
	private JoystickControl joystick;
	private Vector2 moveInput;
	
	protected override void Awake()
	{
		base.Awake();

        Debug.Log("MovingPlayer.Awake()");
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
        Debug.Log("MovingPlayer.Start()");		

		SetPlayerControls();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();

		GetInputs();
		this.SetMovement(new Vector3(moveInput.x, 0, moveInput.y));
	}
	
	protected void SetPlayerControls()
	{
		joystick = PlayerControls.Instance.joystick;
	}
	
	private void GetInputs()
	{
		if (Application.isEditor)
		{
			moveInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		}
		else
		{
			// Doubling before clamping reaches full input at half deflection: 0.3 gives 0.6, and
			// 0.7 gives 1.
			moveInput = new Vector2(
				Mathf.Clamp(joystick.joyPosition.x * 2.0f, -1.0f, 1.0f),
				Mathf.Clamp(joystick.joyPosition.y * 2.0f, -1.0f, 1.0f)
			);
		}
	}
}
