using UnityEngine;

/// <summary>
/// Keeps the chosen game and loads the scenes: a single player game loads at once, a multiplayer game
/// first waits for the other players (see MultiplayerConnection). It survives scene loads.
/// </summary>
public class LevelLoadingController : MonoBehaviour
{
	public delegate void LoadingEvent();
	public event LoadingEvent OnLoadingGame;
	public event LoadingEvent OnWaitingForPlayers;

	public string menuScene = "MainMenu";
	public string gameScene = "Game";
	public string multiplayerScene = "Game";

	public static int NextSingleLevel = 1;
	public static int CurrentSingleLevel = 1;

	public GameType GameType { get; set; }
	public SingleGameType SingleGameType { get; set; }

	static LevelLoadingController _instance;
	public static LevelLoadingController Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<LevelLoadingController>();
			if (_instance == null)
				_instance = new GameObject("LevelLoadingController").AddComponent<LevelLoadingController>();
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null || _instance == this)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this);
		}
	}

	public void StartGame()
	{
		if (GameType == GameType.SinglePlayer)
		{
			// A single player game is offline; a connection left open by the multiplayer screens closes.
			if (!PhotonNetwork.offlineMode)
				PhotonNetwork.Disconnect();
			PhotonNetwork.offlineMode = true;
			CurrentSingleLevel = NextSingleLevel;
			LoadGame();
		}
		else if (OnWaitingForPlayers != null)
		{
			OnWaitingForPlayers();
		}
	}

	public void LoadGame()
	{
		if (OnLoadingGame != null)
			OnLoadingGame();

		Application.LoadLevel(GameType == GameType.SinglePlayer ? gameScene : multiplayerScene);
	}

	public void LoadMenu()
	{
		Application.LoadLevel(menuScene);
	}
}
