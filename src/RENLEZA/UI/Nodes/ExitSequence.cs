/*
 * Quits the application after the exit interstitial. With ads enabled it waits for the hide or
 * failed-load event; otherwise it quits at once. The quit is delayed by two end-of-frame waits.
 */
using System.Collections;
using UnityEngine;

namespace RENLEZA.UI.Nodes
{
    public class ExitSequence : NEShowInterstitial
    {
       
        protected override  void MakeAction()
        {
            if (Ads.AdsManager.instance && Ads.AdsManager.instance.adsEnabled)
            {
                Ads.AdsManager.instance.OnInterstitialHide += AdsManager_OnInterstitialHide;
                Ads.AdsManager.instance.OnInterstitialFailedToLoad += AdsManager_OnInterstitialLoadingFailed;
                // The base call shows or only loads the ad depending on action, and its own
                // handlers also move to nextNode if one is set.
                base.MakeAction();
            }
            else
            {
                StartCoroutine(Quit());
            }
        }

        void AdsManager_OnInterstitialLoadingFailed()
        {
            StartCoroutine(Quit());
        }

        void AdsManager_OnInterstitialHide()
        {
            StartCoroutine(Quit());
        }

        IEnumerator Quit()
        {
            // Two waits push the quit past the end of the current frame and the next one.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Application.Quit();
        }
    }
}
