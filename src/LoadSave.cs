/*
 * Stores coins and two level unlock flags in PlayerPrefs for a CoinManager. The constructor treats
 * a missing IsFirstTime key as a first run and writes the starting coins; otherwise it calls Load.
 * Load loads each level, applies the flags to levels[1] and levels[2], and returns the stored
 * coins through ReturnCurCoins.
 */
using UnityEngine;
using System;

[Serializable]
public class LoadSave
{

    public LoadSave _instance;

    private CoinManager _coinManager;

    private Sparrow _sparrow;

    private bool _firstTime;

    private int _curCoins;

    public LoadSave(CoinManager coinManager)
    {
        _coinManager = coinManager;
        _sparrow = Sparrow.GetInstance();

        Debug.Log("_CoinManager: " + _coinManager);
        _instance = this;

        Debug.Log("_instance: " + _instance);

        _firstTime = CheckForFirstTime();
        Debug.Log("_firstTime" + _firstTime);
        if (CheckForFirstTime())
        {
            Debug.Log("CheckForFirstTime: " + CheckForFirstTime());

            // _curCoins still holds the int default of 0 here, so a first run stores 0 coins.
            PlayerPrefs.SetInt("CurCoins", _curCoins);


        }
        else
        {
            Debug.Log("CheckForFirstTime: " + CheckForFirstTime()  + " || So Load" );
            Load();

        }
    }

    public void Load()
    {

        foreach (LevelData level in _coinManager.levels)
        {
            level.Load();
        }

        string tempBeachState = string.Empty;
        string tempPipeState = string.Empty;

        if (PlayerPrefs.HasKey("BeachLevelUnlocked"))
        {
            tempBeachState = PlayerPrefs.GetString("BeachLevelUnlocked");
            if (tempBeachState == "Unlocked")
            {
                _coinManager.levels[1]._unlocked = true;
            }
        }
        else
        {
            // With no stored flag, Locked is written only when the store item exists with quantity
            // 0; otherwise the key stays absent and is checked again on the next Load.
            if ((VgItem)_sparrow.VgGetItem("LevelPack") != null && _sparrow.VgGetItem("LevelPack").GetQuantity() == 0)
            {
                PlayerPrefs.SetString("BeachLevelUnlocked", "Locked");
            }
        }

        if (PlayerPrefs.HasKey("PipesLevelUnlocked"))
        {
            tempPipeState = PlayerPrefs.GetString("PipesLevelUnlocked");
            if (tempPipeState == "Unlocked")
            {
                _coinManager.levels[2]._unlocked = true;
            }
        }
        else
        {
            if ((VgItem)_sparrow.VgGetItem("LevelPackHighway") != null && _sparrow.VgGetItem("LevelPackHighway").GetQuantity() == 0)
            {
                PlayerPrefs.SetString("PipesLevelUnlocked", "Locked");
            }
        }


        _curCoins = PlayerPrefs.GetInt("CurCoins");
        _coinManager.ReturnCurCoins(_curCoins, this);

    }

    public void Save()
    {

        // _firstTime stays true for the whole first session, so every Save in it sets the key;
        // only the key's presence is read back, never the value 1.
        if (_firstTime)
        {
            PlayerPrefs.SetInt("IsFirstTime", 1);
        }
        if (PlayerPrefs.HasKey("CurCoins"))
        {
            Debug.Log("CurCoins: " + _coinManager._curCoins);
            PlayerPrefs.SetInt("CurCoins", _coinManager._curCoins);
        }

    }

    public void Delete(string key)
    {

        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    public void Clear()
    {
        // Removes every key in PlayerPrefs, including those written by DailyRewardManager.
        PlayerPrefs.DeleteAll();
    }

    private bool CheckForFirstTime()
    {
        bool check = false;
        if (PlayerPrefs.HasKey("IsFirstTime"))
        {
            check = false;
        }
        else
        {

            check = true;
        }
        return check;
    }
}
