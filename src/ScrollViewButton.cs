/*
 * Picks this button's sprite from the ABTEST config value and hides its lock, buy and new-item
 * overlays when LevelUnlocked is called. Awake fetches the SpriteRenderer so Start can apply the
 * sprite; OnGridButtonUp only records the press in _buttonPressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollViewButton : MonoBehaviour 
{	
	public bool 				_buttonPressed;
	public Sprite				_abTestSpriteA;
	public Sprite				_abTestSpriteB;
	
	public GameObject			sm_buyPlaceHolder;
	public GameObject			sm_lock;
	public GameObject			sm_newTrackNewCar;
	
	private SpriteRenderer 		_sp;
	
	private static Dictionary<string, int> cm;
	
	private string _abtest = "a";
	
	// Use this for initialization
	void Awake ()
	{
		if (_sp == null)
		{
			_sp = GetComponent<SpriteRenderer>();
		}
	}
	
	void Start()
	{
		if (_sp != null)
		{
			ChangeSprite();
		}
	}
	
	
	void ChangeSprite()
	{
		// _abtest, still "a", is passed along with the key; any result other than "b" shows sprite
		// A, and an unassigned sprite leaves the renderer unchanged.
		_abtest = SfLibUserData.GetConfig("ABTEST", _abtest);
		
		
		switch (_abtest)
		{
		case "a":
		{
			if (_abTestSpriteA != null)
			{
				_sp.sprite = _abTestSpriteA;
			}
			break;
		}
		case "b":
		{
			if (_abTestSpriteB != null)
			{
				_sp.sprite = _abTestSpriteB;
			}
			break;
		}
		default:
		{
			if (_abTestSpriteA != null)
			{
				_sp.sprite = _abTestSpriteA;
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Each overlay is optional; null references are skipped.
	/// </summary>
	public void LevelUnlocked()
	{
		if (sm_buyPlaceHolder != null)
		{
			sm_buyPlaceHolder.SetActive(false);
		}
		if (sm_lock != null)
		{
			sm_lock.SetActive(false);
		}
		if (sm_newTrackNewCar != null)
		{
			sm_newTrackNewCar.SetActive(false);
		}
	}
	
	
	public void OnGridButtonUp()
	{
		_buttonPressed = true;
		Debug.Log(gameObject.name + " is pushed up!");
	}
}
