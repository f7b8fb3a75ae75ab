using UnityEngine;

/// <summary>
/// Shows CoinManager's coins. AddCoin counts the shown total up over time; the wallet itself is
/// credited by its caller.
/// </summary>
public class CoinMeter : MonoBehaviour
{
	private static CoinMeter _instance;

	public TextMesh _text;
	public GameObject _meter;

	private CoinManager _coinManager;

	private float _shown;
	private float _target;
	private float _countSpeed;
	private bool _counting;

	void Awake()
	{
		_instance = this;
	}

	void Update()
	{
		if (_counting)
		{
			_shown += _countSpeed * Time.deltaTime;
			if (_shown >= _target)
			{
				_shown = _target;
				_counting = false;
			}
			_text.text = ((int)_shown).ToString();
		}
	}

	/// <summary>
	/// Unless it is counting, the meter shows the wallet's total again when it is shown.
	/// </summary>
	public static void ShowMeter()
	{
		if (_instance == null)
		{
			return;
		}
		Debug.Log("CoinMeter: shown");
		if (!_instance._counting)
		{
			_instance.ReadCoins();
		}
		_instance._meter.SetActive(true);
	}

	public static void HideMeter()
	{
		if (_instance == null)
		{
			return;
		}
		Debug.Log("CoinMeter: hidden");
		_instance._meter.SetActive(false);
	}

	/// <summary>
	/// The shown total counts up by amount over time seconds.
	/// </summary>
	public static void AddCoin(int amount, float time)
	{
		if (_instance == null)
		{
			return;
		}
		Debug.Log("CoinMeter: counting up " + amount + " coins");
		_instance._target += amount;
		_instance._countSpeed = time > 0f ? (_instance._target - _instance._shown) / time : float.MaxValue;
		_instance._counting = true;
	}

	public static void DisableCoinMeter()
	{
		if (_instance == null)
		{
			return;
		}
		Debug.Log("CoinMeter: disabled");
		_instance._counting = false;
		_instance._meter.SetActive(false);
	}

	void ReadCoins()
	{
		if (_coinManager == null)
		{
			_coinManager = GameObject.Find("CoinManager").GetComponent<CoinManager>();
		}
		_shown = _coinManager._curCoins;
		_target = _shown;
		_text.text = _coinManager._curCoins.ToString();
	}
}
