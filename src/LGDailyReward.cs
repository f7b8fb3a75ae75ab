using UnityEngine;

/// <summary>
/// DailyRewardManager under its newer name: the logic is the base class's, this adds the newer
/// Init and event names.
/// </summary>
public class LGDailyReward : DailyRewardManager
{
	public event RewardStartDelegate onRewardStarted
	{
		add { onRewardStart += value; }
		remove { onRewardStart -= value; }
	}

	public event RewardReadyDelegate onRewardCompleted
	{
		add { onRewardReady += value; }
		remove { onRewardReady -= value; }
	}

	/// <summary>
	/// The range is set after DailyRewardManager.Init, which re-enables the reward once a day, so
	/// a 0..0 range leaves it disabled.
	/// </summary>
	public void Init(int min, int max, bool show)
	{
		DailyRewardManager.Init();
		SetRewardRange(min, max);

		if (show)
		{
			ShowDailyReward();
		}
	}
}
