/*
 * Either shows or only loads the interstitial named by adId, and does nothing when no ads manager
 * exists.
 */
using UnityEngine;
using Ads;

public class InterstitialSwitch : AdSwitch 
{
	public enum Action
	{
		Show,
		LoadOnly
	}
	public Action action;

	protected override void MakeAction()
	{
		if (action == Action.Show)
		{
			if (AdsManager.instance)
				AdsManager.instance.ShowInterstitial(adId);
		}
		else if (action == Action.LoadOnly)
		{
			if (AdsManager.instance)
				AdsManager.instance.LoadInterstitial(adId);
		}
	}
}
