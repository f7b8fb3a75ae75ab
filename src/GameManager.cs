using UnityEngine;

/// <summary>
/// Ads and level bookkeeping for the run. Ads stay on until the player owns an AdPack.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	public bool showAds
	{
		get { return Sparrow.GetInstance().VgGetItem("AdPack").GetQuantity() <= 0; }
	}

	public int currentLevel
	{
		get { return Application.loadedLevel; }
	}

	/// <summary>
	/// Clears the score first, then loads the current scene again.
	/// </summary>
	public void RestartLevel()
	{
		Debug.Log("GameManager: restarting " + Application.loadedLevelName);
		ScoreManager.Reset();
		Application.LoadLevel(Application.loadedLevelName);
	}
}
