using UnityEngine;

/// <summary>
/// The loading screen. It stays shown until the next scene's load destroys it.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	private static LoadingScreen _instance;

	public GameObject _screen;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Does nothing when the scene has no loading screen.
	/// </summary>
	public static void Show()
	{
		if (_instance == null)
		{
			return;
		}
		Debug.Log("LoadingScreen: shown");
		_instance._screen.SetActive(true);
	}
}
