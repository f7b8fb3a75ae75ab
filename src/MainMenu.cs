/*
 * Runs the main menu. Each frame it polls the scene-select buttons and hit-tests taps by
 * raycasting from the menu camera into each button's collider. A press shrinks a button to 90% of
 * the scale captured in Start. A release over it restores the scale and runs its action: opening
 * scene select, toggling sound, more games, the leaderboard, reloading the menu or the buy step.
 * Purchase and daily-reward handlers are added in Start and removed in OnDestroy. Choosing an
 * unlocked scene starts a coroutine that shows a loading screen and loads the matching scene
 * asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {
	
	public bool DEBUG = true;
	public bool useEffect = true;
	
	/// <summary>
	/// Matched by index with sceneNames and with _coinManager.levels, so all three must line up.
	/// The latter two need at least as many entries as sceneButtons.
	/// </summary>
	public List<GameObject> sceneButtons = new List<GameObject>();
	public List<string> sceneNames = new List<string>();

	public CoinManager _coinManager;
	public LGGridView _lgGridView;
	
	public static bool canSubmit = false;
	
	public SoundHandler soundHandler;
	
	public bool canPushButton;

	public GameObject startButton;

	public string startBtnAnimationName;

	private Animation startBtnAnim;

	public GameObject soundButton;
	public Sprite soundOnSprite, soundOffSprite;
	private SpriteRenderer sp;
	public bool soundOn = true;
	private float soundStatus;
	
	public GameObject moreGamesButton, highScoreButton;
	
	private bool showAds = true;

	/// <summary>
	/// Set by OnPurchaseComplete. After that, SelectScene hides the unlock prompt and a buy-now tap
	/// no longer calls LevelUnlocked.
	/// </summary>
	private bool beachLevelPurchased;
	public GameObject sceneSelect;
	public GameObject unlockObject;
	public GameObject buyNowButton;
	public GameObject logo;
	public GameObject restoreButton;
	public GameObject backButton;

	private Camera menuCamera;
	private GameObject highScore;
	private SfAd moreGames;
	private SfAd startAd;
	
	RaycastHit hit;
	
	/// <summary>
	/// Resting scales are captured in Start only when useEffect is on, and are read only under the
	/// same flag.
	/// </summary>
	Vector3 startScaleStartButton;
	Vector3 startScaleSoundButton;
	Vector3 startScaleMoreGamesButton;
	Vector3 startScaleHighScoreButton;
	Vector3 startScaleBeachLevelButton;
	Vector3 startScaleCityLevelButton;
	Vector3 startScaleBuyNowButton;
	Vector3 startScaleRestoreButton;
	Vector3 startScaleBackButton;

	public BoxCollider beachBtnCollider;
	private BoxCollider cityBtnCollider;
	private BoxCollider moreGamesBtnCollider;
	private BoxCollider startBtnCollider;
	private BoxCollider highScoreBtnCollider;
	private bool pushedButton;
	
	static Dictionary<string, int> co;
	
	void Start(){
		
		// Store callbacks are attached only if the singleton exists at Start; OnDestroy detaches
		// the same four.
		if(Sparrow.GetInstance() != null){
			
			if(Sparrow.GetInstance().VgGetItem("LevelPack").GetQuantity() > 0){
			}
			
			Sparrow.GetInstance().onPurchaseComplete += OnPurchaseComplete;
			Sparrow.GetInstance().onPurchaseCancelled += OnPurchaseCancelled;
			Sparrow.GetInstance().onPurchaseFailed += OnPurchaseFailed;
			Sparrow.GetInstance().onTransactionsRestored += OnRestored;
		}

		if(DailyRewardManager.instance != null){
			DailyRewardManager.instance.onRewardReady += OnRewardReady;
		}

		// These objects are looked up by name and must be present in the scene, or GetComponent is
		// called on null.
		soundHandler = GameObject.Find("SoundHandler").GetComponent<SoundHandler>();
		
		pushedButton = false;
		
		menuCamera = GameObject.Find("Menu Camera").GetComponent<Camera>();
		highScore = GameObject.Find("HighScore");
		moreGames = GameObject.Find("SfMoreGames").GetComponent<SfAd>();

		// The Animation is taken from this object's parent, so the menu needs a parent carrying
		// one.
		startBtnAnim = transform.parent.gameObject.GetComponent<Animation>();


		if(soundButton != null){
			sp = soundButton.GetComponent<SpriteRenderer>();
		}
		
		if(useEffect){
			startScaleStartButton = startButton.transform.localScale;
			startScaleSoundButton = soundButton.transform.localScale;
			startScaleMoreGamesButton = moreGamesButton.transform.localScale;
			startScaleHighScoreButton = highScoreButton.transform.localScale;
			startScaleBuyNowButton = buyNowButton.transform.localScale;
			startScaleBackButton = backButton.transform.localScale;
			startScaleRestoreButton = restoreButton.transform.localScale;
		}
		
		moreGamesBtnCollider = moreGamesButton.GetComponent<BoxCollider>();
		startBtnCollider = startButton.GetComponent<BoxCollider>();
		highScoreBtnCollider = highScoreButton.GetComponent<BoxCollider>();
		
		
		// Restores a muted state kept on SoundHandler. This needs the sound button's
		// SpriteRenderer found above.
		if(soundHandler != null && soundHandler.isMuted){
			
			if(DEBUG){
				Debug.Log("Turn the sound off");
			}
			
			soundStatus = 0;
			soundOn = false;
			AudioListener.volume = 0;
			sp.sprite = soundOffSprite;
		}
		
		_coinManager = GameObject.Find("CoinManager").GetComponent<CoinManager>();

		// Scene-button polling in Update only runs from this point on.
		canPushButton = true;
	}

	void OnDestroy(){
		
		if(Sparrow.GetInstance()!=null){
			Sparrow.GetInstance().onPurchaseComplete -= OnPurchaseComplete;
			Sparrow.GetInstance().onPurchaseFailed -= OnPurchaseFailed;
			Sparrow.GetInstance().onTransactionsRestored -= OnRestored;
			Sparrow.GetInstance().onPurchaseCancelled -= OnPurchaseCancelled;
		}
		
		if(DailyRewardManager.instance != null){
			DailyRewardManager.instance.onRewardReady -= OnRewardReady;
		}
	}

	/// <summary>
	/// Plays the start button's animation once a daily reward is ready.
	/// </summary>
	void OnRewardReady(System.EventArgs e){

		Debug.Log("Reward is ready");
		
		if(startBtnAnim != null){
			startBtnAnim.Play("MainMenuStartAnim");
		}
	}

	/// <summary>
	/// Hides the unlock prompt, stops further buy-now taps and lets the back button work again.
	/// </summary>
	void OnPurchaseComplete(string id) {
		Debug.Log("Complete");
		Debug.Log(Sparrow.GetInstance().VgGetItem("LevelPack").GetQuantity());
		
		if(unlockObject != null){
			Debug.Log("DEactivating unlock");
			unlockObject.SetActive(false);
		}
		if(buyNowButton != null){
			Debug.Log("buy now unlock");
			buyNowButton.collider.enabled = false;
		}
		if(backButton != null){
			Debug.Log("backbutton unlock");
			backButton.collider.enabled = true;
		}
		if(cityBtnCollider != null){
			Debug.Log("citybtn unlock");
			cityBtnCollider.collider.enabled = true;
		}
		beachLevelPurchased = true;
	}
	
	/// <summary>
	/// Turns back on the back button that LevelUnlocked switched off.
	/// </summary>
	void OnPurchaseCancelled(string id) {
		Debug.Log("Cancelled");
		
		backButton.collider.enabled = true;
	}
	
	void OnPurchaseFailed(string id) {
		Debug.Log("Failed");
		
		backButton.collider.enabled = true;
	}
	
	/// <summary>
	/// A true result reloads the main menu scene; false leaves the menu as it is.
	/// </summary>
	void OnRestored(bool b) {
		if(b)
			Application.LoadLevel("MainMenu");
	}
	
	void Update(){
		
			
		if(canPushButton){
			// A pressed button loads its scene only if it carries the expected clone name and the
			// level at the same index is unlocked. The flag is cleared either way, so a tap on a
			// locked level is dropped. Example: sceneNames[0] "Beach" expects
			// "SM_SelectBeach(Clone)".
			for(int i = 0; i < sceneButtons.Count; i++){
				ScrollViewButton sB = sceneButtons[i].GetComponent<ScrollViewButton>();

				if(sB._buttonPressed == true){
					Debug.Log("Wich button is pressed: " + sB.gameObject.name);
					if(sB.gameObject.name == "SM_Select" + sceneNames[i] + "(Clone)" && _coinManager.levels[i]._unlocked == true){
						StartCoroutine("LoadLevel", sceneNames[i]);
					}

					sB._buttonPressed = false;
				}

			}
		}


		// Each button is tested on its own with the same ray, reusing hit, and a press only
		// applies the shrink effect.
		if(Input.GetMouseButtonDown(0)){
			
			if(startButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the startButton Down");
				}
				
				if(useEffect){
					startButton.transform.localScale = startScaleStartButton*0.9f;
				}
			}

			if(restoreButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the restoreButton Down");
				}
				
				if(useEffect){
					restoreButton.transform.localScale = startScaleRestoreButton*0.9f;
				}
			}
			
			if(backButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the backButton Down");
				}
				
				if(useEffect){
					backButton.transform.localScale = startScaleBackButton*0.9f;
				}
				
				pushedButton = true;
			}
			
			if(soundButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the soundButton Down");
				}
				
				if(useEffect){
					soundButton.transform.localScale = startScaleSoundButton*0.9f;
				}
			}
			
			if(moreGamesButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the moreGameButton Down");
				}
				
				if(useEffect){
					moreGamesButton.transform.localScale = startScaleMoreGamesButton*0.9f;
				}
			}
			
			if(highScoreButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the highScoreButton Down");
				}
				
				if(useEffect){
					highScoreButton.transform.localScale = startScaleHighScoreButton*0.9f;
				}
			}
			
			
			if(buyNowButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
			}
		}
		
	
		// Actions run on release, and only for a button the pointer is over at that moment.
		if(Input.GetMouseButtonUp(0)){
			
			if(startButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				
				if(DEBUG){
					Debug.Log("Pushed the startButton Up");
				}
				
				if(useEffect){
					startButton.transform.localScale = startScaleStartButton;
				}
				
				SelectScene();
			}

			if(restoreButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the restoreButton Up");
				}
				
				if(useEffect){
					restoreButton.transform.localScale = startScaleRestoreButton;
				}
			}
			
			if(backButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the backButton Up");
				}
				
				if(useEffect){
					backButton.transform.localScale = startScaleBackButton;
				}
				
				// The back button returns by reloading the whole menu scene.
				Application.LoadLevel("MainMenu");
			}
			
			if(soundButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the soundButton Up");
				}
				
				if(useEffect){
					soundButton.transform.localScale = startScaleSoundButton;
				}
				
				// Toggling writes AudioListener.volume, the sprite, SoundHandler.isMuted (read
				// again in Start) and SoundManager, keeping all four in step.
				if(soundOn){
					
					if(DEBUG){
						Debug.Log("Turn the sound off");
					}
					
					soundStatus = 0f;
					soundOn = false;
					AudioListener.volume = 0;
					sp.sprite = soundOffSprite;
					
					soundHandler.isMuted = true;
					
					SoundManager.TurnOffTheVolume();
					
				}else if(!soundOn){
					if(DEBUG){
						Debug.Log("Turn the sound on");
					}
					
					soundStatus = 1;
					soundOn = true;
					AudioListener.volume = 1;
					sp.sprite = soundOnSprite;
					
					soundHandler.isMuted = false;
					
					SoundManager.TurnOnTheVolume();
				}
				
				
			}
			
			if(moreGamesButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the moreGameButton Up");
				}
				
				if(useEffect){
					moreGamesButton.transform.localScale = startScaleMoreGamesButton;
				}
				
				moreGames.ShowAd();
			}
			
			if(highScoreButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the highScoreButton Up");
				}
				
				if(useEffect){
					highScoreButton.transform.localScale = startScaleHighScoreButton;
				}
				
				// DontRequireReceiver keeps SendMessage from logging an error when nothing handles
				// ShowLeaderboard.
				highScore.SendMessage("ShowLeaderboard", SendMessageOptions.DontRequireReceiver);
			}
			
			if(buyNowButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(DEBUG){
					Debug.Log("Pushed the buyNowButton Up");
				}
				
				Debug.Log("BeachLevelPurchased: " + beachLevelPurchased);

				// Before purchase the tap goes to LevelUnlocked; afterwards it does nothing.
				if(beachLevelPurchased == false){
					LevelUnlocked();
				}
			}
		}
	}
	
	/// <summary>
	/// Runs on start-button release: plays the configured animation, shows the coin meter and, once
	/// purchased, hides the unlock prompt.
	/// </summary>
	private void SelectScene(){
		
		if(startBtnAnim != null){
			startBtnAnim.Play(startBtnAnimationName);
		}

		CoinMeter.ShowMeter();

		if(beachLevelPurchased){
			unlockObject.SetActive(false);
			buyNowButton.collider.enabled = false;
		}
	}

	/// <summary>
	/// Activates the scene selector, then half a second later, through Invoke by name, marks each
	/// unlocked level's button.
	/// </summary>
	public void WaitABit(){
		sceneSelect.SetActive(true);
		Debug.Log("WAITABIT STARTED!");
		Invoke("CheckForUnlock", 0.5f);
	}

	/// <summary>
	/// Only buttons whose level is unlocked are told so; locked ones are left as they are.
	/// </summary>
	private void CheckForUnlock(){

		for(int i = 0; i < sceneButtons.Count; i++){
			
			Debug.Log("Index: " + i + " || button: " + sceneButtons[i] + " || Count: " + sceneButtons.Count);
			
			if(_coinManager.levels[i]._unlocked == true){
				Debug.Log("Tell the scene button thats this level is unlocked!");
				
				ScrollViewButton sB = sceneButtons[i].GetComponent<ScrollViewButton>();
				sB.LevelUnlocked();
			}
		}

	}
	
	/// <summary>
	/// Switches off the back button, and the city collider if set, while the store singleton
	/// exists. The purchase complete, cancel and fail callbacks turn the back button on again.
	/// </summary>
	private void LevelUnlocked(){
		if(Sparrow.GetInstance() != null){
			
			Debug.Log("Sparrow is not null");
			
			backButton.collider.enabled = false;
			if(cityBtnCollider != null){
				cityBtnCollider.collider.enabled = false;
			}
		}
		else{
			Debug.Log("Sparrow is null");
			
		}
	}
	
	/// <summary>
	/// Started by name from Update. It asks the high score object to authenticate, hides the menu
	/// and shows the loading screen before loading.
	/// </summary>
	IEnumerator LoadLevel(string sceneName){
		
		string levelToLoad = string.Empty;
		
		highScore.SendMessage("Authenticate", SendMessageOptions.DontRequireReceiver);
		
		
		//Hide Main Menu
		Singleton<ScreenManager>.Instance.HideShowMainMenu();
		
		//Show Loading Screen
		LoadingScreen.Show();
		
		// Maps menu names to scene names; any unknown name falls back to the city scene.
		switch(sceneName){
			
		case "Beach":
			levelToLoad = "StuntmanBeach";
			break;
			
		case "City":
			levelToLoad = "StuntmanCity";
			break;

		case "Highway":
			levelToLoad = "StuntmanHighway";
			break;

		default:
			levelToLoad = "StuntmanCity";
			break;
			
		}
		
		AsyncOperation async = Application.LoadLevelAsync(levelToLoad);
		// Yielding the AsyncOperation resumes after loading completes; only then is all sound
		// stopped.
		yield return async;

		SoundManager.StopAllSound();

		if(DEBUG){
			Debug.Log ("Loading complete!");
		}
	}
}
