// The host's part of the start: builds the prefabs and the scenes with the game's own components,
// wiring their fields as the scene files would. Art and sounds are blank placeholders with a name.
using UnityEngine;
using Ads;
using Billing;
using RENLEZA;
using RENLEZA.Game;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Register fills the static fields below once; the scene builders it registers read them later,
/// when Host loads a scene. Register therefore has to run before any scene is built: BuildMainMenu
/// reads shopTanks, and BuildGame reads playerTanks through Data.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These scene names are passed to Host.RegisterScene. Program loads MainMenu at start, and
	/// Managers hands Arena to LevelLoadingController as the multiplayer scene.
	/// </summary>
	public const string MainMenu = "MainMenu";
	public const string Game = "Game";
	public const string Arena = "Arena";
	/// <summary>
	/// Hull puts tanks on one layer and Bullet puts bullets on another, so the two kinds of object
	/// are kept apart by layer.
	/// </summary>
	const int TankLayer = 8;
	const int BulletLayer = 9;

	/// <summary>
	/// These stay null until Register has run. Hull, PlayerTank, EnemyTank, the builders and
	/// Managers only read them.
	/// </summary>
	static AudioClip shotClip, explosionClip, clickClip, startClip, musicClip;
	static GameObject playerBullet, enemyBullet, goldDrop, healthDrop, enemyTank, patrolTank;
	static GameObject[] playerTanks, shopTanks;
	// The UI sits under its own root, away from the battlefield, as NGUI's does.
	static Transform uiRoot;

	public static void Register()
	{
		// The clips come first because Hull, the tank prefabs and Managers store them in their
		// fields.
		shotClip = Clip("shot");
		explosionClip = Clip("explosion");
		clickClip = Clip("click");
		startClip = Clip("start");
		musicClip = Clip("music");

		// The shard is built before the player's bullet, which takes it as its cluster prefab; the
		// shard is itself a shattering bullet with no cluster. Bullets and drops are built before
		// the tanks, which take them as bullet prefabs and drop rewards.
		GameObject shard = Host.Prefab(() => Bullet("Shard", true, true, null));
		playerBullet = Host.Prefab(() => Bullet("Bullet", true, false, shard));
		enemyBullet = Host.Prefab(() => Bullet("EnemyBullet", false, false, null));
		goldDrop = Host.Prefab(() => Drop("GoldDrop", DropController.DropType.Gold));
		healthDrop = Host.Prefab(() => Drop("HealthDrop", DropController.DropType.Health));
		enemyTank = Host.Prefab(() => EnemyTank(false));
		patrolTank = Host.Prefab(() => EnemyTank(true));
		// Each tank type has a prefab for either team; the second team's plays the opponent online.
		// The shop's tanks: what Player selects, with the power-ups each comes with (none here).
		shopTanks = new GameObject[4];
		for (int i = 0; i < shopTanks.Length; i++)
		{
			TankType type = (TankType)i;
			// Each shop tank is an empty object named after TankType i and carrying only
			// TankPowerUps, covering types 0 to 3 in order. Player.tanks and the shop's tank
			// entries both use this array.
			shopTanks[i] = Host.Prefab(() => new GameObject(type.ToString()).AddComponent<TankPowerUps>().gameObject);
		}
		// Each tank type has two entries, and the type is i / 2. An even index is the Team1 tank
		// with the bare type name; an odd index is the Team2 tank with "2" appended. The level is
		// 1 + i / 2. Data depends on this pairing.
		playerTanks = new GameObject[8];
		for (int i = 0; i < playerTanks.Length; i++)
		{
			TankType type = (TankType)(i / 2);
			playerTanks[i] = Host.Prefab(() => PlayerTank(type.ToString() + (i % 2 == 0 ? "" : "2"), i % 2 == 0 ? Team.Team1 : Team.Team2, 1 + i / 2));
			// Each tank is registered as a resource under the name it was built with.
			Host.RegisterResource(playerTanks[i].name, playerTanks[i]);
		}

		// Only the builders are registered here; they run when Host loads the scene. Game and
		// Arena share BuildGame and differ only in whether enemies are placed.
		Host.RegisterScene(MainMenu, BuildMainMenu);
		Host.RegisterScene(Game, () => BuildGame(true));
		Host.RegisterScene(Arena, () => BuildGame(false));
	}

	// ---- building blocks ----

	static AudioClip Clip(string name)
	{
		// A blank clip whose only content is its name.
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so x, y and z are relative to the parent. With a
		// null parent they are world coordinates.
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Go(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	// A hidden panel that ToggleContent shows with its node.
	static GameObject Panel(string name, Transform parent)
	{
		// With a null parent the panel goes under the current scene's uiRoot, so uiRoot must be
		// set before this is called. The panel stays inactive until a ToggleContent enables it.
		GameObject panel = Go(name, parent ?? uiRoot);
		panel.SetActive(false);
		return panel;
	}

	// An NGUI button: a collider to be clicked, a sprite, a caption and what it does.
	static GameObject Button(string name, Transform parent, string caption)
	{
		// Program.Click refuses a button whose BoxCollider is disabled, which is how
		// ToggleColliders blocks clicks. The caption is a child label named after the button plus
		// "Caption", with its text in square brackets; for example "Shop" shows as "[Shop]".
		GameObject button = Go(name, parent ?? uiRoot);
		button.AddComponent<BoxCollider>();
		button.AddComponent<UISprite>();
		button.AddComponent<UIEventTrigger>();
		Label(name + "Caption", button.transform, "[" + caption + "]");
		return button;
	}

	static T Button<T>(string name, Transform parent, string caption) where T : Component
	{
		// Adds the click behaviour to the button object itself and returns it, so callers can set
		// its fields in place.
		return Button(name, parent, caption).AddComponent<T>();
	}

	static void OnClick(GameObject button, MonoBehaviour target, string method)
	{
		// The method is named by a string. Renaming it on the target class leaves this entry
		// pointing at a name that no longer exists.
		button.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(target, method));
	}

	static T Node<T>(string name, Transform parent, MenuNode root, params GameObject[] content) where T : MenuNode
	{
		// Each node gets its RootNode and a ToggleContent. Its content is enabled while the node
		// is active and disabled while a child is active or the node is inactive. The shop changes
		// the child case after creating its node. With no content passed, Content is an empty
		// array.
		T node = Go(name, parent).AddComponent<T>();
		node.RootNode = root;
		ToggleContent toggle = node.gameObject.AddComponent<ToggleContent>();
		toggle.Content = content;
		toggle.OnActive = ToggleAction.Enable;
		toggle.OnChildActive = ToggleAction.Disable;
		toggle.OnInactive = ToggleAction.Disable;
		return node;
	}

	static Transform Explosion(Transform parent)
	{
		// Starts inactive. Bullet and Hull each give their object a child explosion of its own and
		// store it in an explosion field.
		GameObject explosion = Go("Explosion", parent);
		explosion.AddComponent<AudioSource>();
		explosion.AddComponent<Light>();
		ExplosionLight light = explosion.AddComponent<ExplosionLight>();
		light.intensityMax = 2;
		light.timeMult = 8;
		light.lightOnAwake = true;
		explosion.SetActive(false);
		return explosion.transform;
	}

	// ---- prefabs ----

	static GameObject Bullet(string name, bool isPlayerBullet, bool isShatter, GameObject clusterPrefab)
	{
		GameObject go = Go(name, null);
		go.layer = BulletLayer;
		go.AddComponent<Rigidbody>();
		// A small sphere collider on a rigidbody, on the bullet layer.
		go.AddComponent<SphereCollider>().radius = 0.15f;
		Bullet bullet = go.AddComponent<Bullet>();
		bullet.isPlayerBullet = isPlayerBullet;
		bullet.isShatter = isShatter;
		bullet.damage = 1;
		bullet.bulletSpeed = 20;
		bullet.clusterPrefab = clusterPrefab;
		bullet.explosion = Explosion(go.transform);
		return go;
	}

	static GameObject Drop(string name, DropController.DropType type)
	{
		GameObject go = Go(name, null);
		// A trigger collider, so the pickup detects a tank touching it without blocking it.
		SphereCollider trigger = go.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		go.AddComponent<DropController>().dropType = type;
		return go;
	}

	// Hull with a director for its heading, a turret with one shot point, and a hidden explosion.
	static GameObject Hull(string name, Team team, Destroyable destroyable, GameObject bullet, out TankTower tower, out Transform director)
	{
		// Hull works on the object that the caller's Destroyable is already on. This lets the
		// caller choose the Destroyable type (NetDestroyable for players, plain Destroyable for
		// enemies) and its hit points. Hull then renames the object and adds physics, sound, the
		// team and the turret.
		GameObject go = destroyable.gameObject;
		go.name = name;
		go.layer = TankLayer;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.drag = 2;
		go.AddComponent<SphereCollider>().radius = 0.45f;
		go.AddComponent<AudioSource>();
		destroyable.explosion = Explosion(go.transform);
		destroyable.explosionClip = explosionClip;
		Target target = go.AddComponent<Target>();
		target.Team = team;
		target.Type = TargetType.Tank;
		// The director and tower are children of the hull. They are handed back through out
		// parameters so the caller can give them to its mover and attacker.
		director = Go("Director", go.transform).transform;
		tower = Go("Tower", go.transform).AddComponent<TankTower>();
		tower.bulletPrefab = bullet;
		tower.recoil = 0.2f;
		// The single shot point sits one unit ahead along the tower's local z axis, and its
		// ParticleSystem serves as the shot flare.
		GameObject point = Go("ShotPoint", tower.transform, 0, 0, 1);
		point.AddComponent<ParticleSystem>();
		ShotPoint shotPoint = point.AddComponent<ShotPoint>();
		shotPoint.shotFlare = point.GetComponent<ParticleSystem>();
		tower.shotPoints = new ShotPoint[] { shotPoint };
		return go;
	}

	static GameObject PlayerTank(string name, Team team, int level)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<PhotonView>();
		NetDestroyable destroyable = go.AddComponent<NetDestroyable>();
		// Register passes levels 1 to 4, so player tanks get 5 to 8 hit points; enemies get 2.
		destroyable._hpMax = 4 + level;
		TankTower tower;
		Transform director;
		// Hull returns go itself, so the return value is not kept.
		Hull(name, team, destroyable, playerBullet, out tower, out director);
		go.AddComponent<NetPlayerPowerUps>();
		go.AddComponent<PlayerHost>();
		NetMovingPlayer moving = go.AddComponent<NetMovingPlayer>();
		moving.maxSpeed = 300;
		moving.directorTform = director;
		NetAttackerPlayer attacker = go.AddComponent<NetAttackerPlayer>();
		attacker.tankTower = tower;
		attacker.shotClip = shotClip;
		attacker.shotDelay = 0.3f;
		attacker.cooldownInc = 0.5f;
		attacker.cooldownTime = 2;
		Go("Body", go.transform).AddComponent<MeshRenderer>();
		go.AddComponent<TankRenderer>();
		return go;
	}

	// An AI tank that roams its move area at random, or (patrol) follows movement patterns.
	static GameObject EnemyTank(bool patrol)
	{
		// Every enemy prefab is named "Enemy"; Enemy() renames each copy when it is placed.
		GameObject go = new GameObject("Enemy");
		Destroyable destroyable = go.AddComponent<Destroyable>();
		destroyable._hpMax = 2;
		TankTower tower;
		Transform director;
		Hull("Enemy", Team.Team2, destroyable, enemyBullet, out tower, out director);
		// A patrol tank gets the plain Moving plus MovingByPatterns; any other tank gets MovingAI.
		// That is why the cast in the else branch holds, and why startNavTime is set only there.
		Moving moving = patrol ? go.AddComponent<Moving>() : go.AddComponent<MovingAI>();
		moving.maxSpeed = 60;
		moving.directorTform = director;
		if (patrol)
			go.AddComponent<MovingByPatterns>();
		else
			((MovingAI)moving).startNavTime = 3;
		AttackerAI attacker = go.AddComponent<AttackerAI>();
		attacker.tankTower = tower;
		attacker.shotClip = shotClip;
		attacker.shotDelay = 1.5f;
		attacker.shotSpread = 1;
		DropReward drops = go.AddComponent<DropReward>();
		// Two reward variants: gold worth 10 with chance 100, and health worth 2 with chance 30.
		drops.DropVariants = new DropReward.DropVariant[] {
			new DropReward.DropVariant { Drop = goldDrop, Value = 10, Chance = 100 },
			new DropReward.DropVariant { Drop = healthDrop, Value = 2, Chance = 30 } };
		return go;
	}

	// ---- the main menu ----

	static void BuildMainMenu()
	{
		// uiRoot is set first because Managers builds the loading screen through LabelPanel, whose
		// null-parent Panel places it under uiRoot before it is moved under Managers.
		uiRoot = Go("UIRoot", null, 0, 1000, 0).transform;
		Transform managers = Managers();
		MainMenu menu = Go("Menu", uiRoot).AddComponent<MainMenu>();
		Transform m = menu.transform;

		// The back button, which the menu switches on and off.
		GameObject back = Button("Back", null, "Back");
		// The back button sits directly under uiRoot, not inside any panel, so no node's
		// ToggleContent hides it; only the NGUIButtonSwitch handed to the menu switches it.
		back.AddComponent<MoveBack>();
		back.AddComponent<NGUIButtonClickSound>();
		menu.BackButton = back.AddComponent<NGUIButtonSwitch>();

		// Intro: the title shows piece by piece, then the main screen.
		GameObject introPanel = Panel("IntroPanel", null);
		// Title and Ready start hidden so the intro animation can reveal them: the title at time
		// 0, and "Ready!" at 0.5 together with the start clip.
		GameObject title = Label("Title", introPanel.transform, "TANKS").gameObject;
		GameObject ready = Label("Ready", introPanel.transform, "Ready!").gameObject;
		title.SetActive(false);
		ready.SetActive(false);
		MenuChild intro = Node<MenuChild>("Intro", m, null, introPanel);
		AnimatedToggleContent animation = intro.gameObject.AddComponent<AnimatedToggleContent>();
		animation.AnimationItems = new AnimatedToggleContent.AnimationItem[] {
			new AnimatedToggleContent.AnimationItem { time = 0, content = new GameObject[] { title } },
			new AnimatedToggleContent.AnimationItem { time = 0.5f, content = new GameObject[] { ready }, AudioClip = startClip } };
		// Turns the back button off while the intro is active and back on once it is inactive.
		ToggleBackButton noBack = intro.gameObject.AddComponent<ToggleBackButton>();
		noBack.OnActive = ToggleAction.Disable;
		noBack.OnInactive = ToggleAction.Enable;

		// Main screen.
		GameObject mainPanel = Panel("MainPanel", null);
		GoldLabel("Gold", mainPanel.transform);
		TransferToMenu toSingle = Button<TransferToMenu>("Single", mainPanel.transform, "Single player");
		TransferToMenu toMulti = Button<TransferToMenu>("Multi", mainPanel.transform, "Multiplayer");
		MoveToShop toShop = Button<MoveToShop>("ShopButton", mainPanel.transform, "Shop");
		MenuChild main = Node<MenuChild>("Main", m, null, mainPanel);
		// Set here rather than with the animation, because the main node did not yet exist when
		// the intro was built.
		animation.NextNode = main;
		ToggleColliders colliders = main.gameObject.AddComponent<ToggleColliders>();
		// The three main buttons' colliders are on while main is active and off while one of its
		// children is active, so Program.Click refuses them behind a submenu. The dim component
		// applies the same rule to their sprites.
		colliders.Components = new Collider[] { toSingle.collider, toMulti.collider, toShop.collider };
		colliders.OnActive = ToggleAction.Enable;
		colliders.OnChildActive = ToggleAction.Disable;
		ToggleUIWidgetsAlpha dim = main.gameObject.AddComponent<ToggleUIWidgetsAlpha>();
		dim.Components = new UIWidget[] { toSingle.GetComponent<UISprite>(), toMulti.GetComponent<UISprite>(), toShop.GetComponent<UISprite>() };
		dim.OnActive = ToggleAction.Enable;
		dim.OnChildActive = ToggleAction.Disable;
		// Two banner switches on main: one shows the banner when main becomes active, the other
		// hides it when main becomes inactive.
		AdSwitchOn<SmartBannerSwitch>(main, AdSwitch.State.Active).action = SmartBannerSwitch.Action.Show;
		AdSwitchOn<SmartBannerSwitch>(main, AdSwitch.State.Inactive).action = SmartBannerSwitch.Action.Hide;

		// The remove-ads offer, shown once.
		GameObject adsPanel = Panel("AdsPanel", null);
		Label("AdsOffer", adsPanel.transform, "No more ads!");
		// The price label starts empty and is linked through PriceLabel to the BillingPurchase
		// placed on Managers.
		UILabel price = Label("AdsPrice", adsPanel.transform, "");
		BillingPurchase purchase = managers.gameObject.AddComponent<BillingPurchase>();
		purchase.price = "$0.99";
		price.gameObject.AddComponent<PriceLabel>().billingPurchase = purchase;
		MenuChild adsFeature = Node<MenuChild>("AdsFeature", m, main, adsPanel);
		main.gameObject.AddComponent<ShowAdsFeature>().adsFeatureNode = adsFeature;

		// Single player.
		GameObject singlePanel = Panel("SinglePanel", null);
		Label("SingleTitle", singlePanel.transform, "Single player");
		Button<SelectSingleGameType>("Campaign", singlePanel.transform, "Campaign").Select = SingleGameType.Campaign;
		GameObject play = Button("Play", singlePanel.transform, "Play");
		play.AddComponent<PlayButton>();
		PlaySound startSound = play.AddComponent<PlaySound>();
		// "start" is the name Register gave startClip, the one clip handed to SoundPlayer in
		// Managers. The click then calls this component's Play method.
		startSound.Name = "start";
		OnClick(play, startSound, "Play");
		MenuChild single = Node<MenuChild>("Single", m, main, singlePanel);
		single.gameObject.AddComponent<SinglePlayerNodeEvents>();
		single.gameObject.AddComponent<RememberDefaultNode>();
		// When single player opens, the interstitial switch only loads an ad.
		AdSwitchOn<InterstitialSwitch>(single, AdSwitch.State.Active).action = InterstitialSwitch.Action.LoadOnly;
		toSingle.NextNode = single;

		// Multiplayer: connecting, failed, the room screen and waiting for players.
		MenuChild connecting = Node<MenuChild>("Connecting", m, main, LabelPanel("ConnectingPanel", "Connecting..."));
		MenuChild failed = Node<MenuChild>("ConnectionFailed", m, main, LabelPanel("FailedPanel", "Connection failed"));
		GameObject multiPanel = Panel("MultiPanel", null);
		Label("MultiTitle", multiPanel.transform, "Multiplayer");
		Button<PlayButton>("MultiPlay", multiPanel.transform, "Play");
		MenuChild multi = Node<MenuChild>("Multi", m, main, multiPanel);
		PhotonConnectionMenu connection = multi.gameObject.AddComponent<PhotonConnectionMenu>();
		connection.Connecting = connecting;
		connection.ConnectionFailed = failed;
		toMulti.NextNode = multi;
		GameObject waitingPanel = Panel("WaitingPanel", null);
		MenuChild waiting = Node<MenuChild>("Waiting", m, multi, waitingPanel);
		WaitingPlayersMenu waitingMenu = waiting.gameObject.AddComponent<WaitingPlayersMenu>();
		waitingMenu.waitingLabel = Label("WaitingLabel", waitingPanel.transform, "Waiting for players");
		waitingMenu.timerLabel = Label("TimerLabel", waitingPanel.transform, "");
		waitingMenu.waitingString = "Waiting for players";
		waitingMenu.startingString = "Starting!";
		// Waiting is the multiplayer node's only child and is also handed to the menu directly.
		multi.ChildNodes = new MenuNode[] { waiting };
		menu.Waiting = waiting;

		// Shop: a page of tanks and a page of power-ups.
		GameObject shopPanel = Panel("ShopPanel", null);
		GoldLabel("ShopGold", shopPanel.transform);
		GameObject tanksPanel = Panel("TanksPanel", null);
		// The tank at index i costs i * 200 and needs level i: the first is free at level 0, and
		// the fourth costs 600 at level 3.
		for (int i = 0; i < shopTanks.Length; i++)
			ShopEntry(tanksPanel.transform, shopTanks[i].name, i * 200, i, true);
		GameObject powerUpsPanel = Panel("PowerUpsPanel", null);
		// Power-ups need level 0 and are not tanks, so their second button reads "<id> owned"
		// instead of "Select <id>".
		ShopEntry(powerUpsPanel.transform, "PU_Health", 50, 0, false);
		ShopEntry(powerUpsPanel.transform, "PU_Speed", 50, 0, false);
		ShopEntry(powerUpsPanel.transform, "PU_BouncyBullets", 80, 0, false);
		MenuChild shop = Node<MenuChild>("Shop", m, main, shopPanel);
		// The shop keeps its panel enabled while one of its pages is active, so the gold label and
		// page buttons stay visible across page changes.
		shop.GetComponent<ToggleContent>().OnChildActive = ToggleAction.Enable;
		shop.gameObject.AddComponent<ShopMenu>();
		shop.gameObject.AddComponent<Shop>();
		// Both pages have main as their root but are listed as the shop's children. RadioChildren
		// switches between them, starting on the tanks page, and the arrow buttons call ToNext and
		// ToPrev by name.
		MenuChild tanksPage = Node<MenuChild>("ShopTanks", m, main, tanksPanel);
		MenuChild powerUpsPage = Node<MenuChild>("ShopPowerUps", m, main, powerUpsPanel);
		shop.ChildNodes = new MenuNode[] { tanksPage, powerUpsPage };
		RadioChildren pages = shop.gameObject.AddComponent<RadioChildren>();
		pages.DefaultChild = tanksPage;
		OnClick(Button("NextPage", shopPanel.transform, ">"), pages, "ToNext");
		OnClick(Button("PrevPage", shopPanel.transform, "<"), pages, "ToPrev");

		// Exit: the goodbye ad, then quit.
		MenuChild exit = Node<MenuChild>("Exit", m, main, LabelPanel("ExitPanel", "Goodbye!"));
		// The exit node's ExitSequence acts when the node becomes active, and gets its own adId in
		// place of the shared default.
		ExitSequence exitSequence = AdSwitchOn<ExitSequence>(exit, AdSwitch.State.Active);
		exitSequence.adId = "ca-app-pub-0000000000000000/0000000004";

		// Lists every node built with main as its root except the two shop pages, which belong to
		// the shop.
		main.ChildNodes = new MenuNode[] { adsFeature, single, connecting, failed, multi, shop, exit };
		// The menu opens on the intro; the exit node is what it goes to when leaving.
		menu.DefaultNode = intro;
		menu.ExitNode = exit;
	}

	static void GoldLabel(string name, Transform parent)
	{
		// The label starts empty; CurrencyUpdate on the same object is given it as its gold label.
		UILabel gold = Label(name, parent, "");
		gold.gameObject.AddComponent<CurrencyUpdate>().goldLabel = gold;
	}

	static GameObject LabelPanel(string name, string text)
	{
		// A hidden panel holding one child label named after the panel plus "Label".
		GameObject panel = Panel(name, null);
		Label(name + "Label", panel.transform, text);
		return panel;
	}

	static T AdSwitchOn<T>(MenuNode node, AdSwitch.State state) where T : AdSwitch
	{
		T adSwitch = node.gameObject.AddComponent<T>();
		// Every ad switch starts with the same adId; callers overwrite it where a node needs its
		// own.
		adSwitch.state = state;
		adSwitch.adId = "ca-app-pub-0000000000000000/0000000001";
		return adSwitch;
	}

	// One shop entry: a price, a buy button and a select button (tanks only).
	static void ShopEntry(Transform parent, string id, int price, int reqLevel, bool isTank)
	{
		// The entry object is named by id. Its ShopItemData ties together the ShopItem, the price
		// label and both buttons, whose clicks call OnUnlockButton_Click and OnSelectButton_Click
		// by name.
		GameObject entry = Go(id, parent);
		ShopItem item = entry.AddComponent<ShopItem>();
		item.id = id;
		item.price = price;
		item.reqLevel = reqLevel;
		ShopItemData data = entry.AddComponent<ShopItemData>();
		data.shopItem = item;
		data.isTank = isTank;
		data.priceLabel = Label(id + "Price", entry.transform, "");
		data.unlockButton = Button("Buy" + id, entry.transform, "Buy " + id);
		OnClick(data.unlockButton, data, "OnUnlockButton_Click");
		data.selectButton = Button("Select" + id, entry.transform, isTank ? "Select " + id : id + " owned");
		OnClick(data.selectButton, data, "OnSelectButton_Click");
	}

	// What lives for the whole run; Player keeps the first copy and drops the ones later loads bring.
	static Transform Managers()
	{
		// Managers has no parent, so it stays outside uiRoot and the battlefield.
		GameObject go = Go("Managers", null);
		AdmobManager admob = go.AddComponent<AdmobManager>();
		AdcashManager adcash = go.AddComponent<AdcashManager>();
		AdsManager ads = go.AddComponent<AdsManager>();
		ads.admob = admob;
		ads.adcash = adcash;
		ads.unityAdsAndroid = "1000000";
		go.AddComponent<AdsSettings>();
		go.AddComponent<AdsSubscription>();
		go.AddComponent<PurchaseManager>();
		Player player = go.AddComponent<Player>();
		// Player gets the same shopTanks array the shop's tank entries were built from.
		player.tanks = shopTanks;
		player.currentVersion = "1.1";
		// Arena is the scene BuildGame(false) builds: players only.
		go.AddComponent<LevelLoadingController>().multiplayerScene = Arena;
		go.AddComponent<PhotonConnection>();
		go.AddComponent<MultiplayerManager>();
		go.AddComponent<MultiplayerConnection>();
		go.AddComponent<Analytics>();
		SoundPlayer sounds = go.AddComponent<SoundPlayer>();
		sounds.clips = new AudioClip[] { startClip };
		sounds.clickClip = clickClip;
		GameObject music = Go("Music", go.transform);
		music.AddComponent<AudioSource>().clip = musicClip;
		music.AddComponent<MusicPlayer>();
		LoadingScreens loading = go.AddComponent<LoadingScreens>();
		// LabelPanel creates the loading screen hidden under uiRoot; it is then reparented under
		// Managers. Program.Screen appends "(loading)" while it is active in the hierarchy.
		loading.screen = LabelPanel("LoadingScreen", "Loading...");
		loading.screen.transform.parent = go.transform;
		return go.transform;
	}

	// ---- the battle ----

	// The single player level (with enemies) or the multiplayer arena (players only).
	static void BuildGame(bool withEnemies)
	{
		// Set before anything else, because GameMenu and every Panel and Button with a null parent
		// hang from it.
		uiRoot = Go("UIRoot", null, 0, 1000, 0).transform;
		// The ground is 40 by 1 by 40, centred 0.5 below, so its top is at y 0. The walls at z
		// ±10.5 (26 wide, 1 deep) and x ±12.5 (1 wide, 20 deep) enclose x −12 to 12 and z −10 to
		// 10.
		Go("Ground", null, 0, -0.5f, 0).AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		Wall(0, 10.5f, 26, 1);
		Wall(0, -10.5f, 26, 1);
		Wall(12.5f, 0, 1, 20);
		Wall(-12.5f, 0, 1, 20);

		// The camera is 20 units up, pitched 90 degrees to look straight down. Program.OnScreen
		// projects tank and drop positions through it.
		GameObject camera = Go("Camera", null, 0, 20, 0);
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		PlayerControls controls = Go("PlayerControls", null).AddComponent<PlayerControls>();
		controls.GameCamera = camera.AddComponent<Camera>();
		camera.AddComponent<BloomOptimized>();
		camera.AddComponent<BloomController>();
		controls.joystick = Go("Joystick", null).AddComponent<JoystickControl>();
		controls.joystick.joyCenter = new Vector2(0.15f, 0.8f);
		controls.joystick.radius = 0.15f;
		// Touches on the right two thirds of the screen aim and shoot.
		controls.shotButton = Go("ShotButton", null).AddComponent<SmartButton>();
		// For example, a screen 1200 wide gives a rect starting at x 400 and 800 wide, reaching
		// 1200 at full height, in the top-left GUI space Control uses.
		controls.shotButton.ControlRect = new Rect(Screen.width / 3f, 0, Screen.width * 2 / 3f, Screen.height);

		TargetManager targets = Go("TargetManager", null).AddComponent<TargetManager>();
		// Each team gets its own TargetProvider.
		targets.Settings = new TargetManager.TeamSettings[] {
			new TargetManager.TeamSettings { Team = Team.Team1, Provider = Go("Team1Targets", null).AddComponent<TargetProvider>() },
			new TargetManager.TeamSettings { Team = Team.Team2, Provider = Go("Team2Targets", null).AddComponent<TargetProvider>() } };
		InstController inst = Go("InstController", null).AddComponent<InstController>();
		// Team1 starts at z −6 facing +z; Team2 starts at z 6, turned 180 degrees to face it. Both
		// are 0.5 above the ground.
		inst.team1StartPos = new Transform[] { Go("Start1", null, 0, 0.5f, -6).transform };
		inst.team2StartPos = new Transform[] { Go("Start2", null, 0, 0.5f, 6).transform };
		inst.team2StartPos[0].rotation = Quaternion.Euler(0, 180, 0);
		TankDataManager tankData = Go("TankDataManager", null).AddComponent<TankDataManager>();
		// The required levels 0 to 3 match the reqLevel the shop gives its tank entries by index.
		tankData.tanksData = new TankData[] { Data(TankType.BattleTank, 0), Data(TankType.ScoutTank, 1), Data(TankType.HeavyTank, 2), Data(TankType.Devastator, 3) };

		GameObject level = Go("Level", null);
		level.AddComponent<LevelController>();
		level.AddComponent<NetLevelSetup>();
		level.AddComponent<PlayerStats>();
		level.AddComponent<BattleAnalytics>().eventName = "Battle";
		// The StatController is passed in so GameMenu can fill its diamond and gold stat arrays.
		GameMenu(level.AddComponent<StatController>());

		if (withEnemies)
		{
			GameObject area = Go("EnemyArea", null);
			// The enemy move area spans x −8 to 8 and z 2 to 9: Team2's half, inside the walls.
			MoveArea moveArea = area.AddComponent<MoveArea>();
			moveArea.minX = -8;
			moveArea.maxX = 8;
			moveArea.minZ = 2;
			moveArea.maxZ = 9;
			MovementPatternOptions patrol = Go("PatrolOptions", null).AddComponent<MovementPatternOptions>();
			// A single pattern, roaming the area, created on the same object as the MoveArea.
			patrol.Options = new MovementPatternOptions.PatternOption[] {
				new MovementPatternOptions.PatternOption { Pattern = area.AddComponent<MPRoamArea>(), Chance = 1 } };
			Enemy(enemyTank, "Enemy1", -4, 6);
			// Enemies are placed at x −4 and 4, z 6. Only the second, the patrol tank, has
			// MovingByPatterns, so it alone is given the options.
			Enemy(patrolTank, "Enemy2", 4, 6).GetComponent<MovingByPatterns>().CurrentOptions = patrol;
		}
	}

	static void Wall(float x, float z, float width, float depth)
	{
		Go("Wall", null, x, 0.5f, z).AddComponent<BoxCollider>().size = new Vector3(width, 1, depth);
	}

	static GameObject Enemy(GameObject prefab, string name, float x, float z)
	{
		// Placed 0.5 above the ground like the start points, and turned 180 degrees toward Team1's
		// side.
		GameObject enemy = (GameObject)Object.Instantiate(prefab, new Vector3(x, 0.5f, z), Quaternion.Euler(0, 180, 0));
		enemy.name = name;
		return enemy;
	}

	static TankData Data(TankType type, int reqLevel)
	{
		TankData data = Go(type.ToString(), null).AddComponent<TankData>();
		data.tankType = type;
		data.tankName = type.ToString();
		data.reqLevel = reqLevel;
		// These indexes follow Register's pairing; for a type with value 2 they are entries 4
		// (Team1) and 5 (Team2).
		data.tankPrefabTeam1 = playerTanks[(int)type * 2];
		data.tankPrefabTeam2 = playerTanks[(int)type * 2 + 1];
		// Two TankLevelStats on the data object, both left at their defaults.
		data.levelStats = new TankLevelStats[] { data.gameObject.AddComponent<TankLevelStats>(), data.gameObject.AddComponent<TankLevelStats>() };
		return data;
	}

	static void GameMenu(StatController stats)
	{
		GameMenu menu = Go("GameMenu", uiRoot).AddComponent<GameMenu>();
		Transform m = menu.transform;

		GameObject guiPanel = Panel("GuiPanel", null);
		menu.LevelLabel = Label("LevelLabel", guiPanel.transform, "");
		TransferToMenu toPause = Button<TransferToMenu>("Pause", guiPanel.transform, "Pause");
		// Start and GameGUI are top-level nodes; the menu opens on Start.
		MenuChild start = Node<MenuChild>("Start", m, null, LabelPanel("StartPanel", "Get ready"));
		MenuChild gui = Node<MenuChild>("GameGUI", m, null, guiPanel);

		GameObject pausePanel = Panel("PausePanel", null);
		Label("PauseLabel", pausePanel.transform, "Paused");
		Button<MoveBack>("Resume", pausePanel.transform, "Resume");
		TransferToMenu quit = Button<TransferToMenu>("Quit", pausePanel.transform, "Quit");
		MenuChild pause = Node<MenuChild>("Pause", m, gui, pausePanel);
		// Time scale is turned off while the pause node is active and back on when it is left;
		// Resume is a MoveBack button.
		ToggleTimescale timescale = pause.gameObject.AddComponent<ToggleTimescale>();
		timescale.OnActive = ToggleAction.Disable;
		timescale.OnInactive = ToggleAction.Enable;
		toPause.NextNode = pause;
		gui.ChildNodes = new MenuNode[] { pause };

		// The results: the figures, then what to play next.
		GameObject statsPanel = Panel("StatsPanel", null);
		// Each name gets two stat lines: a diamond line with the name as its prefix, and a gold
		// line named name + "Gold" with prefix "gold", such as "Kills" and "KillsGold".
		string[] names = { "Kills", "Health", "Accuracy", "Bonus" };
		stats.diamondsStats = new Stat[names.Length];
		stats.goldStats = new Stat[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			stats.diamondsStats[i] = StatLine(names[i], names[i], statsPanel.transform);
			stats.goldStats[i] = StatLine(names[i] + "Gold", "gold", statsPanel.transform);
		}
		// A node with no content whose ExitToMainMenu does the leaving. Quit, both result Menu
		// buttons and the menu's ExitNode all point here.
		MenuChild exitToMenu = Node<MenuChild>("ExitToMenu", m, null);
		exitToMenu.gameObject.AddComponent<ExitToMainMenu>();
		quit.NextNode = exitToMenu;

		GameObject winPanel = Panel("WinPanel", null);
		Label("WinLabel", winPanel.transform, "Victory!");
		GameObject next = Button("Next", winPanel.transform, "Next level");
		// The Next button selects the next level, then plays; Retry below selects the same level.
		next.AddComponent<SelectLevel>().Select = SelectLevel.Option.Next;
		next.AddComponent<PlayButton>();
		Button<TransferToMenu>("WinMenu", winPanel.transform, "Menu").NextNode = exitToMenu;
		// The stats panel is shared by WinStats and LoseStats, so whichever is active shows it.
		MenuChild winStats = Node<MenuChild>("WinStats", m, null, winPanel, statsPanel);
		MenuChild win = Node<MenuChild>("Win", m, null);
		// Win has no content; its interstitial switch leads on to WinStats.
		WinOrLostInterstitial winAd = AdSwitchOn<WinOrLostInterstitial>(win, AdSwitch.State.Active);
		winAd.adId = "ca-app-pub-0000000000000000/0000000002";
		winAd.nextNode = winStats;

		GameObject losePanel = Panel("LosePanel", null);
		Label("LoseLabel", losePanel.transform, "Defeat!");
		GameObject retry = Button("Retry", losePanel.transform, "Retry");
		retry.AddComponent<SelectLevel>().Select = SelectLevel.Option.Same;
		retry.AddComponent<PlayButton>();
		Button<TransferToMenu>("LoseMenu", losePanel.transform, "Menu").NextNode = exitToMenu;
		MenuChild loseStats = Node<MenuChild>("LoseStats", m, null, losePanel, statsPanel);
		MenuChild lose = Node<MenuChild>("Lose", m, null);
		// Listens for the ad's end before the ad is asked for: a preloaded ad ends at once.
		lose.gameObject.AddComponent<ShowInterstitialOnActive>().ShowAfterInterstitial = loseStats;
		AdSwitchOn<InterstitialSwitch>(lose, AdSwitch.State.Active).adId = "ca-app-pub-0000000000000000/0000000003";

		menu.DefaultNode = start;
		menu.ExitNode = exitToMenu;
		menu.GameGUI = gui;
		menu.PauseMenu = pause;
		menu.WinMenu = win;
		menu.LoseMenu = lose;
	}

	static Stat StatLine(string name, string prefix, Transform parent)
	{
		// Each stat has a child label for its figure and a child star sprite named "star".
		Stat stat = Go(name, parent).AddComponent<Stat>();
		stat.statPrefix = prefix;
		stat.statLabel = Label(name + "Label", stat.transform, "");
		stat.star = Go(name + "Star", stat.transform).AddComponent<UISprite>();
		stat.star.spriteName = "star";
		return stat;
	}
}
