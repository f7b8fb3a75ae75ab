/*
 * Plays to the menu or the scene select, then calls Sparrow's purchase callbacks and CxApi's
 * sign-in and score posts directly. It checks the printed output, the pack locks and the item
 * quantities. Printed hands back what was written since the last call and empties the buffer, so
 * each assertion sees only the text of one step. Menu input is switched off before a callback so
 * that InputBackAfterHalfASecond can see it return.
 */
using CoreX;
using UnityEngine;
using Xunit;

// Purchases, and the ads and the leaderboard of the menu, the level end and the end menu: the
// store answers unpaid, so every outcome here is raised by the test's own call on the stand-in.
public class StoreTests : Game
{
	static Sparrow Store { get { return Sparrow.GetInstance(); } }

	/// <summary>
	/// Finds the button and its child named overlay, and reports whether that child is active; a
	/// missing button or child throws rather than returning false.
	/// </summary>
	static bool Shown(string button, string overlay)
	{
		return GameObject.Find(button).transform.FindChild(overlay).gameObject.activeSelf;
	}

	string Printed()
	{
		// The text is read and then cleared, so the next Printed call starts from empty.
		string text = Output.ToString();
		Output.GetStringBuilder().Clear();
		return text;
	}

	// Input is off until the outcome; it comes back 0.5 s after it.
	void InputBackAfterHalfASecond(NewMainMenu menu)
	{
		// Input is still off at 0.4 s and on by 0.6 s, which brackets the half second.
		Engine.Run(0.4f);
		Assert.False(menu.canPushButton);
		Engine.Run(0.2f);
		Assert.True(menu.canPushButton);
	}

	[Fact]
	public void BuyingTheBeachPackInTheSceneSelectUnlocksIt()
	{
		string played = Play("wait 11\ntap StartButton\nwait 1");
		Assert.Contains("CxApi: interstitial ad shown", played);
		Assert.Equal(0, Store.VgGetItem("LevelPack").GetQuantity());
		Assert.True(Shown("SM_SelectBeach(Clone)", "Lock"));

		NewMainMenu menu = Find<NewMainMenu>("MainMenu");
		menu.canPushButton = false;
		// The quantity is raised before the completion is reported, so the callback finds the pack
		// owned.
		Store.VgIncrease(Store.VgGetItem("LevelPack"), 1);
		Store.PurchaseComplete("com.sparrow.levelpack");

		Assert.Contains("Sparrow: track level 1", Printed());
		Assert.False(Shown("SM_SelectBeach(Clone)", "Lock"));
		Assert.False(Shown("SM_SelectBeach(Clone)", "BuyPlaceHolder"));
		Assert.True(Shown("SM_SelectHighway(Clone)", "Lock"));
		// Completing the Beach pack also gives one AdPack.
		Assert.Equal(1, Store.VgGetItem("AdPack").GetQuantity());
		InputBackAfterHalfASecond(menu);
	}

	[Fact]
	public void MenuButtonsReachTheServicesAndRestoreReloadsTheMenu()
	{
		string played = Play("wait 11\ntap MoreGamesButton\ntap HighScoreButton\ntap RestoreButton\nwait 1");
		Assert.Contains("CxApi: more games shown", played);
		Assert.Contains("CxApi: leaderboard LEADERBOARD_ID_PLACEHOLDER: no score", played);
		Assert.Contains("Sparrow: restore transactions, nothing to restore", played);
		// Restore reloads the menu: less than 1.5 s since load means the load came after the 11 s
		// wait.
		Assert.True(Time.timeSinceLevelLoad < 1.5f);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CancelledOrFailedPurchaseOnlyGivesInputBack(bool failed)
	{
		Play("wait 11");
		NewMainMenu menu = Find<NewMainMenu>("MainMenu");
		menu.canPushButton = false;
		// Failed and cancelled purchases take the same path: no level is tracked, no AdPack is
		// given, and input comes back.
		if (failed) Store.PurchaseFailed("com.sparrow.levelpack");
		else Store.PurchaseCancelled("com.sparrow.levelpack");

		Assert.DoesNotContain("track level", Printed());
		Assert.Equal(0, Store.VgGetItem("AdPack").GetQuantity());
		InputBackAfterHalfASecond(menu);
	}

	[Fact]
	public void HighwayPackCompleteTracksLevel2AndNeverRaisesAdPack()
	{
		Play("wait 11\ntap StartButton\nwait 1");
		// AdPack starts at 2, so the check at the end shows that the highway completion left it
		// unchanged.
		Store.VgIncrease(Store.VgGetItem("AdPack"), 2);
		Store.VgIncrease(Store.VgGetItem("LevelPackHighway"), 1);
		Store.PurchaseComplete("com.sparrow.levelpackhighway");

		Assert.Contains("Sparrow: track level 2", Printed());
		Assert.False(Shown("SM_SelectHighway(Clone)", "Lock"));
		Assert.True(Shown("SM_SelectBeach(Clone)", "Lock"));
		Assert.Equal(2, Store.VgGetItem("AdPack").GetQuantity());
	}

	[Fact]
	public void OwnedLevelPackTurnsAdsOff()
	{
		Store.VgIncrease(Store.VgGetItem("LevelPack"), 1);
		string played = Play("wait 11");
		Assert.Equal(1, Store.VgGetItem("AdPack").GetQuantity());
		Assert.False(Find<GameManager>("GameManager").showAds);
		Assert.Contains("Reward is ready", played);
		Assert.DoesNotContain("CxApi: interstitial ad shown", played);
	}

	[Fact]
	public void RefusedPostOpensNoBoardALaterGoodOneDoes()
	{
		Play("");
		GPGSInterface board = Find<GPGSInterface>("HighScore");
		// Discards the first run's output so the next check sees only the board call.
		Printed();
		board.ShowLeaderboardAndSubmitScore(300);
		Assert.DoesNotContain("CxApi: leaderboard", Printed());

		// After SignIn, a posted 500 opens the board showing that score.
		CxApi.Play.SignIn();
		CxApi.Play.PostScore(board._leaderBoardID, 500, true);
		Assert.Contains("CxApi: leaderboard LEADERBOARD_ID_PLACEHOLDER: 500", Printed());
	}

	[Fact]
	public void LevelEndShowsAnAdAndTheEndMenuShowsTheBestScore()
	{
		ScoreManager.Reset();
		ScoreManager.perfectOnce = false;
		CxApi.firstSession = false;
		CxApi.Play.SignIn();
		// 500 is posted before the level so that the end menu's board shows it rather than the
		// level's 10.
		CxApi.Play.PostScore("LEADERBOARD_ID_PLACEHOLDER", 500, true);
		string played = Play("wait 11\ntap StartButton\nwait 1\ntap SM_SelectCity(Clone)\nwait 1\n"
			+ "send ScoreManager AddScore 10\nsend ScoreManager LevelEnded\nwait 4\ntap EndHighScoreButton");
		string ended = played.Substring(played.IndexOf("LevelEnded"));
		// The text before the tap must have no board line, and the text after it must show the
		// best score.
		int tap = ended.IndexOf("> tap EndHighScoreButton");

		Assert.Contains("CxApi: interstitial ad shown", ended);
		Assert.Contains("CxApi: posted score 10 to LEADERBOARD_ID_PLACEHOLDER", ended);
		Assert.DoesNotContain("CxApi: leaderboard", ended.Substring(0, tap));
		Assert.Contains("CxApi: leaderboard LEADERBOARD_ID_PLACEHOLDER: 500", ended.Substring(tap));
	}
}
