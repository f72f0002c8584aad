/// <summary>
/// The name of the node the main menu opens on; it outlives scene loads.
/// </summary>
public class MainMenuDefaultNode
{
	static MainMenuDefaultNode _instance;
	public static MainMenuDefaultNode Instance
	{
		get
		{
			if (_instance == null)
				_instance = new MainMenuDefaultNode();
			return _instance;
		}
	}

	public string DefaultNodeName = string.Empty;
}
