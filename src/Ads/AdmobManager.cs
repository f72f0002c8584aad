/*
 * Wraps the shared AndroidAdMobController for one smart banner and one interstitial, gated by
 * adsEnabled. Awake attaches handlers to the controller's interstitial events. Each handler
 * updates the loaded and loading flags, then re-raises the event through this class's own events.
 * Loading or showing switches the controller's interstitial unit ID only when it differs. A show
 * requested during a load is deferred through showIBannerAsap until the load callback runs.
 */
using System;
using UnityEngine;

namespace Ads
{
    public class AdmobManager : MonoBehaviour
    {
        public event AdEvent OnInterstitialLoaded;
        public event AdEvent OnInterstitialOpened;
        public event AdEvent OnInterstitialClosed;
        public event AdEvent OnInterstitialAppLefted;
        public event AdEvent OnInterstitialLoadingFailed;

        public bool adsEnabled { get; private set; }
        /// <summary>
        /// Set by the load callback and cleared by an open, a failed load, or any ShowInterstitial
        /// call while ads are enabled.
        /// </summary>
        public bool iBannerIsLoaded { get; private set; }
        /// <summary>
        /// True from LoadInterstitial until the controller reports loaded, opened or failed.
        /// </summary>
        public bool iBannerIsLoading { get; private set; }

        public string  smartBannerID = "ca-app-pub-0000000000000000/0000000001";
        public string  iBannerOnWon =  "ca-app-pub-0000000000000000/0000000002";
        public string  iBannerOnLost = "ca-app-pub-0000000000000000/0000000003";
        public string  iBannerOnClose = "ca-app-pub-0000000000000000/0000000004";


        private AndroidAdMobController aac;
        /// <summary>
        /// Null while no banner exists; destroying goes through the controller by the banner's id
        /// and resets this to null.
        /// </summary>
        private GoogleMobileAdBanner smartBanner;

        /// <summary>
        /// Set by ShowInterstitial during a load so the load callback shows the ad at once; an open
        /// or a failure clears it.
        /// </summary>
        bool showIBannerAsap;


        private void OnInterstitialLoad()
        {
            iBannerIsLoaded = true;
            iBannerIsLoading = false;

            if (OnInterstitialLoaded!=null)
            {
                OnInterstitialLoaded();
            }

            if (showIBannerAsap)
            {
                aac.ShowInterstitialAd();
            }
            
        }

        void OnInterstitialOpen()
        {
            iBannerIsLoaded = false;
            iBannerIsLoading = false;
            showIBannerAsap = false;
            
            if (OnInterstitialOpened!=null)
            {
                OnInterstitialOpened();
            }            
        }

        void OnInterstitialClose()
        {            
            if (OnInterstitialClosed != null)
            {                
                OnInterstitialClosed();
            }
            
        }


        void OnInterstitialLeftApplication()
        {
            if (OnInterstitialAppLefted!=null)
            {
                OnInterstitialAppLefted();
            }            
        }

        void OnInterstitialLoadingFail()
        {
            iBannerIsLoaded = false;
            iBannerIsLoading = false;
            showIBannerAsap = false;

            if (OnInterstitialLoadingFailed != null)
            {
                OnInterstitialLoadingFailed();
            }            
        }


        public void Awake()
        {
            aac = SA_Singleton<AndroidAdMobController>.Instance;
            // The controller is initialised once; every instance attaches its handlers, also one
            // created after the controller is already inited, and removes them in OnDestroy.
            if (!aac.IsInited)
            {
                // Init receives the won-screen ID, so that interstitial unit stays in use until a
                // call with another ID switches it.
                aac.Init(smartBannerID, iBannerOnWon);
            }

            aac.OnInterstitialLoaded += OnInterstitialLoad;
            aac.OnInterstitialOpened += OnInterstitialOpen;
            aac.OnInterstitialClosed += OnInterstitialClose;
            aac.OnInterstitialLeftApplication += OnInterstitialLeftApplication;
            aac.OnInterstitialFailedLoading += OnInterstitialLoadingFail;
        }

