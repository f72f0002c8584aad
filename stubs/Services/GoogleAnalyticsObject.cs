// Stand-in for the Google Universal Analytics plugin's scene object `Analytics`: while one is awake in the
// scene, Analytics.Instance is set and Analytics.gua gives the hit builder.
using UnityEngine;

public class Analytics : MonoBehaviour
{
    // The live Analytics object; null (in Unity's sense) when none is in the scene.
    public static Analytics Instance { get; private set; }

    public static GoogleUniversalAnalytics gua
    {
        get { return GoogleUniversalAnalytics.Instance; }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
