/*
 * Tests the coin-grinding level packs, the daily coin meter, the older grinding manager and the
 * older main menu. Some tests drive the whole program through Game.Play with a command script and
 * read the printed log; others build a small scene with Engine.AddScene, then call Engine.Start
 * and step time with Engine.Run or Engine.Frame. Output is split on each "> screen" echo, so piece
 * 0 is whatever came before the first screen dump. Tests that count coins first call NoRewardToday
 * so that no daily reward is added to their numbers.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Level packs by grinding; CoinMeter and CoinGridingManager; the older MainMenu.
public class GrindingTests : Game
{
	/// <summary>
	/// Reaches the level-pack selection: 11 seconds on the menu, a tap on StartButton, then 1.5
	/// seconds for the selection to appear.
	/// </summary>
	const string Select = "wait 11\ntap StartButton\nwait 1.5\n";

	/// <summary>
	/// Puts today's UTC day of year under DayOfYear_LastKnow, the key LevelTests also sets so that
	/// the menu credits nothing, and sets a Beach threshold of 100 in the config.
	/// </summary>
	void NoRewardToday()
	{
		Config("Beach-Unlock=100");
		PlayerPrefs.SetInt("DayOfYear_LastKnow", DateTime.UtcNow.DayOfYear);
		PlayerPrefs.Save();
	}

	[Fact]
	public void CoinsFillThePackUnlockItCarryOverAndPersist()
	{
		NoRewardToday();
		// Worked numbers: the meter reads 0/100, then 36/100 while it counts up 0.6 s after 60
		// coins, then 60/100. Adding 45 makes 105, which is past 100, so Beach unlocks and the 5
		// left over go to the next pack, shown as 5/2000.
		string shown = Play(Select + "screen\nsend CoinManager AddAmount 60\nwait 0.6\nscreen\nwait 1\nscreen\nsend CoinManager AddAmount 45\nwait 3\nscreen");
		string[] meter = { "\"0/100\"", "\"36/100\"", "\"60/100\"", "\"5/2000\"" };
		// screens[0] is the text before the first dump, so dump i is checked in screens[i + 1].
		string[] screens = shown.Split("> screen");
		for (int i = 0; i < 4; i++) Assert.Contains("AmountText " + meter[i], screens[i + 1]);
		Assert.Contains("I just unlocked this level: Beach", shown);

		// Sets the path to itself before a second Play. The assertions after it require the unlock
		// and the 5 carried coins to be there in the new run.
		PlayerPrefs.path = PlayerPrefs.path;
		shown = Play(Select + "screen");
		Assert.Contains("AmountText \"5/2000\"", shown);
		Assert.True(Find<LGGrindingManager>("CoinManager")._levels[0].isUnlocked);
		Assert.False(GameObject.Find("SM_SelectBeach(Clone)").transform.FindChild("Lock").gameObject.activeSelf);
	}

	[Fact]
	public void UnlockInALevelShowsTheUnlockScreen()
	{
		NoRewardToday();
		// File.WriteAllText replaces the whole config file, so the Beach threshold of 100 set by
		// NoRewardToday becomes 2.
		Config("Beach-Unlock=2");
		ScoreManager.Reset();
		string shown = Play(Select + "tap SM_SelectCity(Clone)\nwait 1\nsend ScoreManager AddScore 10\nsend ScoreManager AddScore 20\n"
			+ "send ScoreManager AddScore 30\nsend ScoreManager LevelEnded\nwait 5\nscreen\ntap EndMainMenuButton\nwait 2");
		string screen = shown.Split("> screen")[1];
		Assert.Contains("UnlockText \"New level pack unlocked!\"", screen);
		Assert.Contains("LevelUnlocked(Clone)", screen);
		Assert.Contains("EndMenu MainMenuButton Clicked!", shown);
		// The end menu's main-menu button must load the MainMenu scene.
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void BoughtOrFlaggedPackIsUnlocked(bool bought)
	{
		NoRewardToday();
		// Two ways to own the pack: one LevelPack virtual good bought through Sparrow, or the
		// BeachLevelUnlocked flag in PlayerPrefs. Either way, the meter must start on the next
		// pack at 0/2000.
		if (bought) Sparrow.GetInstance().VgIncrease(Sparrow.GetInstance().VgGetItem("LevelPack"), 1);
		else PlayerPrefs.SetString("BeachLevelUnlocked", "Unlocked");
		string shown = Play(Select + "screen");
		Assert.True(Find<LGGrindingManager>("CoinManager")._levels[0].isUnlocked);
		Assert.Contains("AmountText \"0/2000\"", shown);
	}

	/// <summary>
	/// A scene holding only the grinding manager: two packs of 100 each, with unlock graphics off.
	/// Init is called by hand after Engine.Start.
	/// </summary>
	LGGrindingManager Packs()
	{
		LGGrindingManager packs = null;
		Engine.AddScene("Packs", () =>
		{
			packs = new GameObject("CoinManager").AddComponent<LGGrindingManager>();
			packs._useUnlockGraphics = false;
			foreach (string name in new[] { "Beach", "Highway" }) packs._levels.Add(new LGLevelData { _levelName = name, _maxAmountNeeded = 100 });
		});
		Engine.Start();
		packs.Init();
		return packs;
	}

	[Fact]
	public void UnlockIsStrictlyAboveTheThresholdAndTheOverflowCarries()
	{
		LGGrindingManager packs = Packs();
		string heard = null;
		packs.onLevelUnlocked += name => heard = name;
		// Exactly 100 against a threshold of 100 unlocks nothing, because the unlock needs more
		// than the threshold. Five more make 105, which unlocks Beach and moves the current pack
		// to Highway holding the 5 left over.
		packs.AddAmount(100);
		Engine.Run(3f);
		Assert.False(packs._levels[0].isUnlocked);
		Assert.Null(heard);
		packs.AddAmount(5);
		Engine.Run(3f);
		Assert.Equal("Beach", heard);
		Assert.Same(packs._levels[1], packs._currentLevel);
		Assert.Equal(5, packs._levels[1]._savedAmount);
		Assert.Equal(5, packs.GetCurLvlSavedAmount());
	}

	[Fact]
	public void CurrentLevelIsClampedIntoTheList()
	{
		// With both packs already unlocked, the current pack is the last one, index 1. Setting the
		// index to -1 must still give index 0 from GetCurrentLevel.
		PlayerPrefs.SetString("BeachUnlockedState", "Unlocked");
		PlayerPrefs.SetString("HighwayUnlockedState", "Unlocked");
		LGGrindingManager packs = Packs();
		Assert.Same(packs._levels[1], packs._currentLevel);
		packs._currentLevelNr = -1;
		Assert.Same(packs._levels[0], packs.GetCurrentLevel());
	}

	[Fact]
	public void CoinMeterCountsTheRewardUp()
	{
		// The reward is drawn between 100 and 900. Seed 1 restarts the random sequence, so each
		// run draws the same reward.
		Config("DailyRewardMin=100\nDailyRewardMax=900");
		UnityEngine.Random.seed = 1;
		string shown = Play("wait 6.5\nscreen\nwait 1\nscreen");
		// The reward is read from the log, and the two CoinsText values from the two screen dumps.
		// The first, 6.5 s in, must lie strictly between 0 and the reward; the second, 1 s later,
		// must equal it.
		int reward = int.Parse(Regex.Match(shown, @"counting up (\d+) coins").Groups[1].Value);
		MatchCollection texts = Regex.Matches(shown, "CoinsText \"(\\d+)\"");
		int halfway = int.Parse(texts[0].Groups[1].Value);
		Assert.InRange(halfway, 1, reward - 1);
		Assert.Equal(reward.ToString(), texts[1].Groups[1].Value);
	}

	/// <summary>
	/// With a maximum of 100, 100 coins stay on level 0 and 101 move on to level 1.
	/// </summary>
	[Theory]
	[InlineData(100, 0)]
	[InlineData(101, 1)]
	public void CoinGridingManagerTakesCoinsOnceAndUnlocksPastItsMaximum(int coins, int level)
	{
		CoinGridingManager grinding = null;
		Engine.AddScene("Grinding", () =>
		{
			grinding = new GameObject("Grinding").AddComponent<CoinGridingManager>();
			grinding._maxCoins = new int[] { 100 };
		});
		Engine.Start();
		Engine.Run(0.2f);
		// The manager takes the coins set here within 0.5 s and puts receivedCoins back to -1.
		// _curCoins then equals the amount once, with no second count, and a later single coin
		// adds exactly 1.
		grinding.receivedCoins = coins;
		Engine.Run(0.5f);
		Assert.Equal(-1, grinding.receivedCoins);
		Assert.Equal(coins, grinding._curCoins);
		Assert.Equal(level, grinding._level);
		grinding.receivedCoins = 1;
		Engine.Run(0.5f);
		Assert.Equal(coins + 1, grinding._curCoins);
	}

	// The older MainMenu in a scene of its own, as a scene file would hold it.
	MainMenu OldMenu()
	{
		MainMenu menu = null;
		Engine.AddScene("MainMenu", () =>
		{
			new GameObject("SoundHandler").AddComponent<SoundHandler>();
			GameObject camera = new GameObject("Menu Camera");
			camera.transform.position = new Vector3(0f, 0f, -10f);
			camera.AddComponent<Camera>();
			new GameObject("HighScore").AddComponent<GPGSInterface>();
			new GameObject("SfMoreGames").AddComponent<SfAd>();
			CoinManager wallet = new GameObject("CoinManager").AddComponent<CoinManager>();
			foreach (string name in new[] { "City", "Beach", "Pipes" }) wallet.levels.Add(new LevelData { _name = name, _unlocked = name == "City" });
			GameObject holder = new GameObject("Menu");
			// The clip name must match startBtnAnimationName below.
			holder.AddComponent<Animation>().AddClip("StartButtonAnim", 0.5f, null);
			menu = new GameObject("MainMenu").AddComponent<MainMenu>();
			menu.transform.parent = holder.transform;
			menu.startBtnAnimationName = "StartButtonAnim";
			GameObject[] buttons = new GameObject[7];
			// Seven 1x1 buttons with colliders, 2 units apart along x: button 0 sits at -6 and
			// button 6 at 6. They do not overlap, so a tap hits one button only.
			for (int i = 0; i < 7; i++)
			{
				buttons[i] = new GameObject("Button" + i);
				buttons[i].transform.position = new Vector3(2f * i - 6f, 0f, 0f);
				buttons[i].AddComponent<SpriteRenderer>().sprite = new Sprite("Button" + i, 1f, 1f);
				buttons[i].AddComponent<BoxCollider>();
			}
			menu.startButton = buttons[0];
			menu.soundButton = buttons[1];
			menu.moreGamesButton = buttons[2];
			menu.highScoreButton = buttons[3];
			menu.buyNowButton = buttons[4];
			menu.backButton = buttons[5];
			menu.restoreButton = buttons[6];
			menu.soundOnSprite = buttons[1].GetComponent<SpriteRenderer>().sprite;
			menu.soundOffSprite = new Sprite("SoundOff", 1f, 1f);
			menu.unlockObject = new GameObject("Unlock");
			menu.sceneSelect = new GameObject("SceneSelect");
			foreach (string name in new[] { "City", "Beach", "Highway" })
			{
				menu.sceneButtons.Add(new GameObject("SM_Select" + name + "(Clone)").AddComponent<ScrollViewButton>().gameObject);
				menu.sceneNames.Add(name);
			}
		});
		Engine.AddScene("StuntmanCity", () => new GameObject("Track"));
		Engine.AddScene("StuntmanBeach", () => new GameObject("Track"));
		Engine.Start();
		Engine.Frame();
		return menu;
	}

	/// <summary>
	/// Presses at the button's screen point and runs a frame. With release false the pointer stays
	/// down, so a test can look at the pressed state. ScreenPointOf(...).Value throws when the
	/// point is null.
	/// </summary>
	static void Tap(GameObject button, bool release = true)
	{
		Engine.MovePointer(Engine.ScreenPointOf(button).Value);
		Engine.PointerDown();
		Engine.Frame();
		if (!release) return;
		Engine.PointerUp();
		Engine.Frame();
	}

	[Fact]
	public void OldMenuButtonShrinksWhilePressedAndTogglesTheSound()
	{
		MainMenu menu = OldMenu();
		Tap(menu.soundButton, false);
		// A button is scaled to 0.9 while pressed and back to 1 on release. The release also
		// toggles the sound: volume 0, the SoundOff sprite and a muted SoundHandler, and a second
		// tap undoes all three.
		Assert.Equal(0.9f, menu.soundButton.transform.localScale.x, 3);
		Engine.PointerUp();
		Engine.Frame();
		Assert.Equal(1f, menu.soundButton.transform.localScale.x, 3);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("SoundOff", menu.soundButton.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(Find<SoundHandler>("SoundHandler").isMuted);
		Tap(menu.soundButton);
		Assert.Equal(1f, AudioListener.volume);
		Assert.False(Find<SoundHandler>("SoundHandler").isMuted);
	}

	[Theory]
	[InlineData("PurchaseComplete")]
	[InlineData("PurchaseCancelled")]
	[InlineData("PurchaseFailed")]
	public void OldMenuLocksBackWhileAPurchaseIsPending(string outcome)
	{
		MainMenu menu = OldMenu();
		// After Buy Now, Back stays locked by its disabled collider until Sparrow reports an
		// outcome for the level-pack product; the outcome method is called here by reflection. The
		// unlock object stays shown unless the purchase completed.
		Tap(menu.buyNowButton);
		Tap(menu.backButton);
		Assert.False(menu.backButton.collider.enabled);
		Assert.False(menu == null);
		typeof(Sparrow).GetMethod(outcome).Invoke(Sparrow.GetInstance(), new object[] { "com.sparrow.levelpack" });
		Assert.True(menu.backButton.collider.enabled);
		Assert.Equal(outcome != "PurchaseComplete", menu.unlockObject.activeSelf);
	}

	[Fact]
	public void OldMenuLoadsOnlyUnlockedScenes()
	{
		MainMenu menu = OldMenu();
		ScrollViewButton beach = menu.sceneButtons[1].GetComponent<ScrollViewButton>();
		// Beach is locked, so its button loads nothing and clears its pressed flag. The unlocked
		// City button loads StuntmanCity within a second.
		beach.OnGridButtonUp();
		Engine.Run(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(beach._buttonPressed);
		menu.sceneButtons[0].GetComponent<ScrollViewButton>().OnGridButtonUp();
		Engine.Run(1f);
		Assert.Equal("StuntmanCity", Application.loadedLevelName);
	}
}
