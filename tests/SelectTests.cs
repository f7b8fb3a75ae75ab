using UnityEngine;
using Xunit;

// The scene select (LGGridView, LGScroller, LGSlider, ScrollViewButton, NewMainMenu's scene
// buttons). The panel view shows x -7.5..7.5 of the 30 wide panel, 64 pixels a unit, at y 352.
public class SelectTests : Game
{
	const string Open = "wait 11\ntap StartButton\nwait 1\n";

	static float PlaneX { get { return GameObject.Find("BackPanel").transform.position.x; } }

	static void Unlock(string how)
	{
		if (how == "bought") Sparrow.GetInstance().VgIncrease(Sparrow.GetInstance().VgGetItem("LevelPack"), 1);
		if (how == "ground") PlayerPrefs.SetString("BeachLevelUnlocked", "Unlocked");
		if (how == "highway") PlayerPrefs.SetString("PipesLevelUnlocked", "Unlocked");
		PlayerPrefs.Save();
	}

	[Fact]
	public void SelectShowsTheGridAndATapOnCityLoadsIt()
	{
		string output = Play(Open + "screen\ntap SM_SelectBeach(Clone)\nwait 1\ntap SM_SelectCity(Clone)\nwait 1\n");

		string select = output.Substring(output.IndexOf("> screen"), output.IndexOf("> tap SM_SelectBeach") - output.IndexOf("> screen"));
		Assert.Contains("SM_SelectCity(Clone) [SM_SelectCity_A]", select);
		Assert.Contains("SM_SelectBeach(Clone) [SM_SelectBeach_A]", select);
		Assert.Contains("SM_SelectHighway(Clone) [SM_SelectHighway_A]", select);
		Assert.Equal(2, select.Split("Divider(Clone)").Length - 1);
		Assert.Equal(2, select.Split("Lock [Lock]").Length - 1);

		string beach = output.Substring(output.IndexOf("> tap SM_SelectBeach"), output.IndexOf("> tap SM_SelectCity") - output.IndexOf("> tap SM_SelectBeach"));
		Assert.Contains("SM_SelectBeach(Clone) is pushed up!", beach);
		Assert.Equal(1, beach.Split("Wich button is pressed: SM_SelectBeach(Clone)").Length - 1);
		Assert.DoesNotContain("Start Loading", beach);
		Assert.Contains("LoadingScreen: shown", output);
		Assert.Contains("Start Loading the level: StuntmanCity", output);
		Assert.Equal("StuntmanCity", Application.loadedLevelName);
	}

	// LGScroller's first position (SetFocus) follows the unlocks; unlocked packs lose their lock.
	[Theory]
	[InlineData("", 7.5f, 2)]
	[InlineData("ground", 0.5f, 1)]
	[InlineData("highway", -7.5f, 1)]
	public void FirstPositionFollowsTheUnlocks(string how, float x, int locks)
	{
		Unlock(how);
		string output = Play(Open + "screen\n");

		Assert.Equal(x, PlaneX, 3);
		Assert.Equal(locks, output.Split("Lock [Lock]").Length - 1);
	}

	// A drag is clamped to the limits; the cells and the knob (reversed) follow the plane.
	[Theory]
	[InlineData(900, 0, -7.5f, 3.5f)]
	[InlineData(60, 960, 7.5f, -3.5f)]
	public void DragStopsAtTheLimitsAndTheKnobFollows(int from, int to, float x, float knob)
	{
		Unlock("ground");
		Play(Open + "down SM_SelectBeach(Clone)\nmove " + from + " 352\nmove " + from + " 352\nmove " + to + " 352\nup\nwait 1\n");

		Assert.Equal(x, PlaneX, 3);
		Assert.Equal(knob, GameObject.Find("Knob").transform.localPosition.x, 3);
		Assert.Equal(x - 10.067f, GameObject.Find("SM_SelectCity(Clone)").transform.position.x, 2);
		Assert.Equal(x, GameObject.Find("SM_SelectBeach(Clone)").transform.position.x, 2);
		Assert.Equal(x - 5.033f, GameObject.Find("Divider(Clone)").transform.position.x, 2);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// Past _dragLength (2 units, 128 pixels) the press is a drag and sends no tap.
	[Theory]
	[InlineData(215, "StuntmanCity")]
	[InlineData(115, "MainMenu")]
	public void ShortMoveIsATapLongMoveIsADrag(int to, string level)
	{
		string output = Play(Open + "down SM_SelectCity(Clone)\nwait 0.1\nmove " + to + " 352\nup\nwait 1\n");

		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(level == "MainMenu", output.Contains("GOne dragging!"));
	}

	// The knob sends 1 - its percentage: its right end puts the plane at the left limit.
	[Theory]
	[InlineData(592, -3.75f)]
	[InlineData(900, -7.5f)]
	public void KnobDragMovesThePlaneReversed(int to, float x)
	{
		Play(Open + "down Knob\nwait 0.1\nmove " + to + " 64\nup\nwait 1\n");

		Assert.Equal(x, PlaneX, 3);
	}

	[Theory]
	[InlineData("bought")]
	[InlineData("ground")]
	public void BeachLoadsWhenBoughtOrGround(string how)
	{
		Unlock(how);
		Play(Open + "tap SM_SelectBeach(Clone)\nwait 1\n");

		Assert.Equal("StuntmanBeach", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("ABTEST=b", "SM_SelectCity_B")]
	[InlineData("ABTEST=c", "SM_SelectCity_A")]
	public void AbTestPicksTheButtonSprite(string config, string sprite)
	{
		Config(config);
		string output = Play(Open + "screen\n");

		Assert.Contains("SM_SelectCity(Clone) [" + sprite + "]", output);
	}

	// The fling: released while moving, the plane slides on the same way, slowing down, then stops;
	// a slow release never moves it back. The scroller reads the release on the frame after `up`.
	[Theory]
	[InlineData(500, 1f, 2f)]
	[InlineData(590, 2.5f, 2.82f)]
	public void FlingSlidesOnAfterRelease(int to, float min, float max)
	{
		Play(Open + "down SM_SelectBeach(Clone)\nmove 900 352\nmove 900 352\nmove 600 352\nup\nmove " + to + " 352\nwait 1\n");

		Assert.Equal(LGScroller.enSTATES.UP, Find<LGScroller>("SceneSelect")._state);
		Assert.InRange(PlaneX, min, max);
	}
}
