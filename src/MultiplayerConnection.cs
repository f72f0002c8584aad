using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Puts a waiting player into a room, starts the countdown on every client once the room is ready
/// (MultiplayerManager.OnGameReady on the master client), and then has the game scene loaded. It
/// survives scene loads.
/// </summary>
public class MultiplayerConnection : MonoBehaviour
{
	public delegate void CountdownEvent();
	public event CountdownEvent OnStartGameCountdown;

	public float countdownTime = 3f;
	public int maxPlayers = 2;

	const string COUNTDOWN = "countdown";

	bool autoJoin = true;
	bool waiting;
	bool countingDown;
	float countdownTimer;

	static MultiplayerConnection _instance;
	public static MultiplayerConnection instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<MultiplayerConnection>();
			if (_instance == null)
				_instance = new GameObject("MultiplayerConnection").AddComponent<MultiplayerConnection>();
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null || _instance == this)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			LevelLoadingController.Instance.OnWaitingForPlayers += LevelLoadingController_OnWaitingForPlayers;
			MultiplayerManager.instance.OnGameReady += MultiplayerManager_OnGameReady;
		}
		else
		{
			Destroy(this);
		}
	}

	public void DisableAutoJoin()
	{
		autoJoin = false;
	}

	void LevelLoadingController_OnWaitingForPlayers()
	{
		waiting = true;
		autoJoin = true;
		Join();
	}

	void Join()
	{
		if (waiting && autoJoin && PhotonNetwork.insideLobby && !PhotonNetwork.inRoom)
			PhotonNetwork.JoinRandomRoom();
	}

	void OnJoinedLobby()
	{
		Join();
	}

	void OnPhotonRandomJoinFailed()
	{
		RoomOptions options = new RoomOptions();
		options.isOpen = true;
		options.isVisible = true;
		options.maxPlayers = maxPlayers;
		// All fall back to one room name, so players who look at the same time still meet.
		PhotonNetwork.JoinOrCreateRoom("room", options, TypedLobby.Default);
	}

	void MultiplayerManager_OnGameReady()
	{
		MultiplayerManager.instance.CloseRoom();

		Hashtable props = new Hashtable();
		props.Add(COUNTDOWN, true);
		PhotonNetwork.room.SetCustomProperties(props);
	}

	void OnPhotonCustomRoomPropertiesChanged(Hashtable props)
	{
		if (waiting && !countingDown && props.ContainsKey(COUNTDOWN))
		{
			countingDown = true;
			countdownTimer = countdownTime;
			// Held until the game scene's NetLevelSetup is there to handle the messages.
			PhotonNetwork.isMessageQueueRunning = false;

			if (OnStartGameCountdown != null)
				OnStartGameCountdown();
		}
	}

	void Update()
	{
		if (countingDown)
		{
			countdownTimer -= Time.unscaledDeltaTime;
			if (countdownTimer <= 0)
			{
				countingDown = false;
				waiting = false;
				LevelLoadingController.Instance.LoadGame();
			}
		}
	}

	void OnLeftRoom()
	{
		waiting = false;
		countingDown = false;
	}

	void OnDisconnectedFromPhoton()
	{
		OnLeftRoom();
	}
}
