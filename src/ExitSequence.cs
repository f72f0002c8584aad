/*
 * Quits the application once an exit interstitial is hidden or fails to load. It quits at once
 * when there is no ads manager or ads are off.
 */
using UnityEngine;
using Ads;

public class ExitSequence : InterstitialSwitch
{
	protected override void MakeAction()
	{
		if (AdsManager.instance && AdsManager.instance.adsEnabled)
		{
			AdsManager.instance.OnInterstitialHide += AdsManager_OnInterstitialHide;
			AdsManager.instance.OnInterstitialFailedToLoad += AdsManager_OnInterstitialLoadingFailed;
			
			base.MakeAction();
		}
		else
		{
			Quit();
		}
    }

    private void AdsManager_OnInterstitialLoadingFailed ()
    {
		Quit();
    }

    private void AdsManager_OnInterstitialHide()
	{
		Quit();
	}

	private void Quit()
	{
		Application.Quit();
	}
}
