/*
 * When its node is told to become active, leaves any online Photon session and loads the main
 * menu.
 */
using UnityEngine;

public class ExitToMainMenu : NodeEvents {

	
	protected override void Awake()
	{
        base.Awake();

		MyNode.OnNext_A += LoadMenu;
	}

	static void LoadMenu()
	{
		if(!PhotonNetwork.offlineMode)
			PhotonNetwork.Disconnect();

		LevelLoadingController.Instance.LoadMenu();
	}
}
