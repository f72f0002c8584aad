// Stand-in for the Google Universal Analytics plugin's hit builder: collects one hit and prints it on send.
using System.Globalization;
using System.Text;
using UnityEngine;

public class GoogleUniversalAnalytics
{
    public enum HitType
    {
        Event
    }

    private static GoogleUniversalAnalytics instance;

    public static GoogleUniversalAnalytics Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GoogleUniversalAnalytics();
            }
            return instance;
        }
    }

    // The hit being built; null when no hit was begun.
    private StringBuilder hit;

    public void beginHit(HitType hitType)
    {
        hit = new StringBuilder("analytics: hit " + hitType.ToString().ToLowerInvariant());
    }

    public void addEventCategory(string category)
    {
        AddField("category", category);
    }

    public void addEventAction(string action)
    {
        AddField("action", action);
    }

    public void addScreenName(string screenName)
    {
        AddField("screen", screenName);
    }

    public void addEventLabel(string label)
    {
        AddField("label", label);
    }

    public void addEventValue(int value)
    {
        AddField("value", value.ToString(CultureInfo.InvariantCulture));
    }

    // Prints the hit as one line and clears it; does nothing if no hit was begun.
    public void sendHit()
    {
        if (hit == null)
        {
            return;
        }
        Host.Print(hit.ToString());
        hit = null;
    }

    private void AddField(string name, string value)
    {
        if (hit != null)
        {
            hit.Append(' ').Append(name).Append('=').Append(value);
        }
    }
}
