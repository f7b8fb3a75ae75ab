using UnityEngine;

/// <summary>
/// Shows the current level pack's grinding progress, saved of max, as a text and a fill. While
/// shown it follows the grinding manager's animated amount every frame. Kept across scenes.
/// </summary>
public class LGAmountMeter : MonoBehaviour
{
	public TextMesh _text;
	public ResizableSprite _fill;
	public GameObject _meter;

	private LGGrindingManager _grindingManager;
	private bool _shown;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (_shown)
		{
			SetStartValues();
		}
	}

	/// <summary>
	/// Reads the saved and max amounts of the current level now.
	/// </summary>
	public void SetStartValues()
	{
		if (_grindingManager == null)
		{
			_grindingManager = GameObject.Find("CoinManager").GetComponent<LGGrindingManager>();
		}

		int saved = _grindingManager.GetCurLvlSavedAmount();
		int max = _grindingManager.GetCurLvlMaxAmount();

		_text.text = saved + "/" + max;
		_fill.currentValue = saved;
		// ResizableSprite divides by max, so it never gets 0.
		_fill.max = max > 0 ? max : 1;
	}

	public void ShowMeter()
	{
		Debug.Log("LGAmountMeter: shown");
		_shown = true;
		_meter.SetActive(true);
	}

	public void HideMeter()
	{
		Debug.Log("LGAmountMeter: hidden");
		_shown = false;
		_meter.SetActive(false);
	}

	public void ChangePosition(Vector3 pos)
	{
		transform.position = pos;
	}
}
