/*
 * Runs the main menu. Start finds its helpers by scene object name, subscribes to store purchase
 * events, daily reward events and level unlock events, and applies the saved mute state. Input is
 * ignored until canPushButton is set, which happens when the daily reward completes or half a
 * second after a purchase result. While input is on, each frame checks scene-select buttons for
 * presses, loading a level only if it is unlocked, and raycasts mouse releases against the menu
 * buttons. OnDestroy removes the same handlers Start added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class NewMainMenu : MonoBehaviour 
{
    public CoinManager _coinManager;
    public LGGridView _lgGridView;
    public LGDailyReward _dailyReward;
    public LGAmountMeter _amountMeter;
    public LGGrindingManager _grindingManager;
    public SoundHandler _soundHandler;
    public AdReward _adReward;
    /// <summary>
    /// Gates every input check in Update. OnRewardReady and TurnButtonsOn set it to true; nothing
    /// in this class sets it back to false.
    /// </summary>
    public bool canPushButton;
    public GameObject _startButton;
    public GameObject _moreGamesButton;
    public GameObject _highScoreButton;
    public GameObject _restoreButton;
    public GameObject _backButton;
    public GameObject _soundButton;
    public Sprite _soundOnSp;
    public Sprite _soundOffSp;
    public GameObject _logo;
    public Animation _startBtnAnim;
    private SpriteRenderer _sp;
    

    /// <summary>
    /// Each entry ties a select button to a scene name, an item name and a purchase id.
    /// CheckForUnlock relies on their order, because grinding level i is matched to entry i + 1.
    /// </summary>
    public List<Scene> _scenes = new List<Scene>();
    private bool _soundOn = true;
    private float _soundStatus;
    private bool showAds = true;

    /// <summary>
    /// Clip played on _startBtnAnim when the start button is released.
    /// </summary>
    public string _startBtnAnimName = string.Empty;

    private RaycastHit _hit;
    private GameObject _sceneSelect;
    private Camera _menuCamera;
    private GameObject _highScore;
    private bool isUnlocked;
    private bool pushedButton;
    private bool doOnce;
    private string levelBuying = string.Empty;
    /// <summary>
    /// Decides what Escape does: in scene select it reloads MainMenu, otherwise it quits the app.
    /// </summary>
    private bool isInSelectScene;

    private void Start()
    {
        // Purchase and restore results arrive only through these handlers, so none of them fire
        // when no store instance exists.
        if (Sparrow.GetInstance() != null)
        {
            Sparrow.GetInstance().onPurchaseComplete += OnPurchaseComplete;
            Sparrow.GetInstance().onPurchaseCancelled += OnPurchaseCancelled;
            Sparrow.GetInstance().onPurchaseFailed += OnPurchaseFailed;
            Sparrow.GetInstance().onTransactionsRestored += OnRestored;
        }

        // Each lookup runs only if the object exists by that exact name; otherwise the field keeps
        // whatever the Inspector assigned.
        if(GameObject.Find("DailyReward") != null)
        {
            _dailyReward = GameObject.Find("DailyReward").GetComponent<LGDailyReward>();
            if(_dailyReward != null)
            {
                _dailyReward.onRewardStarted += OnRewardStarted;
                _dailyReward.onRewardCalculated += OnRewardCalculated;
                _dailyReward.onRewardCompleted += OnRewardReady;
            }
        }

        if(GameObject.Find("CoinMeter") != null)
        {
            _amountMeter = GameObject.Find("CoinMeter").GetComponent<LGAmountMeter>();
            // The meter starts hidden and is shown only when OnRewardStarted runs.
            _amountMeter.HideMeter();
        }

        if(GameObject.Find("CoinManager") != null)
        {
            _grindingManager = GameObject.Find("CoinManager").GetComponent<LGGrindingManager>();
            if(_grindingManager != null)
                _grindingManager.onLevelUnlocked += OnLevelUnlocked;
        }

        if(GameObject.Find("SoundHandler") != null)
        {
            _soundHandler = GameObject.Find("SoundHandler").GetComponent<SoundHandler>();
        }
        if(GameObject.Find("Menu Camera") != null)
        {
            _menuCamera = GameObject.Find("Menu Camera").GetComponent<Camera>();
        }
        if(GameObject.Find("HighScore") != null)
        {
            _highScore = GameObject.Find("HighScore");
        }

        // Falls back to the parent's Animation, so this object needs a parent transform when the
        // field is left empty.
        if(_startBtnAnim == null)
        {
            _startBtnAnim = transform.parent.gameObject.GetComponent<Animation>();
        }

        if (_soundButton != null)
        {
            _sp = _soundButton.GetComponent<SpriteRenderer>();
        }

        if (_lgGridView != null)
        {
            _sceneSelect = _lgGridView.gameObject;
        }

        // Restores a mute saved on the sound handler. Setting the sprite uses _sp, which is only
        // found when _soundButton is assigned.
        if (_soundHandler != null && _soundHandler.isMuted)
        {
            _soundStatus = 0.0f;
            _soundOn = false;
            AudioListener.volume = 0.0f;
            _sp.sprite = _soundOffSp;            
        }

        // Unlike the lookups above, this one is not guarded, so a "Sparrow" object must exist in
        // the scene.
        _adReward = GameObject.Find("Sparrow").GetComponent<AdReward>();
        CheckIfAdPackage();
        isInSelectScene = false;
    }

    /// <summary>
    /// If the player owns at least one "LevelPack", grants one "AdPack" and clears showAds. It runs
    /// on every Start, so each menu load adds one more AdPack.
    /// </summary>
    private void CheckIfAdPackage()
    {
        Sparrow api = Sparrow.GetInstance();
        if (api != null && _coinManager != null)
        {
            Debug.Log("CheckIfAdPackage :: Sparrow and _coinManager aren't null");
            if (api.VgGetItem("LevelPack").GetQuantity() > 0)
            {
                api.VgIncrease(api.VgGetItem("AdPack"), 1);
                showAds = false;
            }
        }
    }
    
    private void Update()
    {
       if(canPushButton)
       { 
            // GetKey is true on every frame the key is held, so this repeats until the level load
            // or quit takes effect.
            if (Input.GetKey(KeyCode.Escape))
            {
                if(isInSelectScene)
                {
                    Application.LoadLevel("MainMenu");
                }
                else
                {
                    Application.Quit();
                }
            }
            
            UpdateSceneButtons();
            UpdateButtonUp();
       }
    }

    /// <summary>
    /// Polls the _buttonPressed flag on each scene button. A press counts only if the button's name
    /// is "SM_Select" plus the scene name plus "(Clone)"; for scene "City" that is
    /// "SM_SelectCity(Clone)". "FirstLevel" is always unlocked. Any other level is unlocked if its
    /// item quantity is above zero or the grinding manager marks it unlocked. The flag is cleared
    /// either way, so a press on a locked level is used up without loading anything.
    /// </summary>
    private void UpdateSceneButtons()
    {
        for (int i = 0; i < _scenes.Count; i++)
        {
            if (_scenes[i]._sceneButton != null)
            {
                ScrollViewButton otherScript = _scenes[i]._sceneButton.GetComponent<ScrollViewButton>();
                if (otherScript._buttonPressed)
                {
                    Debug.Log("Wich button is pressed: " + otherScript.gameObject.name);
                    isUnlocked = false;
                    if (otherScript.gameObject.name == "SM_Select" + _scenes[i]._sceneName + "(Clone)")
                    {
                        if (_scenes[i]._sceneVgItem != "FirstLevel")
                        {
                            if (Sparrow.GetInstance().VgGetItem(_scenes[i]._sceneVgItem).GetQuantity() > 0)
                            {
                                Debug.Log("This package is unlocked trough buying the pack: " + _scenes[i]._sceneName);
                                isUnlocked = true;
                            }
                            if (_grindingManager.GetLevelByName(_scenes[i]._sceneName).isUnlocked)
                            {
                                Debug.Log("This package is unlocked trough grinding: " + _scenes[i]._sceneName);
                                isUnlocked = true;
                            }
                        }
                        else if (_scenes[i]._sceneVgItem == "FirstLevel")
                        {
                            isUnlocked = true;
                        }

                        if (isUnlocked)
                        {
                            // Starting the coroutine by its string name lets it pass the one
                            // argument, the scene name.
                            StartCoroutine("LoadLevel", _scenes[i]._sceneName);
                        }
                    }

                    otherScript._buttonPressed = false;
                    isUnlocked = false;
                }
            }
        }
    }

    /// <summary>
    /// On mouse release, casts one ray from the menu camera through the cursor and tests each
    /// button's collider on its own. Overlapping buttons can therefore all fire in the same frame.
    /// All six button objects and _menuCamera must be assigned.
    /// </summary>
    private void UpdateButtonUp()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray r = _menuCamera.ScreenPointToRay(Input.mousePosition);
            float dist = float.PositiveInfinity;
            if(_startButton.collider.Raycast(r, out _hit, dist))
            {
                SelectScene();
            }
            // If the restore succeeds, OnRestored reloads the menu.
            if(_restoreButton.collider.Raycast(r, out _hit, dist) && Sparrow.GetInstance() != null)
            {
                Sparrow.GetInstance().RestoreTransactions();
            }
            if(_backButton.collider.Raycast(r, out _hit, dist))
            {
               Application.LoadLevel("MainMenu");
            }
            // The toggle keeps _soundOn, the listener volume, the sprite, the handler's isMuted
            // and SoundManager in step. isMuted is what Start reads the next time the menu loads.
            if(_soundButton.collider.Raycast(r, out _hit, dist))
            {
                if (_soundOn)
                {
                    _soundStatus = 0.0f;
                    _soundOn = false;
                    AudioListener.volume = 0.0f;
                    _sp.sprite = _soundOffSp;

                    _soundHandler.isMuted = true;
       
                    SoundManager.TurnOffTheVolume();
                }
                else
                {
                    _soundStatus = 1.0f;
                    _soundOn = true;
                    AudioListener.volume = 1.0f;
                    _sp.sprite = _soundOnSp;

                    _soundHandler.isMuted = false;
     
                    SoundManager.TurnOnTheVolume();
                }
            }
            if(_moreGamesButton.collider.Raycast(r, out _hit, dist))
            {
                CoreX.CxApi.Ads.ShowGetMoreGames();
            }
            if(_highScoreButton.collider.Raycast(r, out _hit, dist))
            {
                Debug.Log("---showLeaderboard---");
                // With DontRequireReceiver, the message raises no error if no component on
                // _highScore handles it.
                _highScore.SendMessage("ShowLeaderboard", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void OnLevelUnlocked(string levelName)
    {
    }

    /// <summary>
    /// Removes exactly the handlers Start added, so events raised after this menu is destroyed do
    /// not call into it.
    /// </summary>
    private void OnDestroy()
    {
        if (Sparrow.GetInstance() != null)
        {
            Sparrow.GetInstance().onPurchaseComplete -= OnPurchaseComplete;
            Sparrow.GetInstance().onPurchaseCancelled -= OnPurchaseCancelled;
            Sparrow.GetInstance().onPurchaseFailed -= OnPurchaseFailed;
            Sparrow.GetInstance().onTransactionsRestored -= OnRestored;
        }

         if (_dailyReward != null)
         {
            _dailyReward.onRewardStarted -= OnRewardStarted;
            _dailyReward.onRewardCalculated -= OnRewardCalculated;
            _dailyReward.onRewardCompleted -= OnRewardReady;
         }

         if(_grindingManager != null)
            _grindingManager.onLevelUnlocked -= OnLevelUnlocked;
    }

    /// <summary>
    /// Last step of the daily reward flow: hides the meter, plays the start animation and turns
    /// input on for the first time.
    /// </summary>
    private void OnRewardReady(EventArgs e)
    {
        Debug.Log("NEWMAINMENU :: Reward is Ready!");
        _amountMeter.HideMeter();
        if(_startBtnAnim != null)
        {
            _startBtnAnim.Play("MainMenuStartAnim");
        }
        canPushButton = true;
    }

    /// <summary>
    /// Credits the reward amount to the grinding manager, which owns the stored balance.
    /// </summary>
    private void OnRewardCalculated(int reward)
    {
        _grindingManager.AddAmount(reward);
    }

    private void OnRewardStarted(EventArgs e)
    {
        Debug.Log("NEWMAINMENU :: OnRewardStarted");
        // Resets the meter before showing it, so the count starts from its starting values.
        _amountMeter.SetStartValues();
        _amountMeter.ShowMeter();
    }	

    /// <summary>
    /// Only these two product ids are tracked as levels 1 and 2. Every id still refreshes the
    /// unlock visuals, and makes sure at least one AdPack is owned.
    /// </summary>
    private void OnPurchaseComplete(string id)
    {
        Debug.Log("OnPurchaseComplete :: "+id);
        switch (id)
        {
            case "com.sparrow.levelpack": //purchase for Level Pack
                Sparrow.GetInstance().TrackLevel(1);
                break;
            case "com.sparrow.levelpackhighway": //purchase for Level Pack Highway
                Sparrow.GetInstance().TrackLevel(2);
                break;
        }

        CheckForUnlock();

        Sparrow api = Sparrow.GetInstance();
        if(api.VgGetItem("AdPack").GetQuantity() < 1)
        {
            api.VgIncrease(api.VgGetItem("AdPack"), 1);
        }
        // Input comes back half a second later through an Invoke by name. The cancel and fail
        // handlers below do the same.
        Invoke("TurnButtonsOn", 0.5f);
        doOnce = false;
        levelBuying = string.Empty;
    }

    private void OnPurchaseCancelled(string id)
    {
        Debug.Log("OnPurchaseCancelled :: "+id);
        Invoke("TurnButtonsOn", 0.5f);
        doOnce = false;
        levelBuying = string.Empty;
    }

    private void OnPurchaseFailed(string id)
    {
        Debug.Log("OnPurchaseFailed :: "+id);
        Invoke("TurnButtonsOn", 0.5f);
        doOnce = false;
        levelBuying = string.Empty;
    }

    private void TurnButtonsOn()
    {
        canPushButton = true;
    }

    /// <summary>
    /// Reloads the menu only when the restore reports success, so unlock states are read again from
    /// scratch.
    /// </summary>
    private void OnRestored(bool b)
    {
        if(b) Application.LoadLevel("MainMenu");
    }

    private void SelectScene()
    {
        if(_startBtnAnim != null)
        {
            _startBtnAnim.Play(_startBtnAnimName);
        }
    }

    private void BuyLevel(int index)
    {
        if (Sparrow.GetInstance() != null)
        {
            string id = _scenes[index]._scenePurchaseId;
            levelBuying = id;
        }
    }

    /// <summary>
    /// Shows the scene-select grid and switches Escape to return to the menu. Refreshing unlocks is
    /// delayed half a second through an Invoke by name.
    /// </summary>
    public void WaitABit()
    {
        _sceneSelect.SetActive(true);
        isInSelectScene = true;
        Invoke("CheckForUnlock", 0.5f);

    }

    /// <summary>
    /// Shows the meter lower on screen when grinding is enabled, then marks buttons unlocked in two
    /// passes. The first pass covers purchased items, skipping "FirstLevel". The second covers
    /// grinding levels, where level i marks the button of entry i + 1, so _scenes needs at least
    /// one more entry than _levels.
    /// </summary>
    private void CheckForUnlock()
    {
        if(_grindingManager._enabled)
        {
            _amountMeter.ChangePosition(new Vector3(0.4f,-4.4f, 0.8f));
            _amountMeter.ShowMeter();
        }

        for (int i = 0; i < _scenes.Count; i++)
        {
            if (_scenes[i]._sceneVgItem != "FirstLevel"
                    && Sparrow.GetInstance() != null 
                    && Sparrow.GetInstance().VgGetItem(_scenes[i]._sceneVgItem).GetQuantity() > 0)
            {
                ScrollViewButton otherScript = _scenes[i]._sceneButton.GetComponent<ScrollViewButton>();
                otherScript.LevelUnlocked();
            }
        }

        for (int i = 0; i < _grindingManager._levels.Count; i++)
        {
            LGLevelData levelData = _grindingManager._levels[i];
            if(levelData.isUnlocked)
            {
                ScrollViewButton otherScript = _scenes[i + 1]._sceneButton.GetComponent<ScrollViewButton>();
                otherScript.LevelUnlocked();
            }
        }
    }

    /// <summary>
    /// Hides the menu, shows the loading screen and maps the scene name to a level, sending any
    /// unknown name to "StuntmanCity". It stops the ad reward from updating; ScoreManager turns
    /// that back on at the end screen. It moves the meter back to y -1.5, from the -4.4 set by
    /// CheckForUnlock, then loads the level asynchronously and stops all sound once the load
    /// finishes.
    /// </summary>
    private IEnumerator LoadLevel(string sceneName) 
    {
        Debug.Log("LoadLevel Function Started!");
        string levelToLoad = string.Empty;
        Singleton<ScreenManager>.Instance.HideShowMainMenu();
        LoadingScreen.Show();

	    switch (sceneName)
      	{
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

        if (_adReward != null)
        {
            _adReward._canUpdate = false;
        }
        _amountMeter.HideMeter();
        _amountMeter.ChangePosition(new Vector3(0.4f,-1.5f, 0.8f));

        Debug.Log("Start Loading the level: " + levelToLoad);
        AsyncOperation async = Application.LoadLevelAsync(levelToLoad);
        yield return async;
     	SoundManager.StopAllSound();
    }
}
