// Stand-in for the AdMob plugin's AndroidAdMobController: no ad network, so a load answers on the
// next frame (filled unless noFill is set) and a shown interstitial opens and closes at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
    public event Action OnInterstitialLoaded;
    public event Action OnInterstitialOpened;
    public event Action OnInterstitialClosed;
#pragma warning disable 0067 // never raised: nobody taps an ad here
    public event Action OnInterstitialLeftApplication;
#pragma warning restore 0067
    public event Action OnInterstitialFailedLoading;

    // Test switch: when set, every interstitial load fails.
    public bool noFill;

    public bool IsInited { get; private set; }

    public string InterstisialUnitId { get; private set; }

    public string BannersUunitId { get; private set; }

    private bool interstitialLoaded;
    private bool loading;
    private bool showWhenLoaded;
    private int lastBannerId;
    private readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();

    public void Init(string bannersUnitId, string interstitialUnitId)
    {
        BannersUunitId = bannersUnitId;
        InterstisialUnitId = interstitialUnitId;
        IsInited = true;
    }

    public void SetInterstisialsUnitID(string unitId)
    {
        InterstisialUnitId = unitId;
    }

    public void SetBannersUnitID(string unitId)
    {
        BannersUunitId = unitId;
    }

    public void LoadInterstitialAd()
    {
        loading = true;
    }

    private void Update()
    {
        if (!loading)
        {
            return;
        }
        loading = false;
        if (noFill)
        {
            interstitialLoaded = false;
            showWhenLoaded = false;
            if (OnInterstitialFailedLoading != null)
            {
                OnInterstitialFailedLoading();
            }
            return;
        }

        interstitialLoaded = true;
        if (OnInterstitialLoaded != null)
        {
            OnInterstitialLoaded();
        }

        // StartInterstitialAd asked for a show once loaded (unless a listener already showed it).
        if (showWhenLoaded)
        {
            showWhenLoaded = false;
            ShowInterstitialAd();
        }
    }

    public void ShowInterstitialAd()
    {
        if (!interstitialLoaded)
        {
            return;
        }

        // A shown interstitial is used up.
        interstitialLoaded = false;
        Host.Print("ad: interstitial " + InterstisialUnitId);
        if (OnInterstitialOpened != null)
        {
            OnInterstitialOpened();
        }
        if (OnInterstitialClosed != null)
        {
            OnInterstitialClosed();
        }
    }

    // Loads an interstitial and shows it as soon as it is loaded.
    public void StartInterstitialAd()
    {
        showWhenLoaded = true;
        LoadInterstitialAd();
    }

    // Creates a banner for the current banner unit and shows it.
    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        lastBannerId++;
        GoogleMobileAdBanner banner = new GoogleMobileAdBanner(lastBannerId);
        banners[banner.id] = banner;
        banner.Show();
        return banner;
    }

    public void DestroyBanner(int id)
    {
        GoogleMobileAdBanner banner;
        if (banners.TryGetValue(id, out banner))
        {
            banners.Remove(id);
            banner.Remove();
        }
    }
}
