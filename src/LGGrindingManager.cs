/*
 * Tracks progress toward unlocking a list of LGLevelData levels one after another and animates
 * that progress. Init gives each level this manager and a 1-based id. It then points
 * _currentLevelNr at the first level past the unlocked count. AddAmount stores the amount on the
 * current level at once and starts a coroutine that counts _tempSavedAmount up in steps. When that
 * count passes _maxAmountNeeded the level is unlocked, and UnlockedLevel moves on, handing the
 * overshoot to the next level. Most getters go through GetEnabledState, which recounts unlocked
 * levels as a side effect, and the object survives scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SELSALIO grinding manager.
/// </summary>
public class LGGrindingManager : MonoBehaviour {

	#region delegates

	public delegate void LevelUnlockedDelegate(string levelName);
	
	public event LevelUnlockedDelegate onLevelUnlocked;


	public delegate void AmountAddedDelegate();
	
	public event AmountAddedDelegate onAmountAdded;

	#endregion

	public System.EventArgs e;

	public bool _enabled = false;

	public bool _useUnlockGraphics = true;

	public List<LGLevelData> _levels = new List<LGLevelData>();
	public LGLevelData _currentLevel;
	public int _currentLevelNr = 0;

	private int _totalLevels = 0;
	private int _totalUnlocked = 0;

	private int _addingSpeed = 0;

	/// <summary>
	/// Scales only the animated count started by AddAmount, not the stored amount; Awake resets it
	/// to 1 whatever the inspector holds.
	/// </summary>
	public int _progressRatio = 1;
	public float _addAmountSpeed = 0.01f;

	void Awake(){
		_progressRatio = 1;
		Object.DontDestroyOnLoad(this);
	}

	public void Init(){
		_totalLevels = _levels.Count;

		if(_totalLevels > 0){
			for(int i = 0; i < _totalLevels; i++){
				LGLevelData curLevel = _levels[i];
				curLevel.Init(this, i+1);
				if(curLevel.isUnlocked == true){
					_totalUnlocked++;
				}
			}
		}

		// GetEnabledState overwrites _totalUnlocked with a fresh count before it is used below, so
		// repeated Init calls do not pile up the loop's tally. Example: 2 of 5 unlocked gives
		// _currentLevelNr 2, the third level.
		_enabled = GetEnabledState();
		_currentLevelNr = _totalUnlocked;
		_currentLevel = GetCurrentLevel();
	}

	public void AddAmount(int amount){
		_enabled = GetEnabledState();

		if(_enabled && _currentLevelNr < _totalLevels){
			_currentLevel = GetCurrentLevel();

			// Negative amounts count as zero. The stored value grows and is saved at once, while
			// the visible count catches up in the coroutine.
			if(amount < 0){
				amount = 0;
			}
			
			_currentLevel._savedAmount += amount;
			
			_currentLevel.SaveValues();
			
			
			StartCoroutine(AddAmountOverTime(amount * _progressRatio , 1f));
		}

	}

	void OnAmountAdded(){
		if(onAmountAdded != null){
			onAmountAdded();
		}
	}

	private IEnumerator AddAmountOverTime(int amount, float time){
		if(amount < 0){
			amount = 0;
		}
		
		bool adding = true;
		int amountToAdd = amount;
		
		// Starts at 1 and grows by each step, so GetAddingSpeed sees how far the count has got
		// against the full amount.
		int addingMaxMoney = 1;
		
		int totalAmount = GetCurLvlSavedAmount() + amountToAdd;
		
		yield return new WaitForSeconds(0.4f);

		while(adding){

			if(amountToAdd > 0){
				_addingSpeed = GetAddingSpeed(amount, addingMaxMoney);

				amountToAdd -= _addingSpeed;
				
				_currentLevel._tempSavedAmount += _addingSpeed;

				addingMaxMoney += _addingSpeed;

				// Strictly greater, so landing exactly on _maxAmountNeeded does not unlock.
				// Example: max 100 and temp 105 leave _restAmount 5.
				if(_currentLevel._tempSavedAmount > _currentLevel._maxAmountNeeded){
					_currentLevel._restAmount = _currentLevel._tempSavedAmount - _currentLevel._maxAmountNeeded;
					_currentLevel._savedAmount = 0;
					_currentLevel._tempSavedAmount = 0;
					_currentLevel.UnlockLevel();
					// The steps still to come go to the next level: count them in its saved amount too.
					_currentLevel._savedAmount += amountToAdd;
				}
				
				
				yield return new WaitForSeconds(_addAmountSpeed);
			}else if(amountToAdd <= 0 || GetEnabledState() == false){
				UnityEngine.Debug.Log(" || TotalAmount: " + (totalAmount-_currentLevel._tempSavedAmount));
				adding = false;
			}
		}

		yield return new WaitForSeconds(0.5f);

		OnAmountAdded();
	}
	
	/// <summary>
	/// The step is a tenth of Max, truncated and at least 1, and drops to 1 once Cur reaches 90% of
	/// Max. Example: Max 250 gives steps of 25, so Cur goes 1, 26, … 226; at 226/250 = 0.904 the
	/// remaining 25 are added one at a time.
	/// </summary>
	private int GetAddingSpeed(int Max, int Cur){
		int addingInt = 1;
		float maxCash = Max;
		float currentCash = Cur;
		
		float percentage = currentCash / maxCash;

		float percentageOfUnlockPercentage = 10f;

		float speed = maxCash / 100f * percentageOfUnlockPercentage;

		if(speed < 1f){
			speed = 1f;
		}

		addingInt = (int)speed;

		if(percentage >= 0.9){

			addingInt = 1;
		}

		UnityEngine.Debug.Log("Max: " + maxCash + " || Cur: " + currentCash + " || Percentage: " + percentage + " || Num: "+ addingInt);

		return addingInt;		
	}

	
	public void UnlockedLevel(int id){
		UnityEngine.Debug.Log("There is a level unlocked with the id: " + id);
		
		UnityEngine.Debug.Log("Now we check if we can unlock another one");

		// Listeners get the name of the level that was current at unlock, before the index moves
		// on.
		if(onLevelUnlocked != null){
			onLevelUnlocked(_currentLevel._levelName);
		}

		if(_useUnlockGraphics == true && Application.loadedLevelName != "MainMenu")
			StartCoroutine(_currentLevel.ShowUnlock(1f));
		
		if(_currentLevelNr < _totalLevels){
			UnityEngine.Debug.Log("Current Level nr is under the totallevels");
			
			_currentLevelNr++;
			
			_currentLevel = GetCurrentLevel();
			
			// _levels[_currentLevelNr-1] is the level just left. Its overshoot seeds the new
			// level's saved and shown amounts and is then cleared; moving from index 0 to 1 copies
			// level 0's rest into level 1.
			_currentLevel._savedAmount = _levels[_currentLevelNr-1]._restAmount;
			_levels[_currentLevelNr-1]._restAmount = 0;
			
			_currentLevel._tempSavedAmount = _currentLevel._savedAmount;
			
		}else if(_currentLevelNr == _totalLevels){
			UnityEngine.Debug.Log("Current Level nr is equal to the totallevels");
		}else if(_currentLevelNr > _totalLevels){
			UnityEngine.Debug.Log("Current Level nr is above the totallevels");

		}
	}

	public void SaveValues(){
		for(int i = 0; i < _levels.Count; i++){
			_levels[i].SaveValues();
		}
	}

	/// <summary>
	/// Clamps _currentLevelNr into the list's range before indexing; an empty list still fails the
	/// lookup.
	/// </summary>
	public LGLevelData GetCurrentLevel(){
		if(_currentLevelNr < 0){
			_currentLevelNr = 0;
		}else if(_currentLevelNr >= _totalLevels){
			_currentLevelNr = _levels.Count-1;
		}

		return _levels[_currentLevelNr];
	}

	public int GetTotalLevels(){
		return _levels.Count;
	}

	public int GetCurLvlSavedAmount(){
		int amount = 0;
		
		if(GetEnabledState() == true){
			amount = _currentLevel._tempSavedAmount;
		}else{
			amount = 0;
		}
		
		return amount;
	}
	public int GetCurLvlMaxAmount(){
		int amount = 0;

		if(GetEnabledState() == true){
			amount = _currentLevel._maxAmountNeeded;
		}else{
			amount = 0;
		}

		return amount;
	}

	public int GetTotalLevelsUnlocked(){
		int amount = 0;

		for(int i = 0; i < _totalLevels; i++){
			_levels[i].GetUnlockedByBuyState();
			_levels[i].GetUnlockedByGrindState();

			if(_levels[i].isUnlocked == true){
				amount++;
			}
		}
		
		return amount;
	}

	/// <summary>
	/// True while any level is still locked; false with no levels or with all of them unlocked.
	/// </summary>
	public bool GetEnabledState(){
		bool isEnabled = false;
		_totalUnlocked = GetTotalLevelsUnlocked();

		if(_totalUnlocked >= _totalLevels){
			isEnabled = false;
		}else if(_totalUnlocked < _totalLevels){
			isEnabled = true;
		}

		return isEnabled;
	}

	public List<LGLevelData> GetAllLevels(){
		return _levels;
	}
	
	/// <summary>
	/// The loop never stops early, so the last level with a matching name wins; the result is null
	/// when none matches.
	/// </summary>
	public LGLevelData GetLevelByName(string name){
		LGLevelData lvlData = null;

		for(int i = 0; i < _levels.Count; i++){
			LGLevelData curLvlData = _levels[i];

			if(curLvlData._levelName == name){
				lvlData = curLvlData;
			}
		}

		return lvlData;
	}

	void OnApplicationQuit(){
		SaveValues();
	}
}
