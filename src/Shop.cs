using UnityEngine;

/// <summary>
/// The shop screen of the main menu.
/// </summary>
public class Shop : MonoBehaviour
{
	static Shop _instance;
	public static Shop Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<Shop>();
			return _instance;
		}
	}

	/// <summary>
	/// Brings the shop node back, where its items show their current state.
	/// </summary>
	public void Show()
	{
		MenuNode node = ShopMenu.Node;
		if (node != null && Menu.Instance.CurrentNode != node)
			Menu.Instance.MoveTo(node);
	}
}
