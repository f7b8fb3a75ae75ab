/*
 * Counts a loading percentage up at loadingSpeed per second, shows it in loadingText, and loads
 * sceneToLoad once it reaches 100.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour 
{
	public float loading;
	public GUIText loadingText;
	public float loadingSpeed = 10.0f;
	
	public string sceneToLoad = string.Empty;

	// Use this for initialization
	void Start () 
	{
		loading = 0.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (loading < 100.0f)
		{
			// At the default 10 per second this takes ten seconds; the clamp keeps the shown value
			// at or below 100.
			loading += loadingSpeed * Time.deltaTime;
			
			if (loading > 100.0f)
			{
				loading = 100.0f;
			}
			
			loadingText.text = string.Format("{0:0}:{1:0}{2:0}", "Loading", loading , "%");
		}
		else if (loading >= 100.0f)
		{
			Application.LoadLevel(sceneToLoad);
		}
	}
}
