/*
 * Drives the menu in two ways: through the example's own commands, or through small menus built in
 * code with Node, which makes a MenuChild under a given root. The assertions read the active
 * nodes, the colliders and sprite alpha of buttons, label texts, and printed sound and ad lines.
 * They also read engine state such as Time.timeScale and the loaded level.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The menu tree, going back, the toggles on the nodes and the way from the menu into a battle and out.
public class MenuTests : EngineTest
{
	static void ToMainScreen()
	{
		// Sixty frames carry the start past the intro to the first-start offer, and Back leaves it
		// for Main.
		StartExample();
		Do("frames 60", "click Back");
	}

	/// <summary>
	/// A null root makes a top node.
	/// </summary>
	static MenuChild Node(string name, MenuNode root)
	{
		MenuChild node = new GameObject(name).AddComponent<MenuChild>();
		node.RootNode = root;
		return node;
	}

	[Fact]
	public void TheIntroPlaysOnceThenTheRemoveAdsOfferShowsOnlyAtTheFirstStart()
	{
		StartExample();
		Do("frames 1");
		Assert.Equal(new[] { "Intro" }, ActiveNodes());
		Assert.True(Find<UILabel>("Title").gameObject.activeInHierarchy);
		Assert.DoesNotContain(Object.FindObjectsOfType<UILabel>(), l => l.name == "Ready");
		// Music starts at a fifth of the stored volume and is at full volume 230 frames later.
		Assert.Equal(UserSettings.MusicVolume * 0.2f, MusicPlayer.Instance.audio.volume, 3);

		Do("frames 30");
		Assert.Contains("sound: start", Printed);
		Assert.Equal(new[] { "AdsFeature" }, ActiveNodes());
		Assert.Equal("$0.99", Find<UILabel>("AdsPrice").text);
		Do("frames 200");
		Assert.Equal(UserSettings.MusicVolume, MusicPlayer.Instance.audio.volume, 3);

		// The engine is reset but not the saved data, so the second start is no longer the first
		// and shows Main without the offer.
		Host.Reset();
		StartExample();
		Do("frames 30");
		Assert.Equal(new[] { "Main" }, ActiveNodes());
	}

	[Fact]
	public void AButtonMovesOnAndEscapeOrTheBackButtonReturnWithTheButtonsUsableAgain()
	{
		ToMainScreen();
		UIEventTrigger single = Find<UIEventTrigger>("Single");
		Do("click Single");
		Assert.Equal(new[] { "Single" }, ActiveNodes());
		Assert.Equal(MenuState.ChildActive, Find<MenuNode>("Main").CurrentState);
		// The button that led away is disabled and half transparent while its node's child is
		// active; going back restores both.
		Assert.False(single.collider.enabled);
		Assert.Equal(0.5f, single.GetComponent<UISprite>().alpha);

		Do("key Escape");
		Assert.Equal(new[] { "Main" }, ActiveNodes());
		Assert.True(single.collider.enabled);
		Assert.Equal(1f, single.GetComponent<UISprite>().alpha);

		Do("click Single", "click Back");
		Assert.Equal(new[] { "Main" }, ActiveNodes());
		// Three clicks but two click sounds: the two on Single.
		Assert.Equal(2, Printed.Count(p => p == "sound: click"));
	}

	// A frame is 0.02 s: the second Escape comes 0.3 s or 0.34 s after the first.
	[Theory]
	[InlineData(14, true)]
	[InlineData(16, false)]
	public void ASecondEscapeWithinAThirdOfASecondGoesToTheExitAndQuitsAfterTheAd(int framesBetween, bool exits)
	{
		ToMainScreen();
		Do("click Single", "key Escape", "frames " + framesBetween, "key Escape", "frames 2");

		// With 14 frames the second Escape falls inside a third of a second: Exit shows, the
		// interstitial ad is printed and a quit is requested within the two frames. With 16 frames
		// it counts as a new single back to Main.
		Assert.Equal(new[] { exits ? "Exit" : "Main" }, ActiveNodes());
		Assert.Equal(exits, Printed.Contains("ad: interstitial ca-app-pub-0000000000000000/0000000004"));
		Assert.Equal(exits, Host.QuitRequested);
	}

	[Fact]
	public void ThePageButtonsStepThroughTheShopPagesAndStopAtTheEnds()
	{
		ToMainScreen();
		// PrevPage on the first page stays on ShopTanks.
		Do("click ShopButton", "frames 2", "click PrevPage", "frames 1");
		Assert.Equal(new[] { "ShopTanks" }, ActiveNodes());
		Assert.Equal(MenuState.ChildActive, Find<MenuNode>("Shop").CurrentState);
		Assert.NotNull(Find<UILabel>("ShopGold"));

		// The second NextPage is ignored: ShopPowerUps is one page after ShopTanks, as the
		// PrevPage below shows.
		Do("click NextPage", "frames 1", "click NextPage", "frames 1");
		Assert.Equal(new[] { "ShopPowerUps" }, ActiveNodes());
		Do("click PrevPage", "frames 1");
		Assert.Equal(new[] { "ShopTanks" }, ActiveNodes());
	}

	[Fact]
	public void ANodesTogglesSwitchTheBackButtonAndObjectSwitchesWithItsStateAndDoubleBackStillExits()
	{
		MenuChild top = null, locked = null;
		NGUIButtonSwitch back = null, other = null;
		Build(() =>
		{
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			top = Node("Top", null);
			locked = Node("Locked", top);
			menu.DefaultNode = top;
			menu.ExitNode = Node("Exit", top);
			back = new GameObject("Back").AddComponent<NGUIButtonSwitch>();
			back.gameObject.AddComponent<BoxCollider>();
			menu.BackButton = back;
			other = new GameObject("Other").AddComponent<NGUIButtonSwitch>();
			other.gameObject.AddComponent<BoxCollider>();
			ToggleBackButton noBack = locked.gameObject.AddComponent<ToggleBackButton>();
			noBack.OnActive = ToggleAction.Disable;
			noBack.OnInactive = ToggleAction.Enable;
			ToggleObjectSwitches switches = locked.gameObject.AddComponent<ToggleObjectSwitches>();
			switches.Components = new ObjectSwitch[] { other };
			switches.OnActive = ToggleAction.Enable;
			switches.OnInactive = ToggleAction.Disable;
		});
		// On start, Locked is inactive, so its switch toggle has already disabled the other
		// button.
		Frames(1);
		Assert.False(other.collider.enabled);

		Menu.Instance.MoveTo(locked);
		Frames(1);
		// The Escape is ignored because Locked's toggle has turned the back button off.
		Host.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal(new[] { "Locked" }, ActiveNodes());
		Assert.False(back.collider.enabled);
		Assert.True(other.collider.enabled);

		// One frame after the first Escape, the second is a double back, which reaches Exit even
		// from a node with its back button off; leaving Locked turns back on and other off.
		Host.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal(new[] { "Exit" }, ActiveNodes());
		Assert.True(back.collider.enabled);
		Assert.False(other.collider.enabled);

		// Back from the exit leaves it.
		Host.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal(new[] { "Top" }, ActiveNodes());
	}

	// Each show slides in from the start and each hide slides out, the second time too.
	[Fact]
	public void APanelSlidesInAndOutEachTime()
	{
		TweenPosition show = null, hide = null;
		RENLEZA.UI.TweenController panel = null;
		Build(() =>
		{
			GameObject go = new GameObject("Panel");
			show = go.AddComponent<TweenPosition>();
			show.from = new Vector3(0, -100, 0);
			hide = go.AddComponent<TweenPosition>();
			hide.to = new Vector3(0, 100, 0);
			show.duration = hide.duration = 0.1f;
			panel = go.AddComponent<RENLEZA.UI.TweenController>();
			panel.forwardTweenPosition = show;
			panel.backTweenPosition = hide;
		});
		for (int time = 0; time < 2; time++)
		{
			panel.Show();
			Frames(1);
			// 0.02 s of the 0.1 s show is a fifth of the way from −100 to 0, so −80.
			Assert.Equal(-80f, panel.transform.localPosition.y, 3);
			Frames(5);
			panel.Hide();
			Frames(1);
			// The hide starts from 0, where the show ended, and after one frame is a fifth of the
			// way to 100, so 20; by six frames it is done and the panel is deactivated.
			Assert.Equal(20f, panel.transform.localPosition.y, 3);
			Frames(5);
			Assert.False(panel.gameObject.activeSelf);
		}
	}

	// In a menu and offline, as the tests run.
	[Theory]
	[InlineData(Usage.MainMenu, true)]
	[InlineData(Usage.Offline, true)]
	[InlineData(Usage.Online, false)]
	public void ANodeBehaviourActsOnlyInTheGameModeItIsMeantFor(Usage usage, bool acts)
	{
		GameObject content = null;
		Build(() =>
		{
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			menu.DefaultNode = Node("Top", null);
			content = new GameObject("Content");
			content.SetActive(false);
			ToggleContent toggle = menu.DefaultNode.gameObject.AddComponent<ToggleContent>();
			toggle.UseWithGameMode = usage;
			toggle.Content = new[] { content };
			toggle.OnActive = ToggleAction.Enable;
		});
		Frames(1);
		// Content starts inactive, so it is active only if the toggle ran its Enable when Top
		// became active at start.
		Assert.Equal(acts, content.activeSelf);
	}

	[Fact]
	public void AMenuRootGoesBackToTheStaticNodeItWasReachedFrom()
	{
		MenuChild a = null, b = null, dynamic = null;
		MenuRoot shared = null;
		TransferBack transfer = null;
		Build(() =>
		{
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			a = Node("A", null);
			b = Node("B", a);
			dynamic = Node("Dynamic", b);
			dynamic.DynamicRoot = true;
			shared = new GameObject("Shared").AddComponent<MenuRoot>();
			menu.DefaultNode = a;
			GameObject button = new GameObject("TransferBack");
			transfer = button.AddComponent<TransferBack>();
			transfer.trigger = button.AddComponent<UIEventTrigger>();
		});
		Frames(1);

		// Reached from A, the shared root sends Transfer back to A.
		Menu.Instance.MoveTo(shared);
		Frames(1);
		transfer.Transfer();
		Frames(1);
		Assert.Equal(new[] { "A" }, ActiveNodes());

		Menu.Instance.MoveTo(b);
		Menu.Instance.MoveTo(dynamic);
		// Reached through a DynamicRoot node, the shared root records B, the static node before
		// it, rather than Dynamic.
		Menu.Instance.MoveTo(shared);
		Frames(1);
		Assert.Equal(b, shared.RootNode);
		transfer.Transfer();
		Frames(1);
		Assert.Equal(new[] { "B" }, ActiveNodes());
	}

	[Fact]
	public void NextAndRetryLoadTheNextAndTheSameLevel()
	{
		ToMainScreen();
		Do("click Single", "click Play");
		Assert.Contains("screen: Single (loading)", Printed);
		// One start sound from the intro and one from Play.
		Assert.Equal(2, Printed.Count(p => p == "sound: start"));
		Do("frames 5");
		// The level counters were reset to 1 by the base class, so the first level shown is Level
		// 1.
		Assert.Equal("Level 1", Find<UILabel>("LevelLabel").text);

		Menu.Instance.MoveTo(Find<MenuNode>("WinStats"));
		Do("frames 1", "click Next", "frames 5");
		Assert.Equal("Level 2", Find<UILabel>("LevelLabel").text);

		Menu.Instance.MoveTo(Find<MenuNode>("LoseStats"));
		Do("frames 1", "click Retry", "frames 5");
		// Retry reloads the same level, so the label still reads Level 2.
		Assert.Equal("Level 2", Find<UILabel>("LevelLabel").text);
	}

	[Fact]
	public void QuitFromThePauseReturnsToTheMainMenuOnTheSinglePlayerScreen()
	{
		ToMainScreen();
		Do("click Single", "click Play", "frames 5");
		Assert.Equal(new[] { "GameGUI" }, ActiveNodes());
		Do("click Pause", "frames 1");
		Assert.Equal(0f, Time.timeScale);
		Do("click Resume", "frames 1");
		Assert.Equal(1f, Time.timeScale);

		Do("click Pause", "frames 1", "click Quit", "frames 2");
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		Assert.Equal(new[] { "Single" }, ActiveNodes());
		// Quitting from the pause restores the time scale the pause set to 0.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ChoosingMultiplayerThenPlayWaitsForPlayersInsteadOfLoading()
	{
		int waits = 0;
		Build(() =>
		{
			GameObject button = new GameObject("Multi");
			button.AddComponent<UIEventTrigger>();
			button.AddComponent<SelectGameType>().Select = GameType.MultiPlayer;
			button.AddComponent<PlayButton>();
		});
		LevelLoadingController.Instance.OnWaitingForPlayers += () => waits++;
		Find<UIEventTrigger>("Multi").OnClick();
		Frames(1);

		Assert.Equal(GameType.MultiPlayer, LevelLoadingController.Instance.GameType);
		Assert.Equal(1, waits);
		// Choosing multiplayer raises the waiting event once and loads no scene at all.
		Assert.Equal(string.Empty, Application.loadedLevelName);
	}

	// The volumes are kept in memory from the first read, so the test puts them back.
	[Fact]
	public void SoundsPlayAtTheStoredVolumeAndMutedSoundOrMusicStaysSilent()
	{
		float sound = UserSettings.SoundVolume, music = UserSettings.MusicVolume;
		try
		{
			StartExample();
			Assert.Contains("music: music", Printed);
			UserSettings.SetSoundVolume(1.5f);
			// 1.5 is stored as 1, and later −0.2 is stored as 0.
			Assert.Equal(1f, PlayerPrefs.GetFloat("SoundVolume", 0));
			SoundPlayer.Instance.Play("start", 0.5f);
			// An unknown sound name prints nothing.
			SoundPlayer.Instance.Play("nothing");
			Assert.Equal(new[] { "sound: start" }, Printed.Where(p => p.StartsWith("sound: ")));

			UserSettings.SetSoundVolume(-0.2f);
			UserSettings.SetMusicVolume(0);
			Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume", 1));
			Host.Reset();
			Printed.Clear();
			StartExample();
			Do("frames 60", "click Back");
			Assert.Equal(new[] { "Main" }, ActiveNodes());
			// With sound and music at zero, a whole start to the main screen prints no sound or
			// music line.
			Assert.DoesNotContain(Printed, p => p.StartsWith("sound: ") || p.StartsWith("music: "));
		}
		finally
		{
			UserSettings.SetSoundVolume(sound);
			UserSettings.SetMusicVolume(music);
		}
	}
}
