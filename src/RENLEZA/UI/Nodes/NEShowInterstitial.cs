/*
 * Menu node that shows or only preloads an interstitial when its AdSwitch state fires, then
 * continues to nextNode. For Show with ads enabled, it waits for the ad's hide or failed-load
 * event before moving on, removing both handlers on whichever comes first. With no manager or ads
 * disabled, it moves at once. LoadOnly starts a load and moves on without waiting.
 */
using Ads;
using UnityEngine;

namespace RENLEZA.UI.Nodes
{
    public class NEShowInterstitial : AdSwitch
    {

        public enum Action
        {
            Show     = 0,
            LoadOnly = 1,
        }

        public float     adChance = 1.0f;
        public Action    action   = Action.Show;

        public MenuNode  nextNode;

        

        void AdsManager_OnInterstitialLoadingFailed()
        {
            // Both handlers are removed together so the other event cannot move the menu a second
            // time.
            Ads.AdsManager.instance.OnInterstitialHide -= AdsManager_OnInterstitialHide;
            Ads.AdsManager.instance.OnInterstitialFailedToLoad -= AdsManager_OnInterstitialLoadingFailed;
            Menu.instance.MoveTo(nextNode);
        }

        void AdsManager_OnInterstitialHide()
        {
            Ads.AdsManager.instance.OnInterstitialHide -= AdsManager_OnInterstitialHide;
            Ads.AdsManager.instance.OnInterstitialFailedToLoad -= AdsManager_OnInterstitialLoadingFailed;
            Menu.instance.MoveTo(nextNode);
        }

        protected override void MakeAction()
        {
            base.MakeAction();
            if (action == Action.Show)
            {
                if (Ads.AdsManager.instance == null || Ads.AdsManager.instance.adsEnabled == false)
                {
                    if (nextNode)
                        Menu.instance.MoveTo(nextNode);

                    return;
                }

                    // Without a nextNode the ad is still shown but nothing is subscribed, so the
                    // menu stays where it is.
                    if (nextNode)
                    {
                        Ads.AdsManager.instance.OnInterstitialHide += AdsManager_OnInterstitialHide;
                        Ads.AdsManager.instance.OnInterstitialFailedToLoad += AdsManager_OnInterstitialLoadingFailed;
                        
                    }
                    Ads.AdsManager.instance.ShowInterstitial(adId);
                
            }
            else if (action == Action.LoadOnly)
            {
                if (Ads.AdsManager.instance && Ads.AdsManager.instance.adsEnabled)
                    Ads.AdsManager.instance.LoadInterstitial(adId);
                
                if (nextNode) Menu.instance.MoveTo(nextNode);
            }
        }
    }
}
