/*
 * Scene-wide facade over the admob and adcash managers and Unity Ads. The first instance to run
 * Awake enables ads, initialises Unity Ads with the Android game ID, forwards both networks'
 * interstitial callbacks to its own events and listens for ads-level changes. A later duplicate
 * removes its own component. Interstitial calls go to adcash when useAdcash is set and to admob
 * otherwise, while banners always go to admob.
 */
using RENLEZA;
using UnityEngine;
using UnityEngine.Advertisements;


namespace Ads
{ 
    public delegate void AdEvent();

    public class AdsManager : MonoBehaviour
    {
        private  static AdsManager _instance;

        /// <summary>
        /// Falls back to a scene search before any Awake has run; returns null when none exists,
        /// which the menu nodes check.
        /// </summary>
        public static AdsManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;
                }
                return _instance;
            }
        }


        /// <summary>
        /// Shared by both networks, so a subscriber cannot tell which one raised an event.
        /// </summary>
        public event AdEvent OnInterstitialShow;
        public event AdEvent OnInterstitialHide;
        /// <summary>
        /// Raised when the user leaves the app from an interstitial.
        /// </summary>
        public event AdEvent OnInterstitialClick;
        public event AdEvent OnInterstitialLoaded;
        public event AdEvent OnInterstitialFailedToLoad;


        public event AdEvent OnVideoShow ;

        public AdmobManager admob;
        public AdcashManager adcash;

        public string     unityAdsAndroid;

        public string     unityAdsIOS;

        public bool       adsEnabled { get; private set; }

        /// <summary>
        /// Read on each load and show, so changing it at runtime switches the network for the next
        /// request.
        /// </summary>
        public bool       useAdcash;


        /// <summary>
        /// Each call adds another set of handlers, so it runs once, from the first instance's
        /// Awake.
        /// </summary>
        private void InitAdmob()
        {
            admob.OnInterstitialLoaded += OnAdLoaded;
            admob.OnInterstitialOpened += OnAdOpened;
            admob.OnInterstitialClosed += OnAdClosed;
            admob.OnInterstitialAppLefted += OnLeftApplication;
            admob.OnInterstitialLoadingFailed += OnAdFailedToLoad;
        }

        private void InitAdcahse()
        {
            adcash.OnAdLoaded += OnAdLoaded;
            adcash.OnAdOpened += OnAdOpened;
            adcash.OnAdClosed += OnAdClosed;
            adcash.OnAdFailedToLoad += OnAdFailedToLoad;
            adcash.OnLeftApplication += OnLeftApplication;
           
        }


        private void OnAdLoaded()
        {
            if (OnInterstitialLoaded!=null)
            {
                OnInterstitialLoaded();
            }
        }

        private void OnAdOpened()
        {
            if (OnInterstitialShow!=null)
            {
                OnInterstitialShow();
            }
        }

        private void OnAdClosed()
        {
            if (OnInterstitialHide!=null)
            {
                OnInterstitialHide();
            }
        }

        private void OnAdFailedToLoad()
        {
            if ( OnInterstitialFailedToLoad!=null)
            {
                OnInterstitialFailedToLoad();
            }
        }


        private void OnLeftApplication()
        {
            if (OnInterstitialClick!=null)
            {
                OnInterstitialClick();
            }
        }


        public void EnableAds()
        {
            adsEnabled = true;
            admob.EnableAds();
        }

        public void DisableAds()
        {
            adsEnabled = false;
            admob.DisableAds();
        }


        void Awake()
        {
            // Destroy(this) removes only this component, not its GameObject.
            if (_instance == null || _instance == this)
            {
                _instance = this;

                // Ads start enabled on every launch; only a later ads-level event can turn them
                // off.
                EnableAds();

                Advertisement.Initialize(unityAdsAndroid, false);
                    
                    
                InitAdcahse();
                InitAdmob();
                AdsSettings.OnAdsLevelChanged += AdsSettings_OnAdsLevelChanged;
            }
            else
            {
                Destroy(this);
            }

        }

        // Removed ads (level below 0) are off at once, as they are at the next start.
        void AdsSettings_OnAdsLevelChanged(int adsLevel)
        {
            if (adsLevel < 0)
            {
                DisableAds();
            }
        }

        void OnDestroy()
        {
            AdsSettings.OnAdsLevelChanged -= AdsSettings_OnAdsLevelChanged;
        }

        /// <summary>
        /// The id is used only on the admob path; both paths do nothing while ads are disabled.
        /// </summary>
        public void ShowInterstitial(string id)
        {
            if (adsEnabled)
            {
                Debug.Log("ShowInterstitial");
                if (useAdcash)
                {
                    adcash.ShowInterstitial();
                }
                else
                {
                    admob.ShowInterstitial(id);
                }
            }
        }
             

        public void LoadInterstitial(string id)
        {
            if (adsEnabled)
            {
                Debug.Log("LoadInterstitial");
                if (useAdcash)
                {
                    adcash.LoadInterstitial();
                }
                else
                {
                    admob.LoadInterstitial(id);
                }
            }
        }

        /// <summary>
        /// Not gated here; AdmobManager checks its own flag, which EnableAds and DisableAds keep in
        /// step.
        /// </summary>
        public void ShowSmartBanner(string id)
        {
            admob.ShowSmartBanner(id);
        }

        /// <summary>
        /// Hides without destroying, so a later show with the same ID reuses the banner.
        /// </summary>
        public void HideSmartBanner()
        {
            admob.HideSmartBanner(false);
        }

        /// <summary>
        /// Not gated by adsEnabled. Uses the rewardedVideoZone placement when it is ready and the
        /// default one otherwise; OnVideoShow fires right after the request, not when playback
        /// ends.
        /// </summary>
        public void ShowVideo()
        {
            if (Advertisement.IsReady("rewardedVideoZone"))
            {
                Advertisement.Show("rewardedVideoZone", null);
            }
            else
            {
                Advertisement.Show(null, null);
            }
            if (OnVideoShow!=null)
            {
                OnVideoShow();
            }
        }

    }
}