        /// <summary>
        /// Detaches the same five handlers so the controller singleton keeps no references to this
        /// destroyed component.
        /// </summary>
        void OnDestroy()
        {
            aac.OnInterstitialLoaded -= OnInterstitialLoad;
            aac.OnInterstitialOpened -= OnInterstitialOpen;
            aac.OnInterstitialClosed -= OnInterstitialClose;
            aac.OnInterstitialLeftApplication -= OnInterstitialLeftApplication;
            aac.OnInterstitialFailedLoading -= OnInterstitialLoadingFail;
        }

        public void EnableAds()
        {
            adsEnabled = true;
        }

        /// <summary>
        /// Destroys the cached banner but leaves any interstitial and its flags as they are.
        /// </summary>
        public void DisableAds()
        {
            adsEnabled = false;
            if (smartBanner!=null)
            {
                aac.DestroyBanner(smartBanner.id);
                smartBanner = null;
            }
        }


        /// <summary>
        /// Example: loading "A" while the controller holds "B" switches the unit to "A", starts the
        /// load and marks it loading. Ignored while ads are disabled.
        /// </summary>
        public void LoadInterstitial(string id)
        {
            if (adsEnabled)
            {
                if (aac.InterstisialUnitId != id)
                {
                    aac.SetInterstisialsUnitID(id);
                }

                aac.LoadInterstitialAd();
                iBannerIsLoading = true;                
            }
        }


        /// <summary>
        /// Order: show a loaded ad; otherwise defer if a load is running; otherwise ask the
        /// controller to start an interstitial with its current unit ID; otherwise log an error.
        /// </summary>
        public void ShowInterstitial()
        {
            
            if (adsEnabled)
            {
                if (iBannerIsLoaded)
                {
                    
                    aac.ShowInterstitialAd();
                }
                else
                {
                    if (iBannerIsLoading)
                    {
                        showIBannerAsap = true;
                    }
                    else
                    if (!String.IsNullOrEmpty(aac.InterstisialUnitId))
                    {
                        aac.StartInterstitialAd();
                    }
                    else
                    {
                        Debug.LogError("iBannerId is null or empty");
                    }
                    
                }
                // Cleared in every enabled branch, so the next call does not treat the same ad as
                // loaded.
                iBannerIsLoaded = false;
            }
        }

        /// <summary>
        /// Unlike LoadInterstitial, the unit ID is switched even while ads are disabled; only the
        /// show is gated.
        /// </summary>
        public void ShowInterstitial(string id)
        {
            if (aac.InterstisialUnitId != id)
            {
                aac.SetInterstisialsUnitID(id);
            }
           
            ShowInterstitial();
        }

        /// <summary>
        /// When enabled: with no banner yet, one is created at bottom centre; with a different unit
        /// ID, the banner is destroyed and recreated; with the same ID, the existing banner is
        /// shown again.
        /// </summary>
        public void ShowSmartBanner(string id)
        {
            if (adsEnabled)
            {
                if (smartBanner == null)
                {
                    if (aac.BannersUunitId != id)
                    {
                        aac.SetBannersUnitID(id);
                    }
                    smartBanner = aac.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);

                }
                else
                {
                    if (aac.BannersUunitId != id)
                    {
                        aac.DestroyBanner(smartBanner.id);
                        aac.SetBannersUnitID(id);
                        smartBanner = aac.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
                    }
                    else
                    {
                        smartBanner.Show();
                    }                    
                }
            }           
        }

        /// <summary>
        /// Does nothing without a banner; hiding keeps it for a later show with the same ID, and
        /// destroying makes the next show create a new one.
        /// </summary>
        public void HideSmartBanner(bool destroy)
        {
            if (smartBanner!=null)
            {
                if (destroy)
                {
                    aac.DestroyBanner(smartBanner.id);
                    smartBanner = null;
                }
                else
                {
                    smartBanner.Hide();
                }                
            }    
        }


    }
}
