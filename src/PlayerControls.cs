using UnityEngine;

/// <summary>
/// The game scene's controls and camera, which the player's tank takes when it starts.
/// </summary>
public class PlayerControls : MonoBehaviour
{
	public JoystickControl joystick;
	public SmartButton shotButton;
	public Camera GameCamera;

	static PlayerControls _instance;
	public static PlayerControls Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<PlayerControls>();
			return _instance;
		}
	}
}
