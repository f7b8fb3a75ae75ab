// Stands in for Sparrow, the store, virtual goods and analytics service: a plain stand-in of that
// outside service. Billing answers unpaid: nothing is owned and no purchase outcome is raised by
// the stand-in itself; only a test's call to PurchaseComplete, PurchaseCancelled or PurchaseFailed
// raises one.
using System.Collections.Generic;
using UnityEngine;

public class Sparrow
{
	private static Sparrow _instance;

	public event System.Action<string> onPurchaseComplete;
	public event System.Action<string> onPurchaseCancelled;
	public event System.Action<string> onPurchaseFailed;
	public event System.Action<bool> onTransactionsRestored;

	private Dictionary<string, VgItem> _items = new Dictionary<string, VgItem>();

	public static Sparrow GetInstance()
	{
		if(_instance == null)
		{
			_instance = new Sparrow();
		}
		return _instance;
	}

	/// <summary>
	/// For tests: drops the instance, with its items and handlers.
	/// </summary>
	public static void Reset()
	{
		_instance = null;
	}

	/// <summary>
	/// The item by that name, made on first ask.
	/// </summary>
	public VgItem VgGetItem(string name)
	{
		VgItem item;
		if(!_items.TryGetValue(name, out item))
		{
			item = new VgItem(name);
			_items[name] = item;
		}
		return item;
	}

	public void VgIncrease(VgItem item, int n)
	{
		item._quantity += n;
		Debug.Log("Sparrow: " + item.name + " increased by " + n + " to " + item._quantity);
	}

	public void TrackLevel(int level)
	{
		Debug.Log("Sparrow: track level " + level);
	}

	public void TrackEvent(string name, string key1, string value1, string key2, int value2)
	{
		Debug.Log("Sparrow: track event " + name + " " + key1 + "=" + value1 + " " + key2 + "=" + value2);
	}

	/// <summary>
	/// Finds nothing bought and reports success.
	/// </summary>
	public void RestoreTransactions()
	{
		Debug.Log("Sparrow: restore transactions, nothing to restore");
		if(onTransactionsRestored != null)
		{
			onTransactionsRestored(true);
		}
	}

	// Only tests call these: each raises one purchase outcome.

	public void PurchaseComplete(string id)
	{
		Debug.Log("Sparrow: purchase complete " + id);
		if(onPurchaseComplete != null)
		{
			onPurchaseComplete(id);
		}
	}

	public void PurchaseCancelled(string id)
	{
		Debug.Log("Sparrow: purchase cancelled " + id);
		if(onPurchaseCancelled != null)
		{
			onPurchaseCancelled(id);
		}
	}

	public void PurchaseFailed(string id)
	{
		Debug.Log("Sparrow: purchase failed " + id);
		if(onPurchaseFailed != null)
		{
			onPurchaseFailed(id);
		}
	}
}

public class VgItem
{
	public string name;

	internal int _quantity;

	public VgItem(string name)
	{
		this.name = name;
	}

	public int GetQuantity()
	{
		return _quantity;
	}
}
