/*
 * Spawns the local networked tank: the master client starts at startPos1 and every other client at
 * startPos2, and the camera follows the first tank spawned here.
 */
using UnityEngine;

public class NetworkController : MonoBehaviour {

	public Transform startPos1;
	public Transform startPos2;

	public JoystickControl joystick;
	public SmartButton ShotButton;
	public Camera gameCamera;	

	string tankPrefabPath = "Prefabs/Player/Network/BattleTank";

	public NetworkTankPlayer player;

	public HealthBar hb;

	// Use this for initialization
	void Start () {
		// The shot button accepts touches anywhere on the screen.
		ShotButton.ControlRect = new Rect (0, 0, Screen.width, Screen.height);
	}

	public void InstantiatePlayer(){
		Transform startpos = null;
		if(PhotonNetwork.isMasterClient){
			startpos = startPos1;
		}else{
			startpos = startPos2;
		}
		// Photon loads the prefab from this resource path and creates it on every client in the
		// room.
		GameObject tank = PhotonNetwork.Instantiate (tankPrefabPath, startpos.position, startpos.rotation, 0);

		player = tank.GetComponent<NetworkTankPlayer>();
		SmoothFollow sf = gameCamera.GetComponent<SmoothFollow>();
		if(!sf.Target){
			sf.Target = tank.transform;
		}
	}
}
