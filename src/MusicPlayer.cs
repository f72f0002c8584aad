using UnityEngine;

/// <summary>
/// Plays the music at the user's music volume; it survives scene loads.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
	// Share of the music volume kept while stifled.
	public float stifledVolume = 0.2f;

	float stifleTimer;

	static MusicPlayer _instance;
	public static MusicPlayer Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<MusicPlayer>();
			return _instance;
		}
	}

	void Awake()
	{
		// Only the first instance survives scene loads; duplicates are destroyed.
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

	void Start()
	{
		audio.volume = UserSettings.MusicVolume;
		if (UserSettings.MusicEnabled)
			audio.Play();
	}

	/// <summary>
	/// Turns the music down for the given seconds of unscaled time, then back up.
	/// </summary>
	public void Stifle(float seconds)
	{
		stifleTimer = seconds;
		audio.volume = UserSettings.MusicVolume * stifledVolume;
	}

	void Update()
	{
		if (stifleTimer > 0)
		{
			stifleTimer -= Time.unscaledDeltaTime;
			if (stifleTimer <= 0)
				audio.volume = UserSettings.MusicVolume;
		}
	}
}
