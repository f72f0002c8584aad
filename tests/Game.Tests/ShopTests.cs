/*
 * Drives the shop through the engine test host by starting either the example scene, reached with
 * ToShop, or a bare player built by StartPlayer. Each test then sends scripted input through Do
 * and checks gold, owned items, PlayerPrefs keys and printed log lines. Values written to
 * PlayerPrefs before a scene starts act as the save the player loads, and the tests read the keys
 * back afterwards to see what was stored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Gold, the selected tank, owned power-ups and the shop screen that sells them.
public class ShopTests : EngineTest
{
	/// <summary>
	/// Waits 60 frames for the example scene to settle, then clicks Back and ShopButton to open the
	/// shop. With powerUps set, it clicks NextPage to turn to the page the tests see as
	/// ShopPowerUps.
	/// </summary>
	static void ToShop(bool powerUps)
	{
		StartExample();
		Do("frames 60", "click Back", "click ShopButton", "frames 2");
		if (powerUps)
			Do("click NextPage", "frames 2");
	}

	// A player with two tanks, the second coming with the speed power-up, as a scene would hold it.
	static void StartPlayer()
	{
		Build(() =>
		{
			GameObject battle = Host.Prefab(() => Tank("BattleTank", false));
			GameObject scout = Host.Prefab(() => Tank("ScoutTank", true));
			Player player = new GameObject("Player").AddComponent<Player>();
			// The order matters to the tests: BattleTank is the tank selected by default, and
			// ScoutTank is the one that carries PU_Speed.
			player.tanks = new[] { battle, scout };
			// The save-migration test expects this value to be written back to the Version key.
			player.currentVersion = "1.1";
		});
	}

	/// <summary>
	/// Builds a bare tank whose only component is TankPowerUps, with PU_Speed set from the flag.
	/// </summary>
	static GameObject Tank(string name, bool speed)
	{
		GameObject tank = new GameObject(name);
		tank.AddComponent<TankPowerUps>().PU_Speed = speed;
		return tank;
	}

	[Fact]
	public void BuyingAPowerUpSpendsTheGoldKeepsItAndReportsThePurchase()
	{
		ToShop(true);
		Assert.Equal("100", Find<UILabel>("ShopGold").text);
		// PU_Health costs 50, so the example save's 100 gold drops to 50. The analytics line
		// reports that price, with the selected BattleTank as its label.
		Do("click BuyPU_Health", "frames 1");

		Assert.Equal(50, Player.Gold);
		Assert.Equal("50", Find<UILabel>("ShopGold").text);
		Assert.True(Player.PU_Health);
		Assert.Equal(ShopItem.Status.Purchased, Find<ShopItem>("PU_Health").ItemStatus);
		Assert.True(Find<UIEventTrigger>("SelectPU_Health").gameObject.activeInHierarchy);
		Assert.DoesNotContain(Object.FindObjectsOfType<UIEventTrigger>(), t => t.name == "BuyPU_Health");
		Assert.Contains("analytics: hit event category=Purchase action=PU_Health screen=MainMenu label=BattleTank value=50", Printed);
		Assert.Contains("sound: click", Printed);
		Assert.Equal(new[] { "ShopPowerUps" }, ActiveNodes());

		// What the gold can't pay is dimmed, and a click on it buys nothing.
		Assert.Equal(1f, Find<UISprite>("BuyPU_Speed").alpha);
		// At 0.75 alpha an item is priced above the 50 gold left, so the click that follows must
		// change nothing.
		Assert.Equal(0.75f, Find<UISprite>("BuyPU_BouncyBullets").alpha);
		Do("click BuyPU_BouncyBullets", "frames 1");
		Assert.Equal(50, Player.Gold);
		Assert.False(Player.PU_BouncyBullets);

		// The shop opens again on the page it was left on.
		Do("key Escape", "frames 20");
		Assert.Equal(new[] { "Main" }, ActiveNodes());
		// Show reopens the shop on ShopPowerUps rather than its first page.
		Shop.Instance.Show();
		Do("frames 2");
		Assert.Equal(new[] { "ShopPowerUps" }, ActiveNodes());
	}

	[Fact]
	public void TheFreeTankIsOwnedAtOnceAndTheScoutUnlocksWithStarsOnLevelOne()
	{
		// Seeds 300 gold before the scene loads. After the ScoutTank is bought, 100 is left, so
		// the test implies a price of 200.
		PlayerPrefs.SetInt("Gold", 300);
		ToShop(false);
		Assert.True(PlayerPrefsPlus.GetBool("BattleTank"));
		Assert.DoesNotContain(Printed, p => p.StartsWith("analytics: hit"));
		Assert.Equal(new[] { "BattleTank" }, Object.FindObjectsOfType<ShopItem>().Select(i => i.name).ToArray());

		// The handler is removed in finally, so a throwing SetLevelStats can't leave it attached
		// to the static event.
		int updates = 0;
		LevelStats.LevelStatsUpdated count = () => updates++;
		LevelStats.OnLevelStatsUpdated += count;
		try
		{
			// Gives world 1, level 1 two campaign stars. The 0 read back for (1,2) and (2,1) shows
			// that both numbers are part of the key.
			LevelStats.SetLevelStats(1, 1, LevelStats.LevelType.Campaign, 2);
		}
		finally
		{
			LevelStats.OnLevelStatsUpdated -= count;
		}
		Assert.Equal(1, updates);
		Assert.Equal(2, LevelStats.GetLevelStats(1, 1, LevelStats.LevelType.Campaign));
		Assert.Equal(0, LevelStats.GetLevelStats(1, 2, LevelStats.LevelType.Campaign));
		Assert.Equal(0, LevelStats.GetLevelStats(2, 1, LevelStats.LevelType.Campaign));

		// The shop is rebuilt from the saved stars, which is why ScoutTank now shows as Available.
		Host.Reset();
		ToShop(false);
		Assert.Equal(ShopItem.Status.Available, Find<ShopItem>("ScoutTank").ItemStatus);
		Do("click BuyScoutTank", "frames 1");
		Assert.Equal(100, Player.Gold);
		Assert.Equal("ScoutTank", Player.SelectedTankId);
		Assert.Equal(ShopItem.Status.Purchased, Find<ShopItem>("ScoutTank").ItemStatus);

		// Choosing a tank is also saved under the SelectedTank key.
		Do("click SelectBattleTank", "frames 1");
		Assert.Equal("BattleTank", Player.SelectedTankId);
		Assert.Equal("BattleTank", PlayerPrefs.GetString("SelectedTank", ""));
	}

	[Fact]
	public void SpendingRefusesNegativeAmountsAndMoreThanTheGold()
	{
		StartPlayer();
		int changes = 0;
		Player.GoldChanged count = () => changes++;
		Player.OnGoldChanged += count;
		try
		{
			// A negative amount and one above the 100 balance both fail, and MakeGold(-1) changes
			// nothing. None of these raises OnGoldChanged.
			Assert.False(Player.SpendGold(-5));
			Assert.False(Player.SpendGold(101));
			Player.MakeGold(-1);
			Assert.Equal(100, Player.Gold);
			Assert.Equal(0, changes);

			// Spending exactly the balance succeeds, stores 0 and fires the event once. The -1
			// default tells a missing key apart from a stored 0.
			Assert.True(Player.SpendGold(100));
			Assert.Equal(0, Player.Gold);
			Assert.Equal(0, PlayerPrefs.GetInt("Gold", -1));
			Assert.Equal(1, changes);
		}
		finally
		{
			Player.OnGoldChanged -= count;
		}
	}

	// The last claim was some days ago with a stored streak; a claim pays 20 gold a day of streak, 100 at most.
	[Theory]
	[InlineData(1, 2, 3, 60)]
	[InlineData(1, 7, 8, 100)]
	[InlineData(2, 4, 1, 20)]
	[InlineData(0, 3, 0, 0)]
	public void TheDailyBonusGrowsOnFollowingDaysStartsAgainAfterAGapAndPaysOnceADay(int daysAgo, int streak, int bonus, int gold)
	{
		// Worked rows: a claim the day after a streak of 2 makes the streak 3 and pays 3×20 = 60.
		// A streak of 8 would pay 160 but is capped at 100. A two-day gap resets the streak to 1
		// and pays 20. A second claim on the same day pays 0 and leaves Bonus at 0.
		StartPlayer();
		DateTime last = DateTime.Now.Date.AddDays(-daysAgo);
		PlayerPrefs.SetInt("Bonus", streak);
		// The last claim date is stored as three separate ints for day, month and year.
		PlayerPrefs.SetInt("Day", last.Day);
		PlayerPrefs.SetInt("Month", last.Month);
		PlayerPrefs.SetInt("Year", last.Year);

		Player.GetDailyBonus();

		Assert.Equal(100 + gold, Player.Gold);
		Assert.Equal(bonus, PlayerPrefs.GetInt("Bonus", -1));
		Assert.Equal(0, Player.dailyBonus);
	}

	[Theory]
	[InlineData("", 1000)]
	[InlineData("1.0", 5000)]
	public void ASaveWithoutAVersionHasItsOldTankKeysRenamedAndItsGoldCapped(string version, int gold)
	{
		// Without a Version key, tank_2 is renamed to ScoutTank in both the owned flag and
		// SelectedTank, and 5000 gold is capped at 1000. With "1.0" nothing is renamed and the
		// 5000 stays.
		PlayerPrefs.SetInt("Gold", 5000);
		PlayerPrefs.SetInt("tank_2", 1);
		PlayerPrefs.SetString("SelectedTank", version == "" ? "tank_2" : "ScoutTank");
		if (version != "")
			PlayerPrefs.SetString("Version", version);
		StartPlayer();

		Assert.Equal(gold, Player.Gold);
		Assert.Equal(gold, PlayerPrefs.GetInt("Gold", 0));
		Assert.Equal(version == "", PlayerPrefsPlus.GetBool("ScoutTank"));
		Assert.Equal("ScoutTank", Player.SelectedTankId);
		Assert.Equal("1.1", PlayerPrefs.GetString("Version", ""));
	}

	[Fact]
	public void APowerUpIsOwnedWhenBoughtOrWhenTheSelectedTankComesWithIt()
	{
		StartPlayer();
		Assert.False(Player.PU_Speed);
		// Selecting ScoutTank makes PU_Speed count as owned, because that tank comes with it.
		Player.SetSelectedTank("ScoutTank");
		Assert.True(Player.GetItemStatusFromId("PU_Speed"));
		Assert.False(Player.GetItemStatusFromId("PU_Health"));

		PlayerPrefsPlus.SetBool("PU_Health", true);
		PlayerPrefsPlus.SetBool("PU_Speed", true);
		Assert.True(Player.GetItemStatusFromId("PU_Health"));
		// RemovePU clears the bought PU_Health, yet the test expects the stored PU_Speed key to
		// stay true.
		Player.RemovePU();
		Assert.False(Player.PU_Health);
		Assert.True(PlayerPrefsPlus.GetBool("PU_Speed"));

		// An unknown tank id leaves the current selection as it was.
		Player.SetSelectedTank("NoSuchTank");
		Assert.Equal("ScoutTank", Player.SelectedTankId);
	}
}
