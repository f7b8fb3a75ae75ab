/*
 * Plays the City level through the real menu and checks the printed log and the final state of
 * objects found by name. The City prefix goes from the start menu into the level, and command
 * lines (touch, lift, tap, key, send, wait, screen) then drive the car, the pause and end menus
 * and ScoreManager. The constructor leaves the Perfect Pickup message already used, so tests that
 * want it clear ScoreManager.perfectOnce themselves. After narrows the output to what followed a
 * given command, so a check cannot match earlier text. The End suffix ends the level and waits for
 * the end menu to finish its tally.
 */
using System;
using System.Linq;
using CoreX;
using UnityEngine;
using Xunit;

// Driving, the pause menu, scoring, the end menu and the widgets: the level, reached through the menu, played with commands.
public class LevelTests : Game
{
	const string City = "wait 11\ntap StartButton\nwait 1.5\ntap SM_SelectCity(Clone)\nwait 1\n";
	const string End = "wait 2.5\nsend ScoreManager LevelEnded\nwait 4\n";

	public LevelTests()
	{
		// Today's reward was given: the menu credits nothing. A run starts as after a Reset, sound on.
		PlayerPrefs.SetInt("DayOfYear_LastKnow", DateTime.UtcNow.DayOfYear);
		PlayerPrefs.Save();
		ScoreManager.Reset();
		ScoreManager.perfectOnce = true;
		SoundManager.TurnOnTheVolume();
	}

	/// <summary>
	/// Send("AddScore 2", 10) gives ten lines of "send ScoreManager AddScore 2".
	/// </summary>
	static string Send(string call, int times)
	{
		return string.Concat(Enumerable.Repeat("send ScoreManager " + call + "\n", times));
	}

	/// <summary>
	/// Starts at the first echo of the command and keeps everything after it. If the command was
	/// never echoed, IndexOf gives -1 and Substring throws.
	/// </summary>
	static string After(string output, string command)
	{
		return output.Substring(output.IndexOf("> " + command));
	}

	[Fact]
	public void PedalDrivesTurboSpendsChunkIsSetAndPauseOpens()
	{
		string output = Play(City + "touch Pedal\nwait 2.5\n" + Send("AddStunt", 2) + "touch TurboPedal\nwait 0.5\nlift\ntap PauzeButton\nscreen\ntap ResumeButton\nkey Escape\n");

		CarMotor motor = Find<CarMotor>("stunt_car_loose");
		Assert.Equal("Chunk2", Find<LevelManager>("LevelManager").CurrentChunk.name);
		// About 2.5 s of pedal must move the car 33 to 37 units, and the car's x must equal
		// distanceTraveled.
		Assert.InRange(CarMotor.distanceTraveled, 33f, 37f);
		Assert.Equal(CarMotor.distanceTraveled, motor.transform.position.x, 3);
		Assert.Contains("SoundManager: playing turbo", After(output, "touch TurboPedal"));
		Assert.InRange(motor.t, 9f, 11f);
		Assert.Contains("CarMotor: turbo released", After(output, "lift"));
		Assert.Contains("ResumeButton", After(output, "tap PauzeButton"));
		Assert.Contains("switching to Menu", After(output, "key Escape"));
	}

	[Fact]
	public void PauseMenuPausesResumesRestartsAndLeaves()
	{
		// The score must not carry across: after leaving with 10 and coming back, 5 more show as
		// 005, and after a restart 1 more shows as 001. The last pause, taken with the pedal held,
		// leaves timeScale at 0.
		string output = Play(City + "send ScoreManager AddScore 10\ntap PauzeButton\ntap MainMenuButton\nwait 1\n" +
			"wait 4\ntap StartButton\nwait 1.5\ntap SM_SelectCity(Clone)\nwait 3.5\nsend ScoreManager AddScore 5\nwait 0.2\nscreen\n" +
			"tap PauzeButton\ntap RestartButton\nwait 3.5\nsend ScoreManager AddScore 1\nwait 0.2\nscreen\n" +
			"tap PauzeButton\ntap ResumeButton\ntouch Pedal\nwait 1\ntap PauzeButton\nwait 2\n");

		string left = After(output, "tap MainMenuButton");
		Assert.Contains("LoadingScreen: shown", left);
		Assert.Contains("LEVEL LOADING: Beach", left);
		Assert.Contains("Score \"005\"", After(left, "screen"));
		Assert.Contains("GameManager: restarting StuntmanCity", After(output, "tap RestartButton"));
		Assert.Contains("Score \"001\"", After(After(output, "tap RestartButton"), "screen"));
		Assert.Equal(0f, Time.timeScale);
		Assert.InRange(CarMotor.distanceTraveled, 9f, 12f);
	}

