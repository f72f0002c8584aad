/*
 * Checks the ad layer through menu navigation and direct calls. It covers AdSwitch components that
 * show, hide or load ads when their menu node changes state, shows queued while an ad loads, ads
 * removed by purchase, win and lose screens that wait for an interstitial, and the analytics lines
 * that ad shows produce. Managers puts an AdsManager and its two back ends on one object. Tests
 * reach it through AdsManager.instance and observe outcomes only through the strings in Printed,
 * the active menu nodes and Host.QuitRequested. AndroidAdMobController.Instance.noFill is set to
 * make the loads in between fail.
 */
using System.Linq;
using Ads;
using RENLEZA;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Banners and interstitials switched by the menu nodes, the video, removing the ads and what analytics hears of them.
public class AdsTests : EngineTest
{
	/// <summary>
	/// The base ad id; tests append a digit so that different ads can be told apart.
	/// </summary>
	const string AdId = "ca-app-pub-0000000000000000/000000000";

	/// <summary>
	/// The two back ends are added beside the AdsManager and assigned to its admob and adcash
	/// fields.
	/// </summary>
	static void Managers()
	{
		GameObject go = new GameObject("Managers");
		AdsManager ads = go.AddComponent<AdsManager>();
		ads.admob = go.AddComponent<AdmobManager>();
		ads.adcash = go.AddComponent<AdcashManager>();
	}

	/// <summary>
	/// Adds the switch to the node's object with the node state that triggers it and the ad id;
	/// callers then set the switch's action on the returned component.
	/// </summary>
	static T Switch<T>(MenuNode node, AdSwitch.State state, string adId) where T : AdSwitch
	{
		T adSwitch = node.gameObject.AddComponent<T>();
		adSwitch.state = state;
		adSwitch.adId = adId;
		return adSwitch;
	}

	[Fact]
	public void AdSwitchesActWhenTheirNodeReachesTheirState()
	{
		MenuChild main = null, child = null, other = null;
		Build(() =>
		{
			Managers();
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			main = new GameObject("Main").AddComponent<MenuChild>();
			child = new GameObject("Child").AddComponent<MenuChild>();
			child.RootNode = main;
			main.ChildNodes = new MenuNode[] { child };
			// Other names main as its root but is not in main's ChildNodes. The test expects
			// moving to other to make main Inactive, so the banner is hidden. Moving to child,
			// which is listed, makes main ChildActive and shows ad 2.
			other = new GameObject("Other").AddComponent<MenuChild>();
			other.RootNode = main;
			menu.DefaultNode = main;
			Switch<SmartBannerSwitch>(main, AdSwitch.State.Active, AdId + "1").action = SmartBannerSwitch.Action.Show;
			Switch<SmartBannerSwitch>(main, AdSwitch.State.Inactive, AdId + "1").action = SmartBannerSwitch.Action.Hide;
			Switch<InterstitialSwitch>(main, AdSwitch.State.ChildActive, AdId + "2").action = InterstitialSwitch.Action.Show;
			Switch<InterstitialSwitch>(other, AdSwitch.State.Active, AdId + "3").action = InterstitialSwitch.Action.LoadOnly;
		});
		int loads = 0;
		AdsManager.instance.OnInterstitialLoaded += () => loads++;
		// Two frames let the default node main become active. Only its banner switch acts, so
		// exactly one line is printed.
		Frames(2);
		Assert.Equal(new[] { "ad: banner shown" }, Printed);

		Menu.Instance.MoveTo(other);
		Frames(2);
		Assert.Equal("ad: banner hidden", Printed.Last());
		// The single load comes from other's LoadOnly switch; it prints nothing.
		Assert.Equal(1, loads);
		Menu.Instance.MoveBack();
		Frames(2);
		// Moving back makes main active again, which shows the banner once more.
		Assert.Equal("ad: banner shown", Printed.Last());

		Menu.Instance.MoveTo(child);
		Frames(2);
		Assert.Equal("ad: interstitial " + AdId + "2", Printed.Last());
	}

	// A show asked for while the ad loads waits for it; a failed load forgets the show; no ad shows once ads are off.
	[Fact]
	public void AnAdAskedForWhileItLoadsShowsOnceLoadedAndAFailedLoadForgetsTheShow()
	{
		Build(Managers);
		AdsManager ads = AdsManager.instance;
		ads.LoadInterstitial(AdId + "1");
		// The show is asked for before the load has finished, so nothing is printed until frames
		// pass.
		ads.ShowInterstitial(AdId + "1");
		Assert.Empty(Printed);
		Frames(2);
		Assert.Equal(new[] { "ad: interstitial " + AdId + "1" }, Printed);

		AndroidAdMobController.Instance.noFill = true;
		// The load fails while noFill is set, and the show asked for with it must be dropped. The
		// later successful load therefore prints nothing.
		ads.LoadInterstitial(AdId + "1");
		ads.ShowInterstitial(AdId + "1");
		Frames(2);
		AndroidAdMobController.Instance.noFill = false;
		ads.LoadInterstitial(AdId + "1");
		Frames(2);
		ads.DisableAds();
		// After DisableAds a show prints nothing, so only the first interstitial line is left in
		// Printed.
		ads.ShowInterstitial(AdId + "1");
		Frames(2);
		Assert.Single(Printed);
	}

