// Stand-in for the AdMob plugin's banner: keeps its id and shown/hidden state and prints changes; nothing is drawn.
using UnityEngine;

public class GoogleMobileAdBanner
{
    public int id { get; private set; }

    public bool IsShown { get; private set; }

    private bool removed;

    public GoogleMobileAdBanner(int id)
    {
        this.id = id;
    }

    public void Show()
    {
        if (removed || IsShown)
        {
            return;
        }
        IsShown = true;
        Host.Print("ad: banner shown");
    }

    public void Hide()
    {
        if (removed || !IsShown)
        {
            return;
        }
        IsShown = false;
        Host.Print("ad: banner hidden");
    }

    // Called by AndroidAdMobController.DestroyBanner; a removed banner ignores Show and Hide.
    internal void Remove()
    {
        if (removed)
        {
            return;
        }
        removed = true;
        IsShown = false;
        Host.Print("ad: banner removed");
    }
}