	[Fact]
	public void ScoresCountAndEndScreenTalliesAndSubmits()
	{
		ScoreManager.perfectOnce = false;
		CxApi.firstSession = false;
		CxApi.Play.SignIn();
		int collected = ScoreManager._currentCollected;
		string output = Play(City + "touch Pedal\nwait 1.5\nscreen\nwait 1\nlift\n" + Send("AddScore 2", 10) +
			"send ScoreManager AddInAir 40\nsend ScoreManager AddStunt\nsend ScoreManager AddCollectibles\nwait 0.2\nscreen\n" +
			"send ScoreManager LevelEnded\nwait 2.1\nscreen\nwait 2\n");

		// Ten AddScore 2 calls make 20, shown as "020". The first screen dump after the pedal must
		// already show the Perfect Pickup message, because perfectOnce was cleared.
		Assert.Contains("Message \"Perfect Pickup\"", After(output, "screen"));
		Assert.Contains("Score \"020\"", After(output, "screen"));
		Assert.Contains("Multiplier \"03\"", After(output, "screen"));
		Assert.Equal(20f, Find<CarMotor>("stunt_car_loose").t);
		Assert.Equal(collected + 1, ScoreManager._currentCollected);
		string end = After(output, "send ScoreManager LevelEnded");
		Assert.Contains("CxApi: interstitial ad shown", end);
		Assert.DoesNotContain("CxApi: signed in", end);
		Assert.Contains("ParticleAlongPath: effect started", end);
		// 2.1 s after the level ends, EndScore is still counting, between 001 and 009. Once the
		// tally ends it reads 000.
		Assert.Matches("EndScore \"00[1-9]\"", After(end, "screen"));
		Assert.Equal("000", Find<TextMesh>("EndScore").text);
		Assert.Equal("1", Find<TextMesh>("EndInAir").text);
		Assert.Equal((int)CarMotor.distanceTraveled + " m", Find<TextMesh>("EndDistance").text);
		Assert.Equal("3", Find<TextMesh>("EndMultiplier").text);
		Assert.Equal("450", Find<TextMesh>("EndTotal").text);
		Assert.Equal("10/1000", Find<TextMesh>("AmountText").text);
		// The total of 450 shown on the end screen is the score posted to the leaderboard. Since
		// the player is signed in and this is not the first session, an interstitial ad is shown
		// instead of a sign-in.
		Assert.Contains("CxApi: posted score 450 to LEADERBOARD_ID_PLACEHOLDER", end);
		Assert.True(EndMenu.CanSubmit && Find<EndMenu>("EndMenu").CanUseButtons);
	}

