/*
 * Persistent state machine that adds coins posted from outside into _curCoins. Start enters LIMBO
 * and sets _started, so the first Update moves to INITIALIZED and the next to WAITINGFORINPUT.
 * While waiting, a non-negative receivedCoins is consumed once, added to the total and reset to
 * -1, then RECEIVEDCOIN sends the machine straight back to waiting.
 */
using UnityEngine;

public class CoinGridingManager : MonoBehaviour 
{
	public enum enSTATES
	{
		LIMBO,
		INITIALIZED,
		WAITINGFORINPUT,
		RECEIVEDCOIN,
		CHECKFORUNLOCKED,
		UNLOCKED
	}
	
	public CoinGridingManager.enSTATES _state;
	
	bool _started;
	bool _initialized;
	bool _waiting;
	bool _receivedCoin;
	bool _checking;
	bool _unlocked;
	
	public int[] _maxCoins;
	public int _level;
	
	/// <summary>
	/// -1 means nothing pending; writing zero or more queues that amount for the next waiting
	/// frame.
	/// </summary>
	public int receivedCoins = -1;
	
	protected int _tempCoins;
	
	public int _curCoins;
	
	void Start() 
	{	
		_state = CoinGridingManager.enSTATES.LIMBO;
		DontDestroyOnLoad(gameObject);
		Init();
	}
	
	public void Init() 
	{
		_started = true;
	} 
	
	void Update () 
	{
		switch (_state) 
		{
		case CoinGridingManager.enSTATES.LIMBO:
		{
			if (_started) 
			{
				Initialize();
				_state = CoinGridingManager.enSTATES.INITIALIZED;
			}
			break;
		}
		case CoinGridingManager.enSTATES.INITIALIZED:
		{
			_state = CoinGridingManager.enSTATES.WAITINGFORINPUT;
			break;
		}
		case CoinGridingManager.enSTATES.WAITINGFORINPUT:
		{
			Waiting();
			break;
		}
		case CoinGridingManager.enSTATES.RECEIVEDCOIN:
				_state = CoinGridingManager.enSTATES.WAITINGFORINPUT;
				break;
			
		case CoinGridingManager.enSTATES.CHECKFORUNLOCKED:
				CheckForUnlock();
				break;
			
		case CoinGridingManager.enSTATES.UNLOCKED:
				Unlock();
				break;
		}
	}
	
	void Initialize() 
	{
		Debug.Log("|| COINGRINDINGMANAGER || -- INITIALIZE FUNCTION STARTED");
		_initialized = true;
	}
	
	void Waiting()
	{
		
		if (receivedCoins < 0) {
			return;
		}
		
		if (receivedCoins >= 0)
		{
			_tempCoins = receivedCoins;
			
			ReceiveCoin(_tempCoins);
			
			receivedCoins = -1;
			
			_state = CoinGridingManager.enSTATES.RECEIVEDCOIN;
		}
	}
	
	void ReceiveCoin(int coin)
	{
		Debug.Log("|| COINGRINDINGMANAGER || -- RECEIVECOIN FUNCTION STARTED");
		
		// Example: _curCoins 8, coin 3, _maxCoins[0] 10 gives 11 > 10, so Unlock sets _level to 1
		// before adding; a total of exactly 10 does not. _maxCoins needs at least one element.
		if (_curCoins + coin  > _maxCoins[0])
		{
			Unlock ();
		}
		
		_curCoins += coin;
	}
	
	void CheckForUnlock()
	{
		Debug.Log("|| COINGRINDINGMANAGER || -- CHECKFORUNLOCK FUNCTION STARTED");
	}
	
	void Unlock()
	{
		Debug.Log("|| COINGRINDINGMANAGER || -- UNLOCK FUNCTION STARTED");
		
		_level = 1;
	}
	
	void Reset()
	{
		receivedCoins = -1;
	}
}
