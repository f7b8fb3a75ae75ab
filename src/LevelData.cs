using UnityEngine;

/// <summary>
/// A level of CoinManager. Its unlock flag is kept as name + "LevelUnlocked" = "Unlocked", the way
/// LoadSave keeps "BeachLevelUnlocked".
/// </summary>
[System.Serializable]
public class LevelData
{
	public string _name;
	public bool _unlocked;

	public void Load()
	{
		if (PlayerPrefs.HasKey(_name + "LevelUnlocked") && PlayerPrefs.GetString(_name + "LevelUnlocked") == "Unlocked")
		{
			_unlocked = true;
		}
	}
}
