/*
 * Runs a once-a-day coin reward for the static instance set in Awake. The digit objects flicker
 * while Update counts the turn time. When that time ends, a random reward is drawn, shown digit by
 * digit, credited to CoinManager and CoinMeter, and hidden after _timeToHide. Whether the reward
 * may play depends on the UTC day of year compared with the one stored in PlayerPrefs.
 * HideDailyReward disables the reward again and raises onRewardReady two seconds later.
 */
using UnityEngine;
using System.Collections;

public class DailyRewardManager : MonoBehaviour {

	
	public System.EventArgs e = null;
	
	public delegate void RewardReadyDelegate(System.EventArgs e);
	public event RewardReadyDelegate onRewardReady;
	
	public delegate void RewardStartDelegate(System.EventArgs e);
	public event RewardStartDelegate onRewardStart;
	
	public delegate void RewardCalculatedDelegate(int reward);
	public event RewardCalculatedDelegate onRewardCalculated;
	
	public int _maxNumber = 9;
	
	/// <summary>
	/// _turningTime is the base flicker delay; each frame waits a random time between a third and a
	/// half of it. Update lengthens it during slowing, and Init restores it from _startTurningTime.
	/// </summary>
	public float _turningTime = 0.01f;
	public float _turningTimeFactor = 1f;
	public float _totalTurnTime = 3f;
	public float _timeToHide = 2.5f;
	
	/// <summary>
	/// Every static method works through this field, so Awake must have run before Init,
	/// ShowDailyReward, SetRewardRange or DisableDailyReward is called.
	/// </summary>
	public static DailyRewardManager instance;
	
	public CoinManager _coinManager;
	
	
	public SfAd _moreCoins;
	
	public GameObject logo;
	
	public GameObject _background;
	
	public System.Collections.Generic.List<Sprite> sprites = new System.Collections.Generic.List<Sprite>();
	public System.Collections.Generic.List<Number> numbers = new System.Collections.Generic.List<Number>();
	
	
	private int _reward;
	
	private bool _turning = false;
	private bool _isPlaying = false;
	
	private int _rewardMin = 0;
	private int _rewardMax = 0;
	
	private float _time;
	private float _slowTime;
	private float _startTurningTime;
	
	private bool _slowing;
	
	public bool _enabled;
	
	private string[] rewardDigits = null;
	
	private int lastKnowDayOfYear;
	


	void Awake ()
	{
		DontDestroyOnLoad(this);
		instance = this;
		_startTurningTime = _turningTime;
		_coinManager = GameObject.Find("CoinManager").GetComponent<CoinManager>();
	}
	
	void Start ()
	{

		
	}
	
	void Update ()
	{
	
		if(_enabled)
		{
			if(_turning)
			{
				if(_time < _totalTurnTime)
				{
					_time += Time.deltaTime;
				}else if(_time >= _totalTurnTime){

					// With _turning false this branch is not reached again, and the TurningNumbers
					// loop exits at its next check.
					_turning = false;
					Invoke("CalculateReward", 0.2f);
				}
				
				// Past _slowTime the delay grows by 0.1 per second, capped by _turningTimeFactor;
				// with the defaults it grows from 1.8 s to 3 s, reaching about 0.01 + 0.12 = 0.13.
				if(_time > _slowTime && _turningTime < _turningTimeFactor)
				{
					_turningTime += 0.1f * Time.deltaTime;
				}
				
				
			}
		}
	}
	
	public static void Init()
	{
		Debug.Log ("INIT DAILYREWARDMANAGER");
		foreach (Number n in instance.numbers)
		{	
			n.Init(instance);
		}
		instance._slowing = false;
		instance._turning = false;
		instance._time = 0f;
		instance._turningTime = instance._startTurningTime;

		// The ad component is only looked up in the first scene of the build; in other scenes
		// _moreCoins keeps its previous value.
		if(Application.loadedLevel == 0)
		{
			instance._moreCoins = GameObject.Find("SFMoreCoins").GetComponent<SfAd>();
		}
		
		instance.CheckForRewardAllreadyGivenToday();
		
		instance._slowTime = instance.CalculateSlowTime();
		
	}
	
	void CheckForRewardAllreadyGivenToday()
	{
		
		System.DateTime currentDate = System.DateTime.UtcNow;
		
		Debug.Log("System.DateTime: " + currentDate);
		
		if(PlayerPrefs.HasKey("DayOfYear_LastKnow"))
		{
			lastKnowDayOfYear = PlayerPrefs.GetInt("DayOfYear_LastKnow");
			
			Debug.Log("lastKnowDayOfYear: " + lastKnowDayOfYear);
			
			if(lastKnowDayOfYear == currentDate.DayOfYear)
			{
				_enabled = false;
				Debug.Log("lastKnowDayOfYear == currentDate.DayOfYear :: _enabled = false;");
			}else if(lastKnowDayOfYear < currentDate.DayOfYear)
			{
				_enabled = true;
				PlayerPrefs.SetInt("DayOfYear_LastKnow", currentDate.DayOfYear);
				Debug.Log("lastKnowDayOfYear < currentDate.DayOfYear :: _enabled = true;");
			}else if(lastKnowDayOfYear > currentDate.DayOfYear){
				_enabled = false;
				PlayerPrefs.SetInt("DayOfYear_LastKnow", currentDate.DayOfYear);
				Debug.Log("lastKnowDayOfYear > currentDate.DayOfYear :: _enabled = false;");
			}
		}else{
			
			PlayerPrefs.SetInt("DayOfYear_LastKnow", currentDate.DayOfYear);
			_enabled = true;
			PlayerPrefs.Save();
			Debug.Log("DayOfYear_LastKnow not know");
			
		}
		
		
	}
	
	
	
