/*
 * Shows the smart banner named by adId or hides the banner, and does nothing without an ads
 * manager.
 */
using UnityEngine;
using Ads;

public class SmartBannerSwitch : AdSwitch
{
    public enum Action
	{
        Show,
        Hide
    }
	public Action action;

	protected override void MakeAction()
	{
		if (action == Action.Show)
		{
			if (AdsManager.instance)
				AdsManager.instance.ShowSmartBanner(adId);
		}
		else if (action == Action.Hide)
		{
			if (AdsManager.instance)
				AdsManager.instance.HideSmartBanner();
		}
	}
}
