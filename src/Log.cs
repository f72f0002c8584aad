/*
 * Gives one shared Log component, found in the scene or created on demand, that persists across
 * scene loads and prepares a large green text style on waking.
 */
using UnityEngine;

public class Log : MonoBehaviour
{
    private static Log _instance = null;
    public static Log instance
    {
        get
        {
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<Log>();
            // Created only when the scene holds no Log, so repeated access reuses one object.
            if (_instance == null)
            {
                GameObject go = new GameObject("Log");
                _instance = go.AddComponent<Log>();
            }
            return _instance;
        }
    }

    GUIStyle style;
    System.Collections.Generic.List<string> logHistory = new System.Collections.Generic.List<string>();

    void Awake()
    {
        style = new GUIStyle();
        style.fontSize = 32;
        style.normal.textColor = Color.green;
        DontDestroyOnLoad(gameObject);
    }

    public void Add(string text)
    {
    }
}
