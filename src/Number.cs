/*
 * One digit slot of the reward display: ChangeNumber shows sprites[n] from the manager, so
 * DailyRewardManager.Init must set _manager first; Reset clears _value without changing the
 * sprite.
 */
using UnityEngine;

[System.Serializable]
public class Number{

	public DailyRewardManager _manager;
	
	public GameObject _object;
	
	public SpriteRenderer _sp;
	
	public bool _active;
	
	public int _value;
	
	
	
	public void Init(DailyRewardManager manager)
	{
		_manager = manager;
	}
	
	public void ChangeNumber(int n)
	{
		_value = n;
		_sp.sprite =  _manager.sprites[_value];
	}
	
	public void ShowObject()
	{
		_object.SetActive(true);
	}
	
	public void HideObject()
	{
		_object.SetActive(false);
	}
	
	public void Reset()
	{
		_value = 0;
	}
}
