using UnityEngine;

public class SoundHandler : MonoBehaviour 
{
	public bool isMuted;
	// Use this for initialization
	void Awake () 
	{
		// Persists across scene loads; each load of a scene containing it adds another instance.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
