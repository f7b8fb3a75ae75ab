using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The coin wallet of the menus and the daily reward. Its LoadSave seeds the first run or loads
/// the saved coins and level flags, so levels must be filled in before Awake.
/// </summary>
public class CoinManager : MonoBehaviour
{
	/// <summary>
	/// LoadSave takes index 1 as the beach level and index 2 as the pipes level.
	/// </summary>
	public List<LevelData> levels = new List<LevelData>();

	public int _curCoins;

	private LoadSave _loadSave;

	void Awake()
	{
		_loadSave = new LoadSave(this);
	}

	public void AddCoin(int amount)
	{
		_curCoins += amount;
		Debug.Log("CoinManager: added " + amount + " coins, now " + _curCoins);
		_loadSave.Save();
	}

	public void ReturnCurCoins(int coins, LoadSave loadSave)
	{
		_curCoins = coins;
		Debug.Log("CoinManager: loaded " + _curCoins + " coins");
	}
}
