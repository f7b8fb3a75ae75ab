// The scenes of the build, built in code the way Unity's scene files would hold them: the objects
// the scripts look up by name, their components and the field values set in the editor. Art is
// blank: a sprite is a named size. Layers: 0 the menus and HUD (Menu Camera), 5 the slider
// (UICamera), 8 the scene buttons and 9 the select panel (PanelCamera).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each scene is a static builder method that Register hands to Engine.AddScene under a scene name;
/// the builders create objects by hand with the helpers at the bottom and fill in the fields the
/// scripts read.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The cameras' culling masks are built from these as bit masks, so 1 &lt;&lt; PanelLayer is
	/// 512; a layer set on an object decides which camera draws it.
	/// </summary>
	const int UiLayer = 5, ButtonLayer = 8, PanelLayer = 9;

	public static void Register()
	{
		Engine.AddScene("Splash", Splash);
		Engine.AddScene("MainMenu", MainMenu);
		// All three level names share the one Level builder, so each level scene gets the same
		// track, car, HUD and menus.
		Engine.AddScene("StuntmanCity", Level);
		Engine.AddScene("StuntmanBeach", Level);
		Engine.AddScene("StuntmanHighway", Level);
	}

	static void Splash()
	{
		GameObject text = new GameObject("LoadingText");
		SplashScreen splash = new GameObject("SplashScreen").AddComponent<SplashScreen>();
		splash.loadingText = text.AddComponent<GUIText>();
		// The name must match a name registered in Register, or the splash has nothing to hand
		// over to.
		splash.sceneToLoad = "MainMenu";
	}

	// The objects that live on across scenes: made by the first menu, found again later.
	static void Kept()
	{
		// Each block first looks for its object by name, so a later visit to MainMenu reuses what
		// the first visit made instead of adding a second copy; AdReward and LGAmountMeter call
		// DontDestroyOnLoad in their own Awake.
		if (GameObject.Find("SoundHandler") == null)
		{
			new GameObject("SoundHandler").AddComponent<SoundHandler>();
		}

		if (GameObject.Find("CoinManager") == null)
		{
			GameObject coins = new GameObject("CoinManager");
			CoinManager wallet = coins.AddComponent<CoinManager>();
			// The order puts Beach at index 1 and Pipes at index 2, which is where CoinManager's
			// comment says LoadSave looks for them.
			wallet.levels.Add(Wallet("City", true));
			wallet.levels.Add(Wallet("Beach", false));
			wallet.levels.Add(Wallet("Pipes", false));
			LGGrindingManager grinding = coins.AddComponent<LGGrindingManager>();
			// One unlock sprite is made into a prefab and shared by both level packs.
			GameObject unlock = Sprite("LevelUnlocked", null, 0f, 0f, 8f, 3f);
			Engine.MakePrefab(unlock);
			// The pref keys follow LevelData's pattern of name plus "LevelUnlocked" for the
			// wallet's Beach and Pipes levels. Beach needs 1000 and Highway 2000 before unlocking.
			grinding._levels.Add(Pack("Beach", "LevelPack", "BeachLevelUnlocked", 1000, unlock));
			grinding._levels.Add(Pack("Highway", "LevelPackHighway", "PipesLevelUnlocked", 2000, unlock));
		}

		if (GameObject.Find("Sparrow") == null)
		{
			new GameObject("Sparrow").AddComponent<AdReward>();
		}

		if (GameObject.Find("CoinMeter") == null)
		{
			// The meter sits at x 0.4, y -1.5, the same point the end screen's coin effect flies
			// to.
			GameObject meter = Place(new GameObject("CoinMeter"), null, 0.4f, -1.5f, 0.8f);
			LGAmountMeter amount = meter.AddComponent<LGAmountMeter>();
			amount._meter = Place(new GameObject("AmountMeter"), meter, 0f, 0f);
			amount._text = Text("AmountText", amount._meter, 0f, 0f, "");
			GameObject fill = Sprite("AmountFill", amount._meter, 0f, -0.4f, 3f, 0.3f);
			amount._fill = fill.AddComponent<ResizableSprite>();
			// A starting max of 1 keeps ResizableSprite from dividing by 0 until SetStartValues
			// puts in the level's real max.
			amount._fill.max = 1f;
			CoinMeter coinMeter = meter.AddComponent<CoinMeter>();
			coinMeter._meter = Place(new GameObject("Coins"), meter, 3f, 0f);
			coinMeter._text = Text("CoinsText", coinMeter._meter, 0f, 0f, "0");
			// Both meters start hidden; LGAmountMeter.ShowMeter and CoinMeter.ShowMeter activate
			// these child objects, not the CoinMeter object itself.
			amount._meter.SetActive(false);
			coinMeter._meter.SetActive(false);
		}

		if (GameObject.Find("DailyReward") == null)
		{
			GameObject daily = Place(new GameObject("DailyReward"), null, 0f, 1f);
			LGDailyReward reward = daily.AddComponent<LGDailyReward>();
			for (int i = 0; i < 10; i++)
			{
				// Sprites 0 to 9 are the digits and 10 and 11 the two spin frames, in that order.
				reward.sprites.Add(new Sprite("Digit" + i, 0.8f, 1.2f));
			}
			reward.sprites.Add(new Sprite("Spin1", 0.8f, 1.2f));
			reward.sprites.Add(new Sprite("Spin2", 0.8f, 1.2f));
			reward._background = Sprite("RewardBackground", daily, 0f, 0f, 6f, 2.5f);
			reward._background.SetActive(false);
			for (int i = 0; i < 4; i++)
			{
				Number n = new Number();
				// Digit slots run from right to left: i 0 sits at x 1.5 and i 3 at x -1.5. Each
				// starts hidden and showing the sprite at index 0.
				n._object = Sprite("Number" + i, daily, 1.5f - i, 0f, 0.8f, 1.2f);
				n._sp = n._object.GetComponent<SpriteRenderer>();
				n._sp.sprite = reward.sprites[0];
				n._object.SetActive(false);
				reward.numbers.Add(n);
			}
			reward._moreCoins = Place(new GameObject("SFMoreCoins"), daily, 0f, 0f).AddComponent<SfAd>();
		}
	}

	static LevelData Wallet(string name, bool unlocked)
	{
		LevelData level = new LevelData();
		level._name = name;
		level._unlocked = unlocked;
		return level;
	}

	/// <summary>
	/// Both the in-app purchase and the player prefs flags are set, so a pack can be unlocked
	/// either way.
	/// </summary>
	static LGLevelData Pack(string name, string vgItem, string prefKey, int needed, GameObject unlock)
	{
		LGLevelData level = new LGLevelData();
		level._levelName = name;
		level._nameOfLevelPack = vgItem;
		level._useInAppPurchase = true;
		level._playerPrefKey = prefKey;
		level._usePlayerPrefs = true;
		level._maxAmountNeeded = needed;
		level._unlockPrefab = unlock;
		return level;
	}

	static void MainMenu()
	{
		// Kept must run first so that the CoinManager lookup below finds its object.
		Kept();
		Camera menuCamera = Camera("Menu Camera", null, 0f, 0f, 1 << 0, 0f);
		// With depth 2 the UI camera is drawn after the panel camera (1) and the menu camera (0).
		// It sits 100 units below the menu so it sees only the slider there.
		Camera("UICamera", null, 0f, -100f, 1 << UiLayer, 2f).gameObject.AddComponent<LGTouch>();
		new GameObject("HighScore").AddComponent<GPGSInterface>();
		new GameObject("SfMoreGames").AddComponent<SfAd>();
		// Common runs before the screen is made, so the ScreenManager object exists by the time
		// Singleton<ScreenManager>.Instance is read.
		Common();

		GameObject screen = new GameObject("MainMenuScreen");
		Singleton<ScreenManager>.Instance._mainMenu = screen;
		Sprite("Logo", screen, 0f, 3.5f, 6f, 1.5f);

		GameObject menu = new GameObject("MainMenu");
		NewMainMenu main = menu.AddComponent<NewMainMenu>();
		main._coinManager = GameObject.Find("CoinManager").GetComponent<CoinManager>();
		main._startButton = Button("StartButton", screen, 0f, -2.8f, 3f, 1.2f);
		main._soundButton = Button("SoundButton", screen, -6.5f, -4.2f, 1f, 1f);
		main._restoreButton = Button("RestoreButton", screen, -5f, -4.2f, 1f, 1f);
		main._highScoreButton = Button("HighScoreButton", screen, 5f, -4.2f, 1f, 1f);
		main._moreGamesButton = Button("MoreGamesButton", screen, 6.5f, -4.2f, 1f, 1f);
		// The back button has no parent, so it is not a child of MainMenuScreen as the other
		// buttons are.
		main._backButton = Button("BackButton", null, -6.8f, 4.4f, 0.8f, 0.8f);
		// The "on" sprite is the one Button gave the sound button; only the "off" sprite is made
		// here.
		main._soundOnSp = main._soundButton.GetComponent<SpriteRenderer>().sprite;
		main._soundOffSp = new Sprite("SoundOff", 1f, 1f);
		main._startBtnAnim = menu.AddComponent<Animation>();
		main._startBtnAnim.AddClip("StartButtonAnim", 0.5f, "WaitABit");
		main._startBtnAnim.AddClip("MainMenuStartAnim", 0.5f, null);
		main._startBtnAnimName = "StartButtonAnim";
		// The scenes are listed in the same order as the grid's prefabs below: City first with no
		// purchase id, then Beach and Highway.
		main._scenes.Add(SceneEntry("City", "", "FirstLevel"));
		main._scenes.Add(SceneEntry("Beach", "com.sparrow.levelpack", "LevelPack"));
		main._scenes.Add(SceneEntry("Highway", "com.sparrow.levelpackhighway", "LevelPackHighway"));
		main._lgGridView = SceneSelect(menuCamera);

		GameObject banner = Sprite("AdBanner", null, 0f, -1.2f, 6f, 1f);
		GameObject ad = Sprite("MainMenuAd", banner, 0f, 0f, 6f, 1f);
		ad.AddComponent<MainMenuAd>();
		Animation intro = ad.AddComponent<Animation>();
		intro.AddClip("MainMenuIntro", 1f, "ShowAd");
		intro.clip = "MainMenuIntro";
	}

	static Scene SceneEntry(string name, string purchaseId, string vgItem)
	{
		Scene scene = new Scene();
		scene._sceneName = name;
		scene._scenePurchaseId = purchaseId;
		scene._sceneVgItem = vgItem;
		return scene;
	}

	// The scrolling scene select: a panel seen by its own camera inside the view port's area of
	// the menu, the grid of scene buttons on it, and the slider below.
	static LGGridView SceneSelect(Camera menuCamera)
	{
		GameObject select = Place(new GameObject("SceneSelect"), null, 0f, 0.5f);
		select.layer = PanelLayer;
		select.AddComponent<BoxCollider>();
		// The panel camera draws the scene buttons and the panel, and its LGTouch takes touches on
		// them.
		Camera panel = Camera("PanelCamera", select, 0f, 0f, (1 << ButtonLayer) | (1 << PanelLayer), 1f);
		// This overrides the z of -10 that Camera gives. Being a child of select, the camera moves
		// with it.
		panel.transform.localPosition = new Vector3(0f, 0f, -300f);
		// An orthographic size of 3 gives a view 6 units tall, the same height as the back panel
		// and the view port.
		panel.orthographicSize = 3f;
		panel.gameObject.AddComponent<LGTouch>();

		// The back panel is 30 wide, twice the 15-wide view port, which leaves room to scroll
		// along x.
		GameObject backPanel = Sprite("BackPanel", select, 0f, 0f, 30f, 6f);
		backPanel.layer = PanelLayer;
		GameObject viewPort = Sprite("ViewPort", null, 0f, 0.5f, 15f, 6f);
		// The view port is only an area: its renderer is switched off and it keeps the sprite's
		// size.
		viewPort.GetComponent<Renderer>().enabled = false;

		LGGridView grid = select.AddComponent<LGGridView>();
		grid._itemsPerLine = -1;
		// The grid puts its buttons on the layer the panel camera draws.
		grid._containerLayer = ButtonLayer;
		grid._dividerWidth = 0.2f;
		// The divider is 0.2 wide, matching _dividerWidth.
		grid._verticalDivider = Sprite("Divider", null, 0f, 0f, 0.2f, 6f);
		Engine.MakePrefab(grid._verticalDivider);
		grid._prefabs = new GameObject[] { SceneButton("City", false), SceneButton("Beach", true), SceneButton("Highway", true) };

		LGScroller scroller = select.AddComponent<LGScroller>();
		scroller._plane = backPanel;
		scroller._viewPort = viewPort;
		scroller._mainCamera = menuCamera;
		scroller._lockY = true;

		// Place copied select's layer 9, so the slider is moved to layer 5 where the UI camera
		// sees it. At local y -104.5 under select at y 0.5, it sits at y -104, 4 units below the
		// UI camera.
		GameObject slider = Place(new GameObject("Slider"), select, 0f, -104.5f);
		slider.layer = UiLayer;
		slider.AddComponent<BoxCollider>().size = new Vector3(8f, 0.6f, 1f);
		Sprite("Plane", slider, 0f, 0f, 8f, 0.3f).layer = UiLayer;
		GameObject knob = Place(new GameObject("Knob"), slider, 0f, 0f, -0.1f);
		knob.layer = UiLayer;
		knob.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
		Sprite("Plane", knob, 0f, 0f, 1f, 1f).layer = UiLayer;
		scroller._slider = knob.AddComponent<LGSliderKnob>();
		// The knob and the scroller refer to each other, so either one can reach the other.
		scroller._slider._scroller = scroller;
		slider.AddComponent<LGSlider>();

		// The select panel starts hidden, and only after all its parts and components are in
		// place.
		select.SetActive(false);
		return grid;
	}

	static GameObject SceneButton(string name, bool locked)
	{
		// A button has no parent here, so it stays on the default layer until the grid sets its
		// layer.
		GameObject button = Button("SM_Select" + name, null, 0f, 0f, 6f, 4f);
		ScrollViewButton scroll = button.AddComponent<ScrollViewButton>();
		scroll._abTestSpriteA = new Sprite("SM_Select" + name + "_A", 6f, 4f);
		scroll._abTestSpriteB = new Sprite("SM_Select" + name + "_B", 6f, 4f);
		// Only the locked buttons get a lock and a buy placeholder; City is built without them.
		if (locked)
		{
			scroll.sm_lock = Sprite("Lock", button, 0f, 0f, 2f, 2f);
			scroll.sm_buyPlaceHolder = Sprite("BuyPlaceHolder", button, 0f, -1.5f, 3f, 0.8f);
		}
		Engine.MakePrefab(button);
		return button;
	}

	// What the menu and the levels both hold.
	static void Common()
	{
		new GameObject("ScreenManager").AddComponent<ScreenManager>();
		new GameObject("GameManager").AddComponent<GameManager>();
		LoadingScreen loading = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		loading._screen = Sprite("Loading", loading.gameObject, 0f, 0f, 15f, 10f);
		loading._screen.SetActive(false);
		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		AudioSource turbo = sound.gameObject.AddComponent<AudioSource>();
		// The clip is the named length of 1.5 seconds; like the sprites, there is no audio data.
		turbo.clip = new AudioClip("turbo", 1.5f);
		sound._sounds.Add(turbo);
	}

	// A level: the track (chunks with their triggers) and the car, the HUD, the pause menu, the end
	// screen with its end menu, and the scoring.
	static void Level()
	{
		Camera("Menu Camera", null, 0f, 0f, 1 << 0, 0f);
		new GameObject("HighScore").AddComponent<GPGSInterface>();
		Common();
		ScreenManager screens = Singleton<ScreenManager>.Instance;
		new GameObject("LevelManager").AddComponent<LevelManager>();

		// The car is a Button, so it gets a collider the chunk triggers can meet.
		GameObject car = Button("stunt_car_loose", null, 0f, -50f, 2f, 1f);
		CarMotor motor = car.AddComponent<CarMotor>();
		for (int i = 0; i < 3; i++)
		{
			// Chunks sit at x 10, 30 and 50 on the car's y of -50. Each trigger is 20 wide, so
			// together they cover x 0 to 60; at the car's speed of 10 it crosses one every 2
			// seconds.
			GameObject chunk = Place(new GameObject("Chunk" + (i + 1)), null, 20f * i + 10f, -50f);
			chunk.AddComponent<Chunk>();
			GameObject trigger = Place(new GameObject("Trigger"), chunk, 0f, 0f);
			BoxCollider box = trigger.AddComponent<BoxCollider>();
			box.size = new Vector3(20f, 10f, 10f);
			box.isTrigger = true;
			trigger.AddComponent<CheckForColliding>();
		}

		GameObject hud = new GameObject("HUD");
		screens._hud = hud;
		HUD driving = hud.AddComponent<HUD>();
		driving.useEffect = true;
		driving.pauzeButton = Button("PauzeButton", hud, 0f, 0f, 0.8f, 0.8f);
		// The pause button is placed by viewport position through Placement, not by the local
		// position given above.
		driving.pauzeButton.AddComponent<Placement>().viewPos = new Vector3(0.95f, 0.92f, 10f);
		driving.pedal = Button("Pedal", hud, 6f, -3.8f, 2f, 2f);
		driving.turboPedal = Button("TurboPedal", hud, -6f, -3.8f, 2f, 2f);
		TextMesh score = Text("Score", hud, -5f, 4.3f, "000");
		TextMesh best = Text("HighScoreText", hud, 0f, 4.3f, "");
		TextMesh multiplier = Text("Multiplier", hud, 5f, 4.3f, "00");
		GameObject meter = Sprite("TurboMeter", hud, -3f, -4.3f, 3f, 0.4f);
		TurboMeter turbo = meter.AddComponent<TurboMeter>();
		turbo.turboText = Text("TurboText", meter, 0f, 0.5f, "TURBO").gameObject;
		RotatableGuiItem needle = hud.AddComponent<RotatableGuiItem>();
		needle.texture = new Texture2D(128, 128);
		needle.texture.name = "SpeedNeedle";
		needle.angle = -45f;
		// The message text starts hidden, like the pause menu, end screen and unlock screen below.
		screens._message = Text("Message", hud, 0f, 2f, "");
		screens._message.gameObject.SetActive(false);

		GameObject pause = new GameObject("PauzeMenu");
		screens._menu = pause;
		PauzeMenu pauze = pause.AddComponent<PauzeMenu>();
		pauze.useEffect = true;
		pauze.resumeButton = Button("ResumeButton", pause, 0f, 1.5f, 3f, 1f);
		pauze.restartButton = Button("RestartButton", pause, 0f, 0f, 3f, 1f);
		pauze.mainMenuButton = Button("MainMenuButton", pause, 0f, -1.5f, 3f, 1f);
		pause.SetActive(false);

		GameObject end = new GameObject("EndScreen");
		screens._endScreen = end;
		EndMenu endMenu = Place(new GameObject("EndMenu"), end, 0f, 0f).AddComponent<EndMenu>();
		endMenu.useEffect = true;
		endMenu.highScoreButton = Button("EndHighScoreButton", endMenu.gameObject, -4f, -3.5f, 1.5f, 1f);
		endMenu.moreGamesButton = Button("EndMoreGamesButton", endMenu.gameObject, -2f, -3.5f, 1.5f, 1f);
		endMenu.moreCoinsButton = Button("EndMoreCoinsButton", endMenu.gameObject, 0f, -3.5f, 1.5f, 1f);
		endMenu.restartButton = Button("EndRestartButton", endMenu.gameObject, 2f, -3.5f, 1.5f, 1f);
		endMenu.mainMenuButton = Button("EndMainMenuButton", endMenu.gameObject, 4f, -3.5f, 1.5f, 1f);
		GameObject coin = Sprite("EndCoin", end, 0f, 0f, 0.5f, 0.5f);
		ParticleAlongPath effect = end.AddComponent<ParticleAlongPath>();
		effect._particle = coin;
		// The path runs from (-3, 2) to (0.4, -1.5), about 4.9 units, so at ParticleAlongPath's
		// speed of 10 the coin flies for about half a second.
		effect._path.Add(Place(new GameObject("PathStart"), end, -3f, 2f).transform);
		effect._path.Add(Place(new GameObject("PathEnd"), end, 0.4f, -1.5f).transform);
		coin.SetActive(false);

		GameObject unlocked = new GameObject("UnlockLevelScreen");
		screens._unlockLevelScreen = unlocked;
		Text("UnlockText", unlocked, 0f, 0f, "New level pack unlocked!");
		unlocked.SetActive(false);

		ScoreManager scoring = new GameObject("ScoreManager").AddComponent<ScoreManager>();
		scoring.screenManager = screens;
		scoring.carMotor = motor;
		scoring.turboMeter = turbo;
		scoring.endMenu = endMenu;
		// This finds the HighScore object made at the top of Level.
		scoring.highScore = GameObject.Find("HighScore");
		scoring.scoreTextMesh = score;
		scoring.highScoreTextMesh = best;
		scoring.multiplierTextMesh = multiplier;
		scoring.endScoreTextMesh = Text("EndScore", end, 2f, 2.5f, "");
		scoring.endInAirTextMesh = Text("EndInAir", end, 2f, 1.5f, "");
		scoring.endDistTraveledTextMesh = Text("EndDistance", end, 2f, 0.5f, "");
		scoring.endMultiplierTextMesh = Text("EndMultiplier", end, 2f, -0.5f, "");
		scoring.endTotalScoreTextMesh = Text("EndTotal", end, 2f, -1.5f, "");
		scoring.scoreForInAir = 50;
		scoring.scoreForPerfect = 100;
		scoring.scoreForStunt = 200;
		scoring.scoreForDistance = 2;
		scoring.scoreForInAirDist = 1;
		scoring.addTurboAmount = 10;
		GameObject particle = Sprite("CoinParticle", null, 0f, 0f, 0.5f, 0.5f);
		particle.AddComponent<AutoDestructTime>().time = 1f;
		Engine.MakePrefab(particle);
		scoring.coinCollectParticle = particle;
		// The end screen is hidden only after the end texts have been added under it, so they
		// start hidden with it.
		end.SetActive(false);
	}

	static GameObject Place(GameObject go, GameObject parent, float x, float y)
	{
		return Place(go, parent, x, y, 0f);
	}

	static GameObject Place(GameObject go, GameObject parent, float x, float y, float z)
	{
		// With no parent the object keeps its own layer. With a parent it takes the parent's
		// layer, so a whole subtree lands on the same camera unless a caller sets a child's layer
		// afterwards.
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		// The position is set after parenting, so x, y and z are relative to the parent.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Sprite(string name, GameObject parent, float x, float y, float width, float height)
	{
		GameObject go = Place(new GameObject(name), parent, x, y);
		// The sprite takes the object's name and the given size; there is no image.
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(name, width, height);
		return go;
	}

	static GameObject Button(string name, GameObject parent, float x, float y, float width, float height)
	{
		GameObject go = Sprite(name, parent, x, y, width, height);
		// The collider matches the sprite's width and height, with a depth of 1.
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
		return go;
	}

	static TextMesh Text(string name, GameObject parent, float x, float y, string text)
	{
		GameObject go = Place(new GameObject(name), parent, x, y);
		go.AddComponent<MeshRenderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static Camera Camera(string name, GameObject parent, float x, float y, int mask, float depth)
	{
		// Cameras sit at z -10, in front of the objects at z 0.
		GameObject go = Place(new GameObject(name), parent, x, y, -10f);
		Camera cam = go.AddComponent<Camera>();
		cam.cullingMask = mask;
		cam.depth = depth;
		return cam;
	}
}
