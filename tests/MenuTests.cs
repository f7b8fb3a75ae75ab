/*
 * Drives the splash, the main menu and the daily reward by passing Play a script of waits, taps,
 * keys and screen dumps, then checks the returned text and the scene objects the run leaves
 * behind. The output is cut at each "> screen", so the pieces after the first one are the dumps in
 * order. LastDay and Config set the stored day and the reward range before a run, and together
 * they decide whether the reward draws. A fixed Random.seed makes the draw repeat from run to run.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The splash, the main menu's buttons and the daily reward on entering the menu.
public class MenuTests : Game
{
	// The day of year as the game reads it; ± 1 as numbers, not AddDays, so that on 1 January
	// or 31 December "yesterday" stays below today and "tomorrow" above it, as the branches need.
	static int Today { get { return DateTime.UtcNow.DayOfYear; } }

	/// <summary>
	/// Counts non-overlapping matches; Escape makes the dot in a text like "Application.Quit" match
	/// only a dot.
	/// </summary>
	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	void LastDay(int day)
	{
		// Writes the day under the key the menu compares with today; Save stores it before the
		// next Play starts.
		PlayerPrefs.SetInt("DayOfYear_LastKnow", day);
		PlayerPrefs.Save();
	}

	[Fact]
	public void SplashCountsUpThenLoadsTheMenu()
	{
		string output = Play("");

		// Multiline lets ^ and $ match at each line, and \r? accepts lines that end in CRLF.
		int[] percents = Regex.Matches(output, @"^Loading:(\d+)%\r?$", RegexOptions.Multiline)
			.Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.True(percents.Length > 50);
		// Sorting and dropping repeats must give back the same sequence, so the percents rise
		// strictly: 1, 2, 2 becomes 1, 2 and fails.
		Assert.Equal(percents.OrderBy(p => p).Distinct(), percents);
		Assert.Equal(100, percents.Last());
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MenuButtons()
	{
		// With today as the last day no reward runs, so the reward does not hold the menu's
		// buttons back.
		LastDay(Today);
		Play("wait 4\ntap StartButton");
		Assert.True(Find<Animation>("MainMenu").IsPlaying("StartButtonAnim"));
		Assert.Null(GameObject.Find("SceneSelect"));

		string output = Play("wait 4\ntap StartButton\nwait 1\nscreen\ntap SoundButton\ntap BackButton\nwait 4\nscreen\n"
			+ "tap SoundButton\ntap MoreGamesButton\ntap HighScoreButton\ntap RestoreButton\nwait 4\n"
			+ "tap StartButton\nwait 1\nkey Escape\nwait 4\nkey Escape\nwait 1");
		// Index 0 is the text before the first dump; index n is the text from the n-th screen
		// command on.
		string[] screens = output.Split("> screen");
		Assert.Contains("BackPanel [BackPanel]", screens[1]);
		Assert.Contains("SoundButton [SoundOff]", screens[2]);
		Assert.DoesNotContain("BackPanel", screens[2]);
		// Two taps on SoundButton leave the sound unmuted with its first sprite, although the
		// second dump showed SoundOff between them.
		Assert.False(Find<SoundHandler>("SoundHandler").isMuted);
		Assert.Equal("SoundButton", Find<SpriteRenderer>("SoundButton").sprite.name);
		Assert.Contains("CxApi: more games shown", screens[2]);
		Assert.Contains("CxApi: leaderboard ", screens[2]);
		Assert.Contains("Sparrow: restore transactions", screens[2]);
		// The menu started four times: first, back, restore, Escape from the select view.
		Assert.Equal(4, Count(output, "CheckIfAdPackage"));
		Assert.Equal(1, Count(output, "Application.Quit"));
		// Quit must come after the last Escape, the one pressed on the menu itself.
		Assert.True(output.IndexOf("Application.Quit") > output.LastIndexOf("> key Escape"));
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void FirstVisitOfTheDayRewardsOnceThenInputOnly()
	{
		Config("DailyRewardMin=100\nDailyRewardMax=200");
		UnityEngine.Random.seed = 7;
		string output = Play("wait 4\nscreen\nwait 3.5\nscreen\nwait 3.5\nscreen");

		string[] screens = output.Split("> screen");
		Assert.Matches(@"Number0 \[Spin[12]\]", screens[1]);
		int reward = Find<CoinManager>("CoinManager")._curCoins;
		Assert.InRange(reward, 101, 199);
		// The digits come from the reward, units first: 157 gives Digit7, Digit5 and Digit1 on
		// Number0, Number1 and Number2.
		Assert.Contains("Number0 [Digit" + reward % 10 + "]", screens[2]);
		Assert.Contains("Number1 [Digit" + reward / 10 % 10 + "]", screens[2]);
		Assert.Contains("Number2 [Digit" + reward / 100 + "]", screens[2]);
		Assert.Equal(reward.ToString(), Find<CoinMeter>("CoinMeter")._text.text);
		Assert.Equal(reward, Find<LGGrindingManager>("CoinManager").GetLevelByName("Beach")._savedAmount);
		Assert.DoesNotContain("RewardBackground", screens[3]);
		Assert.DoesNotContain("Number0", screens[3]);
		Assert.Contains("SfAd: SFMoreCoins shows its ad", screens[2]);
		Assert.True(Find<NewMainMenu>("MainMenu").canPushButton);

		// A second run on the same day finds today stored, so no coins are added and the wallet
		// keeps the first reward.
		output = Play("wait 4");
		Assert.DoesNotContain("CoinManager: added", output);
		Assert.Equal(reward, Find<CoinManager>("CoinManager")._curCoins);
		Assert.True(Find<NewMainMenu>("MainMenu").canPushButton);
	}

	[Theory]
	[InlineData(-1, true)]
	[InlineData(0, false)]
	[InlineData(1, false)]
	public void DayCheck(int lastDayFromToday, bool rewarded)
	{
		Config("DailyRewardMin=100\nDailyRewardMax=200");
		UnityEngine.Random.seed = 7;
		// Yesterday as the stored day rewards; today or tomorrow does not. For example, if today
		// is 200, a stored 199 draws coins, while 200 or 201 does not.
		LastDay(Today + lastDayFromToday);
		Play("wait 11");

		Assert.Equal(rewarded, Find<CoinManager>("CoinManager")._curCoins > 0);
		Assert.True(Find<NewMainMenu>("MainMenu").canPushButton);
		PlayerPrefs.path = PlayerPrefs.path;
		// Whichever branch ran, the stored day ends as today.
		Assert.Equal(Today, PlayerPrefs.GetInt("DayOfYear_LastKnow"));
	}

	[Fact]
	public void DrawEqualToTheMinimumIsCreditedAndHides()
	{
		Config("DailyRewardMin=5\nDailyRewardMax=6");
		string output = Play("wait 7\nscreen\nwait 4");

		// With a range of 5 to 6, the draw that is shown and credited is 5.
		Assert.Contains("Number0 [Digit5]", output.Split("> screen")[1]);
		Assert.Equal(5, Find<CoinManager>("CoinManager")._curCoins);
		Assert.Equal(5, Find<LGGrindingManager>("CoinManager").GetLevelByName("Beach")._savedAmount);
		// Unity's bool conversion of a GameObject is false when Find returns null, so Number0 has
		// been hidden.
		Assert.False(GameObject.Find("Number0"));
		Assert.True(Find<NewMainMenu>("MainMenu").canPushButton);
	}

	// The reward started from a menu whose CoinManager holds the wallet alone, as the older
	// menu's scene does: no grinding manager.
	[Fact]
	public void AdStartsTheRewardWithoutAGrindingManager()
	{
		Config("DailyRewardMin=100\nDailyRewardMax=200");
		MainMenuAd ad = null;
		// The scene is built from just these objects, so the reward must run with no
		// LGGrindingManager present.
		Engine.AddScene("MainMenu", () =>
		{
			new GameObject("CoinManager").AddComponent<CoinManager>();
			new GameObject("SFMoreCoins").AddComponent<SfAd>();
			new GameObject("DailyReward").AddComponent<LGDailyReward>();
			new GameObject("Sparrow").AddComponent<AdReward>();
			ad = new GameObject("MainMenuAd").AddComponent<MainMenuAd>();
			ad.transform.parent = new GameObject("Banner").transform;
		});
		Engine.Start();
		Engine.Frame();
		// One frame runs first, then ShowAd starts the reward, and seven seconds give it time to
		// credit coins.
		ad.ShowAd();
		Engine.Run(7f);

		Assert.InRange(Find<CoinManager>("CoinManager")._curCoins, 100, 199);
	}

	[Fact]
	public void EveryPackUnlockedDrawsNothingAndGivesInput()
	{
		Config("DailyRewardMin=100\nDailyRewardMax=200");
		PlayerPrefs.SetString("BeachLevelUnlocked", "Unlocked");
		PlayerPrefs.SetString("PipesLevelUnlocked", "Unlocked");
		PlayerPrefs.Save();
		// With both packs unlocked the reward neither starts nor adds coins, yet the buttons still
		// take input.
		string output = Play("wait 4");

		Assert.DoesNotContain("CoinManager: added", output);
		Assert.DoesNotContain("OnRewardStarted", output);
		Assert.Equal(0, Find<CoinManager>("CoinManager")._curCoins);
		Assert.True(Find<NewMainMenu>("MainMenu").canPushButton);
	}
}
