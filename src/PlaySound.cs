/*
 * Plays a named sound, passing volume only when it is not exactly 1.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour 
{
	public string Name;

	[Range(0f, 1f)]
	public float volume = 0.5f;
	
	public void Play()
	{
		if (volume == 1f)
			SoundPlayer.Instance.Play(Name);
		else
			SoundPlayer.Instance.Play(Name, volume);
	}
}
