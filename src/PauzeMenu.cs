/*
 * Runs the pause menu's three buttons by raycasting the mouse through the menu camera against each
 * button's collider. A press over a button shrinks it to 90% when useEffect is on; a release over
 * it restores the scale and acts: main menu starts the LoadLevel coroutine, restart unpauses and
 * restarts the level, and resume switches back to the HUD.
 */
using UnityEngine;
using System.Collections;

public class PauzeMenu : MonoBehaviour 
{
	public bool useEffect;
	public GameObject mainMenuButton;
	public GameObject restartButton;
	public GameObject resumeButton;

	RaycastHit hit;
	/// <summary>
	/// Shared by all three buttons: it holds the scale of whichever button was pressed last, and a
	/// release restores the released button to that value.
	/// </summary>
	Vector3 startScale;

	Camera menuCamera;
	
	// Use this for initialization
	void Start () 
	{
		menuCamera = GameObject.Find("Menu Camera").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (mainMenuButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect)
				{
					startScale = mainMenuButton.transform.localScale;
					mainMenuButton.transform.localScale = startScale*0.9f;
				}
			}
			
			if (restartButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect)
				{
					startScale = restartButton.transform.localScale;
					restartButton.transform.localScale = startScale*0.9f;
				}
			}
			
			if (resumeButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect)
				{
					startScale = resumeButton.transform.localScale;
					resumeButton.transform.localScale = startScale*0.9f;
				}
			}
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			if (mainMenuButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect) mainMenuButton.transform.localScale = startScale;
				
				StartCoroutine("LoadLevel");
			}
			
			if (restartButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect) restartButton.transform.localScale = startScale;
				
				
				// Unpausing comes before the restart request on the same frame.
				Singleton<ScreenManager>.Instance.UnPauseGame();
				Singleton<GameManager>.Instance.RestartLevel();
			}
			
			if (resumeButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect) resumeButton.transform.localScale = startScale;
				
				Singleton<ScreenManager>.Instance.Switching(ScreenManager.Menus.HUD);
			}
		}
	}
	
	/// <summary>
	/// Switches to the main menu screen, clears the coin meter and score, shows the loading screen,
	/// then loads MainMenu asynchronously; yielding the operation resumes the coroutine after
	/// loading completes.
	/// </summary>
	IEnumerator LoadLevel()
	{
		Singleton<ScreenManager>.Instance.Switching(ScreenManager.Menus.MainMenu);
		CoinMeter.DisableCoinMeter();
		ScoreManager.Reset();
		
		LoadingScreen.Show();
		
		AsyncOperation async = Application.LoadLevelAsync("MainMenu");
		yield return async;
		Debug.Log("Loading complete!");
	}
}
