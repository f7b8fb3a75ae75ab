/*
 * Handles taps on the end-of-round menu. A press over a button's collider shrinks it to 90% when
 * useEffect is set, and a release over it restores the scale and runs its action. Start chooses
 * whether the more-games or the rewarded-video button is live, from CxApi.Ads.HasRewardedVideo and
 * the grinding manager's _enabled flag. The static showEarnCoins carries that choice into Update,
 * and using the video button clears it. The other actions submit the score, restart the level or
 * load the MainMenu scene.
 */
using UnityEngine;
using System.Collections;

using CoreX;

public class EndMenu : MonoBehaviour {
	
	public AdReward _adReward;

	public bool useEffect = false;

	public static bool CanSubmit;

    /// <summary>
    /// Static, so once cleared after a video it stays false until the next Start reads
    /// HasRewardedVideo again.
    /// </summary>
    public static bool showEarnCoins = true;

	public bool CanUseButtons;

	public GameObject highScoreButton;
	public GameObject moreGamesButton;
	public GameObject restartButton;
	public GameObject mainMenuButton;
	public GameObject moreCoinsButton;

	public LGGrindingManager _grindingManager;

	RaycastHit hit;
	Camera menuCamera;
	/// <summary>
	/// One scale is shared by all buttons: a release restores whatever scale the latest press
	/// recorded.
	/// </summary>
	Vector3 startScale;
	GameObject highScore;
	

	// Use this for initialization
	void Start () {
		// Objects named Sparrow and Menu Camera must exist in the scene; CoinManager is optional,
		// and without it _grindingManager stays null.
		_adReward = GameObject.Find("Sparrow").GetComponent<AdReward>();
		menuCamera = GameObject.Find("Menu Camera").GetComponent<Camera>();

		highScore = GameObject.Find ("HighScore");
		
		if(GameObject.Find("CoinManager") != null)
		{
			_grindingManager = GameObject.Find("CoinManager").GetComponent<LGGrindingManager>();
		}
        
        showEarnCoins = CxApi.Ads.HasRewardedVideo();
        Debug.Log("Found RWD Ad: " + showEarnCoins);


		ChangeButton();
	}
	
