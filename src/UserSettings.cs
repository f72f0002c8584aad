/*
 * Loads sound, music and gold multiplier values from PlayerPrefs on first use; volume setters
 * clamp and store them, and the Enabled getters report whether a volume is above zero.
 */
using UnityEngine;


public static class UserSettings
{
    static float soundVolume = 0f;
    static float musicVolume = 0f;
    static float goldMultiplierValue = 1f;

    static UserSettings()
    {
        soundVolume = PlayerPrefs.GetFloat("SoundVolume", 1f);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        goldMultiplierValue = PlayerPrefs.GetFloat("GoldMultiplier", 1f);

        // On Android music is muted in memory, whatever value was stored.
        if (Application.platform == RuntimePlatform.Android)
        {
            musicVolume = 0f;
        }
    }

    public static float SoundVolume
    {
        get { return soundVolume; }
    }

    public static bool SoundEnabled
    {
        get { return soundVolume > 0f; }
    }

    public static float MusicVolume
    {
        get { return musicVolume; }
    }

    public static float goldMultiplier
    {
        get { return goldMultiplierValue; }
    }

    public static bool MusicEnabled
    {
        get { return musicVolume > 0f; }
    }

    public static void SetSoundVolume(float volume)
    {
        // Clamp01 keeps volumes within 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0.
        soundVolume = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat("SoundVolume", soundVolume);
    }

    public static void SetMusicVolume(float volume)
    {
        musicVolume = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        // The clamped value is stored before muting, so on Android PlayerPrefs keeps the chosen
        // volume while MusicEnabled reads false.
        if (Application.platform == RuntimePlatform.Android)
        {
            musicVolume = 0f;
        }
    }
}
