/*
 * Keeps one loading overlay across scene loads: the Instance getter finds or creates the
 * component, and Awake keeps the first instance and destroys the whole game object of any later
 * duplicate. Show switches the assigned screen object on or off, and Hide is Show(false).
 */
using UnityEngine;

/// <summary>
/// The loading overlay; it survives scene loads.
/// </summary>
public class LoadingScreens : MonoBehaviour
{
	public GameObject screen;

	static LoadingScreens _instance;
	public static LoadingScreens Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<LoadingScreens>();
			if (_instance == null)
				_instance = new GameObject("LoadingScreens").AddComponent<LoadingScreens>();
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
			Destroy(gameObject);
		}
	}

	public void Show(bool show)
	{
		// A created instance has no screen assigned, so Show does nothing until one is set.
		if (screen != null)
			screen.SetActive(show);
	}

	public void Hide()
	{
		Show(false);
	}
}