	// The first managers are gone with their scene; the new ones hear the ad controller that lives on.
	[Fact]
	public void ManagersMadeAfterTheFirstAreGoneGetTheirAdsAndARemovedBannerShowsAgain()
	{
		Build(Managers);
		Object.Destroy(AdsManager.instance.gameObject);
		// One frame lets the destroyed managers go before the new ones are built.
		Frames(1);
		Build(Managers);
		AdsManager ads = AdsManager.instance;
		int loads = 0;
		ads.OnInterstitialLoaded += () => loads++;
		ads.LoadInterstitial(AdId + "1");
		ads.ShowInterstitial(AdId + "1");
		Frames(2);
		Assert.Equal(1, loads);
		Assert.Equal(new[] { "ad: interstitial " + AdId + "1" }, Printed);

		ads.admob.ShowSmartBanner(AdId + "1");
		ads.admob.HideSmartBanner(true);
		ads.admob.ShowSmartBanner(AdId + "1");
		// HideSmartBanner(true) prints the removed line, and a later ShowSmartBanner shows the
		// banner again; Skip(1) drops the interstitial line.
		Assert.Equal(new[] { "ad: banner shown", "ad: banner removed", "ad: banner shown" }, Printed.Skip(1));
	}

	[Fact]
	public void TheWinScreenMovesOnOnceForEachAdHoweverOftenItIsReached()
	{
		MenuChild win = null, figures = null;
		Build(() =>
		{
			Managers();
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			menu.DefaultNode = new GameObject("Main").AddComponent<MenuChild>();
			figures = new GameObject("Figures").AddComponent<MenuChild>();
			win = new GameObject("Win").AddComponent<MenuChild>();
			Switch<WinOrLostInterstitial>(win, AdSwitch.State.Active, AdId + "2").nextNode = figures;
		});
		int moves = 0;
		figures.OnNext_A += () => moves++;
		Frames(1);
		// Win is visited twice. Each visit must move on to Figures exactly once, so the count of
		// moves equals the visit number.
		for (int visit = 1; visit <= 2; visit++)
		{
			Menu.Instance.MoveTo(win);
			Frames(3);
			Assert.Equal(visit, moves);
			Assert.Equal(new[] { "Figures" }, ActiveNodes());
		}
	}

