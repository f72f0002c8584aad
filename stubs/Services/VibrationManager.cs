// Stand-in for the vibration plugin: the device always has a vibrator; a vibration is only printed.
using UnityEngine;

public static class VibrationManager
{
    public static bool HasVibrator()
    {
        return true;
    }

    public static void Vibrate(long milliseconds)
    {
        Host.Print("vibrate: " + milliseconds + " ms");
    }
}
