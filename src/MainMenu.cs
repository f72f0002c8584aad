/*
 * Main menu that takes its default node by name from MainMenuDefaultNode. When players are awaited
 * it moves to Waiting, and when a game loads it shows the loading screen.
 */
using UnityEngine;

public class MainMenu : Menu
{
	public MenuNode Waiting;
	public MenuNode Loading;

	protected override void Awake ()
	{
		base.Awake ();
		string name = MainMenuDefaultNode.Instance.DefaultNodeName;
		// An empty name keeps the assigned default. Otherwise the first child node with exactly
		// that name becomes the default, and if none matches the default is left as it was.
		if (!name.Equals(string.Empty))
		{
			MenuNode[] nodes = GetComponentsInChildren<MenuNode>();
			foreach (MenuNode node in nodes)
			{
				if (node.name.Equals(name))
				{
					DefaultNode = node;
					break;
				}
			}
		}
		LevelLoadingController.Instance.OnLoadingGame += OnLoading;
		LevelLoadingController.Instance.OnWaitingForPlayers += OnWaiting;
	}

	protected override void Start()
	{
		base.Start();

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (LevelLoadingController.Instance != null)
		{
			LevelLoadingController.Instance.OnLoadingGame -= OnLoading;
			LevelLoadingController.Instance.OnWaitingForPlayers -= OnWaiting;
		}
	}

	void OnWaiting()
	{
		MoveTo(Waiting);
	}

	void OnLoading()
	{
		LoadingScreens.Instance.Show(true);
	}
}