	[Fact]
	public void EndMenuShowsBoardGivesVideoCoinsOnceRestartsAndLeaves()
	{
		CxApi.Play.SignIn();
		string output = Play(City + Send("AddScore 1", 30) + "send ScoreManager AddStunt\nwait 2.5\nsend ScoreManager LevelEnded\nwait 2.1\n" +
			"tap EndHighScoreButton\nwait 2\ntap EndHighScoreButton\ntap EndMoreCoinsButton\nwait 1.5\ntap EndMoreCoinsButton\nwait 1.5\n" +
			"tap EndMoreGamesButton\ntap EndRestartButton\nwait 1\n" + End + "screen\ntap EndMainMenuButton\nwait 1\n");

		// The leaderboard must not open before the end menu logs "Can Use buttons". After that it
		// shows the 30 points.
		Assert.DoesNotContain("CxApi: leaderboard", output.Substring(0, output.IndexOf("Can Use buttons")));
		Assert.Contains("CxApi: leaderboard LEADERBOARD_ID_PLACEHOLDER: 30", After(output, "wait 2\n"));
		// Both More Coins taps produce one video and one 100-coin credit. With 130 saved on Beach,
		// the coins from the run count once and the credit once.
		Assert.Single(output.Split('\n'), l => l == "CxApi: rewarded video shown");
		Assert.Single(output.Split('\n'), l => l == "AdReward: credited 100 coins");
		Assert.Equal(130, Find<LGGrindingManager>("CoinManager")._levels[0]._savedAmount);
		Assert.Contains("CxApi: more games shown", After(output, "tap EndMoreGamesButton"));
		Assert.Contains("GameManager: restarting StuntmanCity", After(output, "tap EndRestartButton"));
		// After a restart, the next level end totals 000, so nothing carries over from the
		// previous run.
		Assert.Contains("EndTotal \"000\"", After(output, "wait 4"));
		Assert.Contains("LoadingScreen: shown", After(output, "tap EndMainMenuButton"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(EndMenu.CanSubmit);
	}

	[Fact]
	public void LevelWidgetsDoTheirPart()
	{
		// 250 saved on Beach; the check below wants the meter fill at 0.25, which is 250 of the
		// 1000-coin meter shown as 10/1000 in ScoresCountAndEndScreenTalliesAndSubmits.
		PlayerPrefs.SetInt("BeachSaved", 250);
		PlayerPrefs.Save();
		string output = Play(City + "screen\nsend CoinMeter ShowMeter\nwait 0.2\nsend TurboMeter MakeBigger\n");

		// The needle's 128x128 rect at (416, 576) is turned about its centre: 416 + 64 = 480 and
		// 576 + 64 = 640.
		Assert.Contains("GUI SpeedNeedle at (x:416.00, y:576.00, width:128.00, height:128.00) rotated -45 about (480.0, 640.0)", output);
		Vector3 placed = Find<Camera>("Menu Camera").ViewportToWorldPoint(new Vector3(0.95f, 0.92f, 10f));
		Assert.Equal(placed, GameObject.Find("PauzeButton").transform.position);
		Assert.Equal(0.25f, GameObject.Find("AmountFill").transform.localScale.y, 3);
		// MakeBigger scales x and z by 1.5, and the meter is back to one 0.6 s later. The coin
		// particle starts at the car, is still there after 0.6 s and is gone after 1.1 s.
		Assert.Equal(new Vector3(1.5f, 1f, 1.5f), GameObject.Find("TurboMeter").transform.localScale);
		ScoreManager.AddParticle(GameObject.Find("stunt_car_loose"));
		Assert.Equal(GameObject.Find("stunt_car_loose").transform.position, GameObject.Find("CoinParticle(Clone)").transform.position);
		Engine.Run(0.6f);
		Assert.Equal(Vector3.one, GameObject.Find("TurboMeter").transform.localScale);
		Assert.NotNull(GameObject.Find("CoinParticle(Clone)"));
		Engine.Run(0.5f);
		Assert.Null(GameObject.Find("CoinParticle(Clone)"));
	}

	[Fact]
	public void SizeToParentPlaneFitsAndGridButtonTakesTheUp()
	{
		// A 4x2 plane at (3, 1), with 1x1 art offset by (1, 0.5) on a child of the fitted object.
		// After fitting, the art must be 1.8 square and centred on the plane despite the offset,
		// so the fit works from the rendered bounds, not the pivot.
		Engine.AddScene("Tiny", () =>
		{
			GameObject plane = new GameObject("Plane");
			plane.AddComponent<SpriteRenderer>().sprite = new Sprite("Plane", 4f, 2f);
			plane.transform.position = new Vector3(3f, 1f, 0f);
			// The content's art sits off its pivot, on a child.
			GameObject content = new GameObject("Content");
			content.transform.parent = plane.transform;
			content.AddComponent<LGSizeToParentPlane>();
			GameObject art = new GameObject("Art");
			art.AddComponent<SpriteRenderer>().sprite = new Sprite("Art", 1f, 1f);
			art.transform.parent = content.transform;
			art.transform.localPosition = new Vector3(1f, 0.5f, 0f);
			new GameObject("Button").AddComponent<LGGridButton>();
		});
		Engine.Start();
		Engine.Run(0.5f);

		Bounds fit = GameObject.Find("Art").renderer.bounds;
		Assert.Equal(new Vector3(1.8f, 1.8f, 0f), fit.size);
		Assert.Equal(new Vector3(3f, 1f, 0f), fit.center);
		GameObject.Find("Button").SendMessage("OnGridButtonUp");
		Assert.True(Find<LGGridButton>("Button")._pressed);
	}

	/// <summary>
	/// A score alone, with no in-air time and no stunt, still totals 000.
	/// </summary>
	[Theory]
	[InlineData("AddScore 7", "000")]
	[InlineData("AddScore 5\nsend ScoreManager AddInAir 10\nsend ScoreManager AddInAir 20\nsend ScoreManager AddStunt", "495")]
	public void TotalIsScoreInAirAndDistanceTimesMultiplier(string calls, string total)
	{
		Play(City + "send ScoreManager " + calls + "\n" + End);

		Assert.Equal(total, Find<TextMesh>("EndTotal").text);
	}

	[Fact]
	public void LevelEndWithoutACoinManagerStillTalliesAndSubmits()
	{
		ScoreManager.perfectOnce = false;
		Play(City + "wait 3\nsend ScoreManager AddScore 10\n");
		// With the coin manager removed before the level ends, the tally must still reach 010 and
		// the score must still be submitted.
		Find<ScoreManager>("ScoreManager")._coinManager = null;
		ScoreManager.LevelEnded();
		Engine.Run(4f);

		Assert.Equal("010", Find<TextMesh>("EndTotal").text);
		Assert.Contains("score 10 to LEADERBOARD_ID_PLACEHOLDER", Output.ToString());
		Assert.True(EndMenu.CanSubmit);
	}

	[Fact]
	public void TurboCapIsCheckedBeforeAdding()
	{
		Play(City);
		CarMotor motor = Find<CarMotor>("stunt_car_loose");

		// The cap is checked before the add: 95 is under it, so 10 more reach 105, while at 100
		// the same add is refused.
		motor.t = 95f;
		ScoreManager.AddTurbo(10);
		Assert.Equal(105f, motor.t);
		motor.t = 100f;
		ScoreManager.AddTurbo(10);
		Assert.Equal(100f, motor.t);
	}

	[Fact]
	public void PerfectPickupFiresOnceAcrossRestarts()
	{
		ScoreManager.perfectOnce = false;
		string output = Play(City + "wait 3\ntap PauzeButton\ntap RestartButton\nwait 4\n");

		// perfectOnce is cleared, yet the message must appear once in total, not once per run of
		// the level.
		Assert.Single(output.Split('\n'), l => l == "ScreenManager: message Perfect Pickup");
	}

	[Fact]
	public void SignInIsTriedOncePerProcessThenAnAd()
	{
		string first = After(Play(City + End), "send ScoreManager LevelEnded");
		ScoreManager.Reset();
		CxApi.Reset();
		string later = After(Play(City + End), "send ScoreManager LevelEnded");

		// In the first run, exactly one of sign-in and ad happens. After both Resets the second
		// run shows the ad and does not sign in again, so the attempt at signing in is remembered
		// beyond those resets.
		Assert.NotEqual(first.Contains("CxApi: signed in"), first.Contains("CxApi: interstitial ad shown"));
		Assert.Contains("CxApi: interstitial ad shown", later);
		Assert.DoesNotContain("CxApi: signed in", later);
	}
}