	void ChangeButton()
	{

		// Without a grinding manager the buttons keep their scene state, and showEarnCoins keeps
		// the ad SDK's answer.
		if(_grindingManager!= null)
		{
            if (showEarnCoins && _grindingManager._enabled)
			{
				moreGamesButton.GetComponent<SpriteRenderer>().enabled = false;
				moreGamesButton.GetComponent<BoxCollider>().enabled = false;
				moreCoinsButton.GetComponent<SpriteRenderer>().enabled = true;
				moreCoinsButton.GetComponent<BoxCollider>().enabled = true;
			}else{
				// Cleared so that Update tests the more-games button, matching what is shown.
				showEarnCoins = false;
				moreGamesButton.GetComponent<SpriteRenderer>().enabled = true;
				moreGamesButton.GetComponent<BoxCollider>().enabled = true;
				moreCoinsButton.GetComponent<SpriteRenderer>().enabled = false;
				moreCoinsButton.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		
		if(CanUseButtons){
			
			//Touching the Buttons
			if(Input.GetMouseButtonDown(0))
			{
				if (highScoreButton.collider.Raycast(menuCamera.ScreenPointToRay  (Input.mousePosition), out hit, Mathf.Infinity) && useEffect) {
					startScale = highScoreButton.transform.localScale;
					highScoreButton.transform.localScale = startScale * 0.9f;
				}
				if(!showEarnCoins)
				{
					if (moreGamesButton.collider.Raycast(menuCamera.ScreenPointToRay  (Input.mousePosition), out hit, Mathf.Infinity) && useEffect) {
						startScale = moreGamesButton.transform.localScale;
						moreGamesButton.transform.localScale = startScale * 0.9f;
					}
				}else{
					if (moreCoinsButton.collider.Raycast(menuCamera.ScreenPointToRay  (Input.mousePosition), out hit, Mathf.Infinity) && useEffect) {
						startScale = moreCoinsButton.transform.localScale;
						moreCoinsButton.transform.localScale = startScale * 0.9f;
					}
				}
				
				if (restartButton.collider.Raycast(menuCamera.ScreenPointToRay  (Input.mousePosition), out hit, Mathf.Infinity) && useEffect) {
					startScale = restartButton.transform.localScale;
					restartButton.transform.localScale = startScale * 0.9f;
					
				}
				if (mainMenuButton.collider.Raycast(menuCamera.ScreenPointToRay  (Input.mousePosition), out hit, Mathf.Infinity) && useEffect) {
					startScale = mainMenuButton.transform.localScale;
					mainMenuButton.transform.localScale = startScale * 0.9f;
				}
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				// Press and release are checked separately against each button's own collider, so
				// a release over a button triggers it even if the press started elsewhere.
				if (highScoreButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) 
				{
					
					if(useEffect){
						highScoreButton.transform.localScale = startScale;
					}
					if(CanSubmit)
					{
						// SendMessage reaches ShowLeaderboardAndSubmitScore(int) on any component
						// of the HighScore object, such as GPGSInterface; DontRequireReceiver
						// keeps it silent when none exists.
						highScore.SendMessage ("ShowLeaderboardAndSubmitScore", (int)ScoreManager._totalScore, SendMessageOptions.DontRequireReceiver);
						Debug.Log ("EndMenu HighScoreButton Clicked!");
					}
				}
				
				if(!EndMenu.showEarnCoins)
				{
					if (moreGamesButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) 
					{
						
						if(useEffect){
							moreGamesButton.transform.localScale = startScale;
						}
						CxApi.Ads.ShowGetMoreGames();
						Debug.Log ("EndMenu MoreGamesButton Clicked!");
					}
				}else{
					if (moreCoinsButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) 
					{
						
						if(useEffect){
							moreCoinsButton.transform.localScale = startScale;
						}

						CxApi.Ads.ShowRewardedVideo();
                        // AdReward.CheckReward runs one second after the video is requested;
                        // clearing showEarnCoins and calling ChangeButton swaps back to more
                        // games, so the video button works once.
                        Invoke("CheckReward", 1f);
						EndMenu.showEarnCoins = false;
						ChangeButton();
						Debug.Log ("EndMenu MoreCoinsButton Clicked!");
						
					}
				}
				
				if (restartButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) 
				{
					
					if(useEffect){
						restartButton.transform.localScale = startScale;
						
					}
					if(_adReward != null)
					{
						// Stops AdReward updating before the level restarts.
						_adReward._canUpdate = false;
					}
					
					CoinMeter.HideMeter();
					Singleton<ScreenManager>.Instance.UnPauseGame();
					Singleton<GameManager>.Instance.RestartLevel();
					Debug.Log("EndMenu RestartButton Cliked!");
				}
				
				if (mainMenuButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) 
				{
					
					if(useEffect){
						mainMenuButton.transform.localScale = startScale;
					}

					StartCoroutine("LoadLevel");
					Debug.Log ("EndMenu MainMenuButton Clicked!");
				}
			}
		}
		
	}

	void CheckReward()
	{
		if(_adReward != null)
		{
			_adReward.CheckReward();
		}
	}

	/// <summary>
	/// Resets the score and shows the loading screen before the async load of MainMenu; the
	/// coroutine resumes when loading finishes.
	/// </summary>
	IEnumerator LoadLevel() {
		Singleton<ScreenManager>.Instance.Switching(ScreenManager.Menus.MainMenu);

		ScoreManager.Reset();
		
		LoadingScreen.Show(); 
		
		if(_adReward != null)
		{
			_adReward._canUpdate = false;
		}
		
		AsyncOperation async = Application.LoadLevelAsync("MainMenu");
		yield return async;
		Debug.Log("Loading complete!");
	}
	
	
}
