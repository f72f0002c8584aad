using UnityEngine;

/// <summary>
/// Holds the Google Universal Analytics tracker that the shop reports purchases to.
/// </summary>
public class Analytics : MonoBehaviour
{
	public static GoogleUniversalAnalytics gua;

	static Analytics _instance;
	public static Analytics Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<Analytics>();
			return _instance;
		}
	}

	void Awake()
	{
		gua = GoogleUniversalAnalytics.Instance;
	}
}
