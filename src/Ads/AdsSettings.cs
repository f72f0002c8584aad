/*
 * Holds the global ads level and the saved removed flag. Awake subscribes to both purchase sources
 * and sets the level to 2. The setter forces -1 once ads are removed, saves the level and raises
 * OnAdsLevelChanged, which AdsManager uses to disable ads.
 */
using RENLEZA;
using UnityEngine;

namespace Ads
{
    public class AdsSettings : MonoBehaviour
    {

        private const string  ADS_LEVEL_KEY = "AdsLevel";

        private const string ADS_REMOVED    = "remove_ads";
        public  delegate void adsLevelChanged(int adsLevel);
        public  static event adsLevelChanged OnAdsLevelChanged;


        public static bool adsRemoved
        {
            get { return PlayerPrefsPlus.GetBool(ADS_REMOVED); }
            private set { PlayerPrefsPlus.SetBool(ADS_REMOVED,value);} 
        }

        private static int _adsLevel = 0;

        public static int  adsLevel
        {
            get { return _adsLevel; }
            // Example: after removal, setting 2 stores -1, and listeners receive -1.
            set { if (adsRemoved)
                    _adsLevel = -1;
                  else 
                    _adsLevel = value;
                  
                  PlayerPrefsPlus.SetInt(ADS_LEVEL_KEY, _adsLevel);
                   
                  if (OnAdsLevelChanged != null) OnAdsLevelChanged(_adsLevel);
            }
        }

        
        private void Awake()
        {
            Billing.BillingManager.Instance.OnAdsRemoved += BillingManager_OnAdsRemoved;
            PurchaseManager.instance.OnPurchaseCompleted += PurchaseManager_OnPurchaseCompleted;
            adsLevel = 2;
        }

        private void PurchaseManager_OnPurchaseCompleted(string id)
        {
            // The product id equals the key of the saved removed flag, so Purchase has already
            // stored that flag under the same key.
            if (id == ADS_REMOVED)
            {
                RemoveAds();
            } 
        }

        void BillingManager_OnAdsRemoved()
        {
            RemoveAds();
        }

        void RemoveAds()
        {
            adsRemoved = true;
            adsLevel = -1;
        }

        
    }
}
