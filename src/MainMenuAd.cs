/*
 * Ties the menu's ad sprite to the daily reward. Start finds its collaborators by object name and
 * subscribes to the LGDailyReward start and completion events, which hide and then show this
 * sprite and its parent's. ShowAd refreshes the grinding manager and reads the reward range from
 * config, with the current values as defaults. After 0.2 seconds Reward starts the daily reward.
 * Completion may also show an ad when the GameManager allows it.
 */
using UnityEngine;

public class MainMenuAd : MonoBehaviour {

	public LGDailyReward _dailyReward;

	public SpriteRenderer parentSprite;
	public SpriteRenderer sp;

	public GameManager _gameManager;
	public LGGrindingManager _grindingManager;
	public AdReward _adReward;

	public int _dailyMin = 10;
	public int _dailyMax = 1000;

	void Start(){
		if(GameObject.Find("GameManager") != null){
			_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		}
		sp = gameObject.GetComponent<SpriteRenderer>();
		parentSprite = gameObject.transform.parent.GetComponent<SpriteRenderer>();
		
		if(GameObject.Find("CoinManager") != null){
			// The grinding manager is expected on the object named CoinManager.
			_grindingManager = GameObject.Find("CoinManager").GetComponent<LGGrindingManager>();
		}
		
		if(GameObject.Find("DailyReward") != null){
			_dailyReward = GameObject.Find("DailyReward").GetComponent<LGDailyReward>();
			
			if(_dailyReward != null){
				_dailyReward.onRewardStarted += OnRewardStart;
				_dailyReward.onRewardCompleted += OnRewardReady;
			}
		}
		
		if(GameObject.Find("Sparrow") != null){
			_adReward = GameObject.Find("Sparrow").GetComponent<AdReward>();
		}
	}

	public void ShowAd(){

		float delay = 0.2f;

		if(_grindingManager != null){
			// Init refreshes _enabled, which Reward reads after the delay.
			_grindingManager.Init();
		}
		
		_dailyMin = SfLibUserData.GetConfigInt("DailyRewardMin", _dailyMin);
		_dailyMax = SfLibUserData.GetConfigInt("DailyRewardMax", _dailyMax);

		Invoke("Reward", delay);

		if(_adReward != null){
			_adReward._canUpdate = true;
		}
	}

	void Reward(){
		
		// Without a grinding manager the configured range is used.
		if(_grindingManager == null || _grindingManager._enabled == true){
			_dailyReward.Init(_dailyMin, _dailyMax, true);
		}else{
			// Once every level is unlocked, the Init call in ShowAd has left _enabled false, so
			// the reward range becomes 0 to 0.
			_dailyReward.Init(0, 0, true);
		}

	}
	
	void OnRewardReady(System.EventArgs e){
		
		Debug.Log("Reward is ready");
		
		if(sp != null){
			sp.enabled = true;
		}
		
		if(parentSprite != null){
			parentSprite.enabled = true;
		}
		
		if(_gameManager && _gameManager.showAds){
			CoreX.CxApi.Ads.ShowAd();
		}
	}
	
	void OnRewardStart(System.EventArgs e){
		
		if(sp != null){
			sp.enabled = false;
		}
		
		if(parentSprite != null){
			parentSprite.enabled = false;
		}
	}

	void OnDestroy(){	
		if(DailyRewardManager.instance != null){
			DailyRewardManager.instance.onRewardReady -= OnRewardReady;
			DailyRewardManager.instance.onRewardStart -= OnRewardStart;
		}
		
		if(_dailyReward != null){
			_dailyReward.onRewardStarted -= OnRewardStart;
			_dailyReward.onRewardCompleted -= OnRewardReady;
		}
	}
}
