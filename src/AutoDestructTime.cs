/*
 * Destroys its own game object time seconds after Start runs.
 */
using UnityEngine;

public class AutoDestructTime : MonoBehaviour 
{
	public float time;

	// Use this for initialization
	void Start () 
	{
		Invoke("Destroy", time);
	}
	
	void Destroy () 
	{
		DestroyObject(gameObject);
	}
}