	// Then the menu and the exit, whose ad no longer moves the battle's screens; or the ad fails to load.
	[Theory]
	[InlineData("Win", "WinStats", "2", false)]
	[InlineData("Lose", "LoseStats", "3", false)]
	[InlineData("Win", "WinStats", "2", true)]
	[InlineData("Lose", "LoseStats", "3", true)]
	public void TheBattlesEndShowsAnInterstitialThenTheFigures(string end, string figures, string ad, bool noFill)
	{
		StartExample();
		AndroidAdMobController.Instance.noFill = noFill;
		// Takes the same path into the battle as BattleTest.Battle, from the main menu to a
		// running level.
		Do("frames 60", "click Back", "click Single", "click Play", "frames 5");
		Menu.Instance.MoveTo(Find<MenuNode>(end));
		Do("frames 3");

		Assert.Equal(new[] { figures }, ActiveNodes());
		// The interstitial line appears only when the load is not refused.
		Assert.Equal(!noFill, Printed.Contains("ad: interstitial " + AdId + ad));
		// Clicks the end screen's menu button, then presses Escape twice to reach the Exit node.
		Do("click " + end + "Menu", "frames 3", "key Escape", "key Escape", "frames 3");
		Assert.Equal(new[] { "Exit" }, ActiveNodes());
		Assert.Same(Menu.Instance.ExitNode, Menu.Instance.CurrentNode);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheExitQuitsWhenItsAdFailsToLoad()
	{
		StartExample();
		AndroidAdMobController.Instance.noFill = true;
		Do("frames 60", "click Back", "key Escape", "key Escape", "frames 3");

		Assert.Equal(new[] { "Exit" }, ActiveNodes());
		// With the exit's ad refused, the exit is expected to ask the host to quit and show no
		// interstitial.
		Assert.True(Host.QuitRequested);
		Assert.DoesNotContain(Printed, p => p.StartsWith("ad: interstitial"));
	}

	// Bought from the store, or with gold (and refused when the gold is short).
	[Theory]
	[InlineData(true, 0, true)]
	[InlineData(false, 100, true)]
	[InlineData(false, 150, false)]
	public void RemovedAdsAreOffFromTheNextStart(bool fromStore, int price, bool removed)
	{
		StartExample();
		Do("frames 60");
		if (fromStore)
			Billing.BillingManager.Instance.RaiseAdsRemoved();
		else
			PurchaseManager.instance.Purchase("remove_ads", price);
		Assert.Equal(removed, AdsSettings.adsRemoved);
		AdsSettings.adsLevel = 3;
		// Once ads are removed, writing 3 to adsLevel reads back -1; otherwise 3 is kept.
		Assert.Equal(removed ? -1 : 3, AdsSettings.adsLevel);

		// A host reset and a fresh start check that the removal outlasts the session.
		Host.Reset();
		Printed.Clear();
		StartExample();
		Do("frames 60", "click Back", "key Escape", "key Escape", "frames 3");
		Assert.Equal(!removed, AdsManager.instance.adsEnabled);
		Assert.Equal(!removed, Printed.Any(p => p.StartsWith("ad: ")));
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void RemovedAdsAreOffAtOnce()
	{
		StartExample();
		Do("frames 60");
		PurchaseManager.instance.Purchase("remove_ads", 0);
		// Clears the output after the purchase so that any later ad line would be visible.
		Printed.Clear();
		Do("click Back", "key Escape", "key Escape", "frames 3");
		Assert.DoesNotContain(Printed, p => p.StartsWith("ad: "));
		Assert.True(Host.QuitRequested);
	}

	[Theory]
	[InlineData(false, "ad: interstitial " + AdId + "2")]
	[InlineData(true, "ad: interstitial adcash")]
	public void TheBattleEventCountsTheFirstAdShownAndEveryAdIsATransaction(bool adcash, string interstitial)
	{
		BattleAnalytics battle = null;
		Build(() =>
		{
			Managers();
			Object.FindObjectOfType<AdsManager>().useAdcash = adcash;
			battle = new GameObject("Level").AddComponent<BattleAnalytics>();
			battle.eventName = "Battle";
		});
		battle.Send();
		// Sending before any ad is shown prints nothing, not even the battle event.
		Assert.Empty(Printed);

		AdsManager.instance.ShowVideo();
		AdsManager.instance.ShowInterstitial(AdId + "2");
		Frames(2);
		battle.Send();

		// Each ad prints its own line and then a transaction with its amount. The battle event
		// then records only the video, the first ad shown. With adcash the interstitial line names
		// adcash instead of the id.
		Assert.Equal(new[] { "ad: video rewardedVideoZone", "analytics: transaction Video 0.005 USD",
			interstitial, "analytics: transaction Interstitial 0.0013 USD", "analytics: Battle ShowAd=Video" }, Printed);
	}

	// From the fourth win in a row the win screen moves on without waiting for an ad.
	[Fact]
	public void AfterThreeWinsInARowTheWinScreenNoLongerWaitsForTheAd()
	{
		MenuChild main = null, lose = null, win = null, figures = null;
		Build(() =>
		{
			Managers();
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			main = new GameObject("Main").AddComponent<MenuChild>();
			menu.DefaultNode = main;
			figures = new GameObject("Figures").AddComponent<MenuChild>();
			lose = new GameObject("Lose").AddComponent<MenuChild>();
			// Lose goes on to main after its interstitial, and Win goes on to Figures.
			// ThisIsWinMenu marks only the win screen.
			lose.gameObject.AddComponent<ShowInterstitialOnActive>().ShowAfterInterstitial = main;
			win = new GameObject("Win").AddComponent<MenuChild>();
			ShowInterstitialOnActive waits = win.gameObject.AddComponent<ShowInterstitialOnActive>();
			waits.ShowAfterInterstitial = figures;
			waits.ThisIsWinMenu = true;
		});
		Frames(1);
		// Visits the lose screen and shows an interstitial there once, before the wins start.
		Menu.Instance.MoveTo(lose);
		Frames(1);
		AdsManager.instance.ShowInterstitial(AdId + "1");
		Frames(2);

		for (int wins = 1; wins <= 4; wins++)
		{
			Menu.Instance.MoveTo(win);
			Frames(2);
			// For wins one to three, Win is still active two frames after arrival; on the fourth
			// win the menu has already moved to Figures.
			Assert.Equal(new[] { wins < 4 ? "Win" : "Figures" }, ActiveNodes());
			Menu.Instance.MoveTo(main);
			Frames(1);
		}
	}
}
