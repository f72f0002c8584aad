/*
 * Joins a Photon room on start, trying a random room from the lobby and, if that fails, joining or
 * creating the shared room capped at five players. It spawns the local tank once at least two
 * players are present and shows the connection state on screen.
 */
using UnityEngine;

public class Master : MonoBehaviour {

	public NetworkController nc;
	// Use this for initialization
	void Start () {
		Connect ();
	}

	void Connect(){
		PhotonNetwork.ConnectUsingSettings("v1.5");
	}

	void OnJoinedLobby(){
		PhotonNetwork.JoinRandomRoom ();
	}
	void OnPhotonRandomJoinFailed(){
		RoomOptions ro = new RoomOptions ();
		ro.isOpen = true;
		ro.isVisible = true;
		ro.maxPlayers = 5;
		PhotonNetwork.JoinOrCreateRoom ("room", ro, TypedLobby.Default);
	}
	void Update(){
		if (nc.player == null) {
			if(PhotonNetwork.room != null && PhotonNetwork.room.playerCount >= 2){
				nc.InstantiatePlayer();
			}
		}
	}
	void OnGUI(){
		GUILayout.Label("Connect: " + PhotonNetwork.connectedAndReady);
		GUILayout.Label("In room: " + PhotonNetwork.inRoom);
		if (PhotonNetwork.room != null) {
				GUILayout.Label ("Players Count: " + PhotonNetwork.room.playerCount);	
		}
	}
}
