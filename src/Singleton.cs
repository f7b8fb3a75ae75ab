using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. Instance is the scene's T, found again after a scene change,
/// or made on a new object named after T when the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares == null, so a new scene's T is looked up again.
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<T>();

				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
