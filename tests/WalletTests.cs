/*
 * Checks that a first run saves CurCoins without IsFirstTime. It then checks that a run with
 * IsFirstTime set loads the Beach unlock into levels, and that AddCoin 5 on the stored 70 saves
 * 75.
 */
using UnityEngine;
using Xunit;

// The older wallet, CoinManager with its LoadSave on the menu's "CoinManager" object.
public class WalletTests : Game
{
	[Fact]
	public void FirstRunSeedsLaterRunLoadsAndAddCoinSaves()
	{
		Play("");
		PlayerPrefs.path = PlayerPrefs.path;
		Assert.True(PlayerPrefs.HasKey("CurCoins"));
		Assert.False(PlayerPrefs.HasKey("IsFirstTime"));

		PlayerPrefs.SetInt("IsFirstTime", 1);
		PlayerPrefs.SetInt("CurCoins", 70);
		PlayerPrefs.SetString("BeachLevelUnlocked", "Unlocked");
		PlayerPrefs.Save();
		Play("send CoinManager AddCoin 5");

		CoinManager wallet = Find<CoinManager>("CoinManager");
		Assert.True(wallet.levels[1]._unlocked);
		Assert.False(wallet.levels[2]._unlocked);
		PlayerPrefs.path = PlayerPrefs.path;
		Assert.Equal(75, PlayerPrefs.GetInt("CurCoins"));
	}
}