	public static void DisableDailyReward()
	{
		instance._enabled = false;
	}
	
	void CalculateReward()
	{
		if(_enabled)
		{
			string rewardText = string.Empty;
			
			// Unity's integer Random.Range excludes the maximum, so a range of 10 to 50 yields 10
			// through 49.
			_reward = Random.Range(_rewardMin,_rewardMax);
			rewardText = _reward.ToString();
			
			// Digits are kept as strings and reversed so index 0 is the ones digit: 125 gives 5,
			// 2, 1.
			rewardDigits = new string[rewardText.Length];
			
			for (int i = 0; i < rewardText.Length; i++)
			{
		        rewardDigits[i] = rewardText.Substring(i,1);
			}
			System.Array.Reverse(rewardDigits);
			
			StartCoroutine("DeactivatingNumbers");
			
			// Coins are credited for a draw from _rewardMin up to below _rewardMax; the hide is
			// scheduled either way.
			if(_reward < _rewardMax && _reward >= _rewardMin)
			{
				if(_coinManager != null)
				{
					_coinManager.AddCoin(_reward);
				}
				CoinMeter.AddCoin(_reward, 1f);
				if(onRewardCalculated != null)
				{
					onRewardCalculated(_reward);
				}
			}
			Invoke("HideDailyReward", _timeToHide);
		}
	}
	
	void RewardReady()
	{
		if (onRewardReady != null)
			onRewardReady(e);
	}
	
	void RewardStart()
	{
		if (onRewardStart != null)
			onRewardStart(e);	
	}
	
	System.Collections.IEnumerator TurningNumbers() {
		
		if(_enabled)
		{
			while(_turning)
			{
				foreach(Number n in numbers)
				{
					if(n._active)
					{
						// Sprite indexes 10 and 11 are the two spinning frames, so sprites must
						// hold at least twelve entries.
						n.ChangeNumber(10);
					}
				}
				yield return new WaitForSeconds(Random.Range(_turningTime / 3, _turningTime / 2));
				
				foreach(Number n in numbers)
				{
					if(n._active)
					{
						n.ChangeNumber(11);
					}
				}
				yield return new WaitForSeconds(Random.Range(_turningTime / 3, _turningTime / 2));
			}
		}
	}
	
	System.Collections.IEnumerator DeactivatingNumbers()
	{
		if(_enabled)
		{
			// Stops the digits from the last object down to numbers[0], 0.2 s apart; numbers[i]
			// shows rewardDigits[i], so 125 on four objects reads 0, 1, 2, 5 from the top index
			// down.
			for(int i = numbers.Count - 1; i >= 0; i--)
			{
				numbers[i]._active = false;
				
				if(i < rewardDigits.Length)
				{
					numbers[i].ChangeNumber(int.Parse(rewardDigits[i]));
				}else{
					
					numbers[i].ChangeNumber(0);
				}
				
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
	
	void StartTurning()
	{
		_turning = true;
		_isPlaying = true;
		StartCoroutine("TurningNumbers");
		foreach(Number n in numbers)
		{
			n._active = true;
		}
	}
	
	public static void ShowDailyReward()
	{
		// Anything other than an idle, enabled reward goes straight to HideDailyReward, which
		// disables the reward and still raises onRewardReady after 2 s.
		if(!instance._isPlaying && instance._enabled == true)
		{
			instance.RewardStart();
			if(instance._background != null)
			{
				instance._background.SetActive(true);
			}
			
			foreach(Number num in instance.numbers)
			{
				num.ShowObject();
			}
			
			instance.Invoke("StartTurning", 1.5f);
			CoinMeter.ShowMeter();
		}else{
			Debug.Log("DailyReward is allready playing");
			
			instance.HideDailyReward();
		}
	}
	
	public void HideDailyReward()
	{
		if(_background != null)
		{
			_background.SetActive(false);
		}
		
		foreach(Number num in numbers)
		{
			num.HideObject();
		}
		_isPlaying = false;
		_enabled = false;
		
		CoinMeter.HideMeter();
		
		if(_moreCoins != null)
		{
			_moreCoins.ShowAd();
		}
		
		Invoke("RewardReady", 2f);
	}
	
	public static void SetRewardRange(int min, int max)
	{
		if(min == 0 && max == 0)
		{
			instance._enabled = false;
		}
		instance._rewardMin = min;
		instance._rewardMax = max;
	}
	
	float CalculateSlowTime()
	{
		// The slow point is 60% of the turn time: 3 s gives 1.8 s.
		return (_totalTurnTime / 100f) * 60f;
	}
	
	void Reset()
	{
		foreach(Number n in numbers)
		{
			n.Reset();
		}
		_turning = false;
		_isPlaying = false;
		_slowing = false;
		_enabled = false;
	}
}
