using UnityEngine;
using Ads;

/// <summary>
/// Shows an interstitial and then moves to nextNode; it moves at once if ads are off or a load has
/// failed.
/// </summary>
public class WinOrLostInterstitial : InterstitialSwitch
{
    public MenuNode nextNode;

	bool adLoadingFailed = false;
	
	protected override void Awake()
	{
		base.Awake();

        if (AdsManager.instance && AdsManager.instance.adsEnabled)
		{
			AdsManager.instance.OnInterstitialFailedToLoad += AdsManager_OnInterstitialLoadingFailed;
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (AdsManager.instance)
		{
			AdsManager.instance.OnInterstitialFailedToLoad -= AdsManager_OnInterstitialLoadingFailed;
			AdsManager.instance.OnInterstitialHide -= AdsManager_OnInterstitialHide;
		}
	}

    private void AdsManager_OnInterstitialHide()
	{
		Menu.Instance.MoveTo(nextNode);
	}

    private void AdsManager_OnInterstitialLoadingFailed ()
    {
		// The flag is never reset, so a single failure skips every later ad from this component.
		adLoadingFailed = true;
		// A screen waiting for the ad that failed moves on, as it would once the ad was hidden.
		if (Menu.Instance.CurrentNode == MyNode)
			Menu.Instance.MoveTo(nextNode);
    }
	
    protected override void MakeAction()
	{
		if (AdsManager.instance && AdsManager.instance.adsEnabled && !adLoadingFailed)
		{
			// Added once however often the node is reached, so one hide moves once.
			AdsManager.instance.OnInterstitialHide -= AdsManager_OnInterstitialHide;
			AdsManager.instance.OnInterstitialHide += AdsManager_OnInterstitialHide;

			base.MakeAction();
		}
		else
		{
			Menu.Instance.MoveTo(nextNode);
		}
	}
}
