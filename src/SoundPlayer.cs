using UnityEngine;

/// <summary>
/// Plays menu and game sounds at the user's sound volume; named clips are set on the component.
/// It survives scene loads.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
	public AudioClip[] clips;
	public AudioClip clickClip;

	static SoundPlayer _instance;
	public static SoundPlayer Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<SoundPlayer>();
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

	public void Play(AudioClip clip)
	{
		PlayClip(clip, 1f);
	}

	public void Play(string name)
	{
		Play(name, 1f);
	}

	public void Play(string name, float volume)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip.name == name)
			{
				PlayClip(clip, volume);
				return;
			}
		}
		Debug.LogError("No sound named " + name);
	}

	public void PlayClick()
	{
		PlayClip(clickClip, 1f);
	}

	void PlayClip(AudioClip clip, float volume)
	{
		if (UserSettings.SoundEnabled)
			audio.PlayOneShot(clip, UserSettings.SoundVolume * volume);
	}
}
