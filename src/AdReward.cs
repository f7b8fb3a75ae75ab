using UnityEngine;

using CoreX;

/// <summary>
/// Credits a watched rewarded video to the grinding progress, once, while _canUpdate is set.
/// Kept across scenes: the end screen looks it up on "Sparrow".
/// </summary>
public class AdReward : MonoBehaviour
{
	public bool _canUpdate;

	/// <summary>
	/// Coins one watched video gives.
	/// </summary>
	public int _rewardAmount = 100;

	private bool _watched;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		CxApi.Ads.OnRewardedVideoWatched += OnRewardedVideoWatched;
	}

	void OnDestroy()
	{
		CxApi.Ads.OnRewardedVideoWatched -= OnRewardedVideoWatched;
	}

	void OnRewardedVideoWatched()
	{
		Debug.Log("AdReward: rewarded video watched");
		_watched = true;
	}

	void Update()
	{
		CheckReward();
	}

	public void CheckReward()
	{
		if (_canUpdate && _watched)
		{
			_watched = false;
			GameObject.Find("CoinManager").GetComponent<LGGrindingManager>().AddAmount(_rewardAmount);
			Debug.Log("AdReward: credited " + _rewardAmount + " coins");
		}
	}
}
