/*
 * On activation, waits for an interstitial to be hidden or fail to load before moving to
 * ShowAfterInterstitial. It moves at once when ads are unavailable or off, or after a streak of
 * wins.
 */
using UnityEngine;
using Ads;

public sealed class ShowInterstitialOnActive : NodeEvents 
{
	/// <summary>
	/// Static, so every instance shares it: win menus count up and any other menu resets it. The
	/// fourth win in a row and later ones skip the wait.
	/// </summary>
	static int winCount;
    public MenuNode ShowAfterInterstitial;
	public bool ThisIsWinMenu;
	
	protected override void OnCurrent_A()
	{
		base.OnCurrent_A();
		
        Debug.Log("ShowInterstitialOnGameover_OnCurrent_A");
        Debug.Log("AdsManager.Instance is "+AdsManager.instance);
		
		if (ThisIsWinMenu)
		{
			winCount++;
		}
		else
		{
			winCount = 0;
		}
		
		AdsManager ads = AdsManager.instance;

		if (ads == null || !ads.adsEnabled || winCount>3)
		{
			MoveToNextMenu();
		}
		else
		{
			//Setup callback; an ad that fails to load moves on too
			ads.OnInterstitialHide += MoveToNextMenu;
			ads.OnInterstitialFailedToLoad += MoveToNextMenu;
		}
	}
	
	protected override void OnCurrent_I()
	{
        base.OnCurrent_I();
        
		if (AdsManager.instance != null)
		{
			AdsManager.instance.OnInterstitialHide -= MoveToNextMenu;
			AdsManager.instance.OnInterstitialFailedToLoad -= MoveToNextMenu;
		}
	}
	
	void MoveToNextMenu()
	{
        Debug.Log("MoveToNextMenu, win:"+ThisIsWinMenu);
		if (AdsManager.instance != null)
		{
			// Unsubscribing first keeps a later hide or failure from moving the menu again.
			AdsManager.instance.OnInterstitialHide -= MoveToNextMenu;
			AdsManager.instance.OnInterstitialFailedToLoad -= MoveToNextMenu;
		}
		
		Menu.Instance.MoveTo(ShowAfterInterstitial);
	}
}
