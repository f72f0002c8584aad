using UnityEngine;
using System;
using System.Collections.Generic;
using RENLEZA;
using RENLEZA.Game;

/// <summary>
/// Sets the game scene up: creates the local player's tank, and raises OnGameReady once the tank of
/// every player in the game has reported ready.
/// </summary>
public class NetLevelSetup : MonoBehaviour
{
	public delegate void InitCompleted(GameObject player);
	public event InitCompleted OnInitCompleted;

	public delegate void GameReady();
	public event GameReady OnGameReady;

	List<int> readyPlayers = new List<int>();
	bool gameReady;

	static NetLevelSetup _instance;
	public static NetLevelSetup Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<NetLevelSetup>();
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		// Network messages held back while the scene loaded are handled from now on.
		PhotonNetwork.isMessageQueueRunning = true;
	}

	void Start()
	{
		GameObject player = null;

		// A spectator watches without a tank.
		if (!PhotonNetwork.player.GetSpectatorStatus())
		{
			TankType tankType = (TankType)Enum.Parse(typeof(TankType), Player.SelectedTankId);
			Team team = PhotonNetwork.isMasterClient ? Team.Team1 : Team.Team2;
			player = InstController.instance.InstantiatePlayer(tankType, team, 0, !PhotonNetwork.offlineMode);
		}

		if (OnInitCompleted != null)
			OnInitCompleted(player);
	}

	public void TankReady(PhotonPlayer owner)
	{
		int id = owner != null ? owner.ID : PhotonNetwork.player.ID;
		if (!readyPlayers.Contains(id))
			readyPlayers.Add(id);

		if (!gameReady && readyPlayers.Count >= PlayersInGame())
		{
			gameReady = true;
			if (OnGameReady != null)
				OnGameReady();
		}
	}

	int PlayersInGame()
	{
		if (PhotonNetwork.offlineMode)
			return 1;

		int count = 0;
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			if (!p.GetSpectatorStatus())
				count++;
		}
		return count;
	}
}
