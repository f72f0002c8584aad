/*
 * Runs the in-game menu. It moves to the game GUI, win or lose node as level events fire, and
 * shows or hides the loading screen around loading. It re-raises each node's OnCurrent_A as its
 * own event through TryRun. Awake subscribes to the LevelController, LevelLoadingController and
 * NetLevelSetup singletons, which must already exist. OnDestroy unsubscribes from each one that
 * still exists.
 */
using UnityEngine;
using RENLEZA;

public class GameMenu : Menu 
{
	public MenuNode WinMenu;
	public MenuNode LoseMenu;
	public MenuNode GameGUI;
    public MenuNode PauseMenu;
	public UILabel LevelLabel;

    public event MenuEvent OnShownGameGUI;
    public event MenuEvent OnShownPause;
    public event MenuEvent OnShownWin;
    public event MenuEvent OnShownLose;

    private static GameMenu _GameInstance;
	public static GameMenu GameInstance
	{
		get
		{
			// The scene search runs only while the cache is null, which includes after the cached
			// menu has been destroyed.
			if (_GameInstance == null)
			{
				_GameInstance = FindObjectOfType<GameMenu>();
			}
			return _GameInstance;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		GameGUI.OnCurrent_A += MenuNode_OnGameGUI;
		WinMenu.OnCurrent_A += MenuNode_OnWin;
		LoseMenu.OnCurrent_A += MenuNode_OnLose;
		PauseMenu.OnCurrent_A += MenuNode_OnPause;

		LevelController.Instance.OnGameOver += OnGameOver;
		LevelController.Instance.OnGameStarted += ShowGameGUI;
		LevelLoadingController.Instance.OnLoadingGame += OnLoadingGame;

		NetLevelSetup.Instance.OnGameReady += OnGameReady;
		LoadingScreens.Instance.Show(false);

	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// During scene teardown these singletons may already be gone and return null, so each one
		// is checked before it unsubscribes.
		if (LevelController.Instance != null) {
			LevelController.Instance.OnGameOver -= OnGameOver;
			LevelController.Instance.OnGameStarted -= ShowGameGUI;
		}
		if (NetLevelSetup.Instance != null) {
			NetLevelSetup.Instance.OnGameReady -= OnGameReady;
		}
		if (LevelLoadingController.Instance != null) {
			LevelLoadingController.Instance.OnLoadingGame -= OnLoadingGame;
		}
	}

	void OnLoadingGame()
	{
		LoadingScreens.Instance.Show(true);
	}

	void OnGameReady()
	{
		LoadingScreens.Instance.Hide();
	}

    void ShowGameGUI()
    {
        MoveTo(GameGUI);
    }

    void OnGameOver(bool isWin)
    {
        if (isWin)
            MoveTo(WinMenu);
        else
            MoveTo(LoseMenu);
    }

    void MenuNode_OnGameGUI()
    {
        TryRun(OnShownGameGUI);
    }

    void MenuNode_OnPause()
    {
        TryRun(OnShownPause);
    }

    void MenuNode_OnWin()
    {
        TryRun(OnShownWin);
    }

    void MenuNode_OnLose()
    {
        TryRun(OnShownLose);
    }
}
