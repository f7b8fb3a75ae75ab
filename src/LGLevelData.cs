/*
 * Holds one level's unlock state and saved amount for LGGrindingManager, and Init must run first.
 * Init sets the manager and id, then marks the level unlocked if an in-app item with positive
 * quantity, the _playerPrefKey value or the stored UnlockedState says so. Last, it reads the
 * unlock threshold from remote config. isUnlocked is only ever set to true, so any one source is
 * enough.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[System.Serializable]
public class LGLevelData {

	public string _levelName  = string.Empty;
	
	public int _id = -1;
	
	public int _savedAmount = 0;
	
	public int _maxAmountNeeded = 10000;
	public int _tempSavedAmount = 0;
	public int _restAmount = 0;
	public bool isUnlocked = false;
	
	private string _unlockedKey = "Unlocked";
	
	//Using VGJ of Sparrow
	public string _nameOfLevelPack = string.Empty;
	
	
	private Sparrow _sp;
	
	//Using PlayerPrefs
	
	public string _playerPrefKey = string.Empty;
	
	private LGGrindingManager _gm;
	
	public GameObject _unlockPrefab;
	
	private bool _useUnlockGo = false;
	
	private GameObject _unlockGO;
	
	public bool _useInAppPurchase;
	
	public bool _usePlayerPrefs;
	
	public void Init(LGGrindingManager gm, int id)
	{
		_gm = gm;
		_id = id;
		
		GetUnlockedByBuyState();
		GetUnlockedByGrindState();
		
		LoadValues();
		
		// The current _maxAmountNeeded, 10000 unless set in the inspector, is the default when the
		// config has no value.
		_maxAmountNeeded = SfLibUserData.GetConfigInt(_levelName + "-Unlock", _maxAmountNeeded);
		
		Debug.Log ("LEVEL LOADING: " + _levelName + " || Max AMOUNT needed: " + _maxAmountNeeded);


		// _unlockGO is only assigned in ShowUnlock, so this is true only when Init runs after an
		// unlock screen was shown.
		if(_unlockGO != null)
		{
			_useUnlockGo = true;
		}
	}
	
	public void GetUnlockedByBuyState()
	{
		if(_useInAppPurchase)
		{
			_sp = Sparrow.GetInstance();
			if(_sp != null)
			{
				if((VgItem)_sp.VgGetItem(_nameOfLevelPack) != null)
				{
					if(_sp.VgGetItem(_nameOfLevelPack).GetQuantity() > 0)
					{
						Debug.Log ("Level: " + _levelName + " is unlocked by BuyState!");
						isUnlocked = true;
					}
				}else{
					
					Debug.LogWarning("The VgGetItem can not found " + _nameOfLevelPack + " . Did you setup it correctly in the sparrow object, or maybe you didn't write it right.");
				}
				
			}
		}
	}
	
	public void GetUnlockedByGrindState()
	{
		if(_usePlayerPrefs)
		{
			if(PlayerPrefs.HasKey(_playerPrefKey))
			{
				if(PlayerPrefs.GetString(_playerPrefKey) == _unlockedKey)
				{
					Debug.Log ("Level: " + _levelName + " is unlocked by GrindState!");
					isUnlocked = true;
				}
			}
			
			if(_playerPrefKey == string.Empty)
			{
				Debug.LogWarning("The _usePlayerPrefs boolean is true, but the _playerPrefKey is blanco, so nothing can be loaded now.");
				
			}
			
		}
	}
	
	public void SaveValues()
	{
		if(isUnlocked)
		{
			PlayerPrefs.SetString(_levelName + "UnlockedState", _unlockedKey);
		}
		
		PlayerPrefs.SetInt(_levelName + "Saved", _savedAmount);
		PlayerPrefs.Save();
		
	}
	
	public void LoadValues()
	{
		// GetInt returns 0 when nothing was saved, so a new level starts empty, and the temp copy
		// starts equal to it.
		_savedAmount = PlayerPrefs.GetInt(_levelName + "Saved");
		_tempSavedAmount = _savedAmount;
		
		
		if(PlayerPrefs.GetString(_levelName + "UnlockedState") == _unlockedKey)
		{
			isUnlocked = true;
		}
		
	}
	
	public void UnlockLevel()
	{
		Debug.Log ("I just unlocked this level: " + _levelName);
		_gm.UnlockedLevel(_id);
		
		if(Sparrow.GetInstance() != null)
		{
			Sparrow.GetInstance().TrackLevel(_id);
		}
		
		isUnlocked = true;
		
		// Written without PlayerPrefs.Save; SaveValues is the method here that saves to disk.
		PlayerPrefs.SetString(_levelName + "UnlockedState",  _unlockedKey);
		
	}
	
	/// <summary>
	/// A plain class cannot run coroutines, so a MonoBehaviour must start this with StartCoroutine.
	/// </summary>
	public IEnumerator ShowUnlock(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		_unlockGO = Object.Instantiate(_unlockPrefab) as GameObject;
		
		Singleton<ScreenManager>.Instance.Switching(ScreenManager.Menus.UnlockLevelScreen);
	}
	
}
