/*
 * Checks the tank data layer: one TankData per type held by TankDataManager, unlocking by campaign
 * stars, upgrades and selection. It also checks the widgets, carousel and battle spawner that read
 * this data. Tests build their objects inside Build so components start up as they would in a
 * scene. They then drive LevelStats and Upgrade and check levels, events, the "<type>_level" keys
 * and what widgets show.
 */
using System.Linq;
using RENLEZA;
using RENLEZA.Game;
using RENLEZA.Shop;
using RENLEZA.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TankDataTests : BattleTest
{
	// One tank data for each required campaign level given, with three levels of stats.
	static TankDataManager Manager(params int[] reqLevels)
	{
		TankDataManager manager = new GameObject("TankDataManager").AddComponent<TankDataManager>();
		// Each array index is cast to TankType, which is why index 0 is BattleTank, 1 is ScoutTank
		// and 2 is HeavyTank in these tests.
		manager.tanksData = reqLevels.Select((req, i) =>
		{
			TankData data = new GameObject(((TankType)i).ToString()).AddComponent<TankData>();
			data.tankType = (TankType)i;
			data.tankName = "Tank " + i;
			data.tankIcon = new Texture2D { name = "Icon " + i };
			data.reqLevel = req;
			// There are three TankLevelStats, so a tank's level can reach index 2 and no further.
			data.levelStats = Enumerable.Range(0, 3).Select(n => data.gameObject.AddComponent<TankLevelStats>()).ToArray();
			return data;
		}).ToArray();
		return manager;
	}

	static GameObject[] Stars(Transform parent)
	{
		return Enumerable.Range(0, 3).Select(i =>
		{
			GameObject star = new GameObject("Star");
			star.transform.parent = parent;
			return star;
		}).ToArray();
	}

	/// <summary>
	/// The number of active stars is the level a star widget shows.
	/// </summary>
	static int Lit(GameObject[] stars)
	{
		return stars.Count(s => s.activeSelf);
	}

	[Fact]
	public void TanksUnlockByCampaignStarsAndUpgradeUpToTheirLastLevel()
	{
		// A saved HeavyTank level of 2 is used even though its reqLevel of 5 is not met.
		// BattleTank, with reqLevel 0, starts at 1 and saves it; ScoutTank, with reqLevel 2,
		// starts at 0.
		PlayerPrefs.SetInt("HeavyTank_level", 2);
		TankDataManager manager = null;
		Build(() => manager = Manager(0, 2, 5));
		TankData battle = manager.GetTankData(TankType.BattleTank);
		TankData scout = manager.GetTankData(TankType.ScoutTank);
		int updates = 0;
		scout.OnTankDataUpdated += () => updates++;
		Assert.Equal(new[] { 1, 0, 2 }, manager.tanksData.Select(d => d.level));
		Assert.Equal(1, PlayerPrefs.GetInt("BattleTank_level", 0));

		// Stars on level 1 leave the scout locked. Stars on level 2 meet its reqLevel, so it rises
		// to 1, fires its event once and saves the level.
		LevelStats.SetLevelStats(1, 1, LevelStats.LevelType.Campaign, 3);
		Assert.Equal(0, scout.level);
		LevelStats.SetLevelStats(1, 2, LevelStats.LevelType.Campaign, 1);
		Assert.Equal(1, scout.level);
		Assert.Equal(1, updates);
		Assert.Equal(1, PlayerPrefs.GetInt("ScoutTank_level", 0));

		// Two upgrades from level 1 stop at 2, the last index of levelStats, and currentStats
		// follows that index.
		battle.Upgrade();
		battle.Upgrade();
		Assert.Equal(2, battle.level);
		Assert.Same(battle.levelStats[2], battle.currentStats);
	}

	[Fact]
	public void TheFirstTankIsSelectedUntilAnotherIsAndTheWidgetShowsIt()
	{
		TankDataManager manager = null;
		TankWidgetUI widget = null;
		Build(() =>
		{
			manager = Manager(0, 0);
			widget = new GameObject("Widget").AddComponent<TankWidgetUI>();
			widget.nameLabel = widget.gameObject.AddComponent<UILabel>();
			widget.iconSprite = widget.gameObject.AddComponent<UISprite>();
		});
		// The first tank starts selected. Selecting Devastator, for which the manager holds no
		// data, keeps ScoutTank.
		Assert.Equal(TankType.BattleTank, manager.selectedTank.tankType);
		manager.SelectTank(TankType.ScoutTank);
		manager.SelectTank(TankType.Devastator);
		Assert.Equal(TankType.ScoutTank, manager.selectedTank.tankType);
		Assert.Null(manager.GetTankData(TankType.Devastator));
		// The widget shows the selection one frame later, using index 1's name and icon.
		Frames(1);
		Assert.Equal(new[] { "Tank 1", "Icon 1" }, new[] { widget.nameLabel.text, widget.iconSprite.spriteName });
	}

	[Fact]
	public void StarWidgetsShowTheLevelOfTheirTank()
	{
		TankDataManager manager = null;
		UITankStars fixedStars = null;
		UIShopTankStars shopStars = null;
		TankTypeController controller = null;
		Build(() =>
		{
			manager = Manager(0, 3);
			fixedStars = new GameObject("FixedStars").AddComponent<UITankStars>();
			fixedStars.stars = Stars(fixedStars.transform);
			controller = new GameObject("Controller").AddComponent<TankTypeController>();
			shopStars = controller.gameObject.AddComponent<UIShopTankStars>();
			shopStars.ttc = controller;
			shopStars.stars = Stars(shopStars.transform);
		});
		TankData battle = manager.GetTankData(TankType.BattleTank);
		// Both widgets follow the battle tank's level, going from 1 star to 2 after the upgrade.
		controller.SetTankType(TankType.BattleTank);
		Assert.Equal(new[] { 1, 1 }, new[] { Lit(fixedStars.stars), Lit(shopStars.stars) });
		battle.Upgrade();
		Assert.Equal(new[] { 2, 2 }, new[] { Lit(fixedStars.stars), Lit(shopStars.stars) });

		int forwarded = 0;
		controller.OnTankDataUpdated += () => forwarded++;
		// The locked scout shows 0 stars, and battle upgrades are not forwarded. Its reqLevel of 3
		// is met by stars on level 3, which forwards once and lights one star.
		controller.SetTankType(TankType.ScoutTank);
		Assert.Equal(0, Lit(shopStars.stars));
		battle.Upgrade();
		Assert.Equal(0, forwarded);
		LevelStats.SetLevelStats(1, 3, LevelStats.LevelType.Campaign, 1);
		Assert.Equal(new[] { 1, 1 }, new[] { forwarded, Lit(shopStars.stars) });
	}

	[Fact]
	public void TheCarouselShowsThePreviewOfTheCenteredTankAndItsLock()
	{
		GameObject[] previews = { Host.Prefab(() => new GameObject("Preview0")), Host.Prefab(() => new GameObject("Preview1")) };
		TankShopItem[] items = new TankShopItem[2];
		Menu menu = null;
		Build(() =>
		{
			Manager(0, 2);
			menu = new GameObject("Menu").AddComponent<Menu>();
			menu.DefaultNode = new GameObject("Shop").AddComponent<MenuChild>();
			TankSpawner spawner = new GameObject("Spawner").AddComponent<TankSpawner>();
			spawner.tankPosition = new GameObject("Stand").transform;
			spawner.tankPosition.position = new Vector3(0, 0, 3);
			UICenterOnChild carousel = new GameObject("Carousel").AddComponent<UICenterOnChild>();
			for (int i = 0; i < 2; i++)
			{
				items[i] = new GameObject("Item" + i).AddComponent<TankShopItem>();
				items[i].tankType = (TankType)i;
				items[i].shopTankPrefab = previews[i];
				items[i].tankSpawner = spawner;
				items[i].centerOnChild = carousel;
				// Only item 0 centers at start, so only Preview0 is spawned and only Node0 is
				// active.
				items[i].centerOnStart = i == 0;
				items[i].lockedWidget = new GameObject("Locked");
				items[i].unlockedWidget = new GameObject("Unlocked");
				items[i].requiredLevelLabel = items[i].gameObject.AddComponent<UILabel>();
				items[i].tankNode = new GameObject("Node" + i).AddComponent<MenuChild>();
			}
		});
		Frames(2);
		Assert.Equal(new[] { "Preview0(Clone)" }, Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Preview")).Select(t => t.name));
		Assert.Equal(new[] { "Node0" }, ActiveNodes());
		// Item 1 has reqLevel 2, so it shows its lock and the label "2".
		Assert.Equal(new[] { true, false }, new[] { items[1].lockedWidget.activeSelf, items[1].unlockedWidget.activeSelf });
		Assert.Equal("2", items[1].requiredLevelLabel.text);

		// Centering item 1 leaves a single preview, Preview1, placed at the stand's position.
		items[0].centerOnChild.CenterOn(items[1].transform);
		Frames(2);
		Transform preview = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Preview"));
		Assert.Equal("Preview1(Clone)", preview.name);
		Assert.Equal(new Vector3(0, 0, 3), preview.position);
		Assert.Equal(new[] { "Node1" }, ActiveNodes());
		// Stars on level 2 meet item 1's reqLevel, so it switches to its unlocked widget.
		LevelStats.SetLevelStats(1, 2, LevelStats.LevelType.Campaign, 1);
		Assert.Equal(new[] { false, true }, new[] { items[1].lockedWidget.activeSelf, items[1].unlockedWidget.activeSelf });
	}

	[Fact]
	public void TheBattleSpawnsTheSelectedTankTypeForEachTeamAtItsStart()
	{
		// The battle spawns the type stored under SelectedTank for the player's team, at (0, 0.5,
		// -6) with 6 HP.
		PlayerPrefsPlus.SetString("SelectedTank", "ScoutTank");
		Battle();
		Destroyable player = Find<Destroyable>("ScoutTank(Clone)");
		Assert.Equal(new Vector3(0, 0.5f, -6), player.transform.position);
		Assert.Equal(6f, player.HpMax);

		// A Team2 spawn uses a prefab named BattleTank2 and stands at z 6, facing toward negative
		// z.
		GameObject other = InstController.instance.InstantiatePlayer(TankType.BattleTank, Team.Team2, 0);
		Assert.Equal("BattleTank2(Clone)", other.name);
		Assert.Equal(Team.Team2, other.GetComponent<Target>().Team);
		Assert.Equal(new Vector3(0, 0.5f, 6), other.transform.position);
		Assert.True(other.transform.forward.z < -0.99f);
	}
}
