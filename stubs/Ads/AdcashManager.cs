// Stand-in for the Adcash plugin's AdcashManager: no ad network, so loads answer at once
// (filled unless noFill is set) and a shown interstitial opens and closes at once.
using System;
using UnityEngine;

namespace Ads
{
    public class AdcashManager : MonoBehaviour
    {
        public event Action OnAdLoaded;
        public event Action OnAdOpened;
        public event Action OnAdClosed;
        public event Action OnAdFailedToLoad;
#pragma warning disable 0067 // never raised: nobody taps an ad here
        public event Action OnLeftApplication;
#pragma warning restore 0067

        // Test switch: when set, every interstitial load fails.
        public bool noFill;

        private bool loaded;

        public void LoadInterstitial()
        {
            if (noFill)
            {
                loaded = false;
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad();
                }
                return;
            }

            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded();
            }
        }

        // Shows a loaded interstitial; otherwise loads one first and shows it if the load filled.
        public void ShowInterstitial()
        {
            if (!loaded)
            {
                LoadInterstitial();
            }
            if (!loaded)
            {
                return;
            }

            // A shown interstitial is used up.
            loaded = false;
            Host.Print("ad: interstitial adcash");
            if (OnAdOpened != null)
            {
                OnAdOpened();
            }
            if (OnAdClosed != null)
            {
                OnAdClosed();
            }
        }
    }
}
