/*
 * Keeps one run's score in static fields so gameplay code can report events through static calls
 * without holding a reference. Awake copies Inspector settings and scene references into those
 * statics. Two seconds after Start, Update begins refreshing the on-screen score and multiplier
 * and checking for a perfect pickup and the level end. When LevelEnded has been called, EndScreen
 * starts once: it may offer sign-in or show an ad, fills the end-screen texts, computes the total,
 * counts coins into the grinding manager and submits the score. Reset clears the statics between
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour 
{
    private GameManager gameManager;
    public LGGrindingManager _coinManager;
    public LGAmountMeter _coinMeter;
    public GameObject highScore;
    public ScreenManager screenManager;
    public CarMotor carMotor;
    public TurboMeter turboMeter;
    public GameObject coinCollectParticle;
    public AdReward _adReward;
    public EndMenu endMenu;

	public TextMesh scoreTextMesh, highScoreTextMesh, multiplierTextMesh;
    public TextMesh endScoreTextMesh, endInAirTextMesh, endDistTraveledTextMesh, endMultiplierTextMesh, endTotalScoreTextMesh;
    /// <summary>
    /// Points awarded per event type. Awake copies them into static fields so the static methods
    /// can use them.
    /// </summary>
    public int scoreForInAir, scoreForPerfect, scoreForStunt, scoreForDistance, scoreForInAirDist;
    public int addTurboAmount;
    /// <summary>
    /// Static latch so the perfect-pickup bonus is given only once. Nothing in this class clears
    /// it.
    /// </summary>
    public static bool perfectOnce;
    private float scoreTest;
    private float addScoreTest = 1f;
    /// <summary>
    /// Collected and available pickups for the current level. A perfect pickup fires when the
    /// collected count reaches the maximum.
    /// </summary>
    public static int _currentCollected, _maxCollectibles;

    private static CarMotor _carMotor;
    private static ScreenManager _screenManager;
    private static TurboMeter _turboMeter;
    private static GameObject _coinParticle;
    private static LGAmountMeter _coinMeterStatic;

    private static int _score, _oldScore, _coins;
    public static float _totalScore;
    private static int _multiplier, _oldMultiplier;
    private static int _inAir;
    private static float _inAirTotal;
    private static int _perfect;
    private static float _perfectTotal;
    private static int _stunt;
    private static float _stuntTotal;
    private static int _scoreForInAir;
    private static int _scoreForPerfect;
    private static int _scoreForStunt;
    private static int _scoreForInAirDist;
    private static int _scoreForDistance;
    private static int _currentCollectedTotal;
    private static int _maxCollectiblesTotal;
    private static int _addTurboAmount;
    private static int _distanceTraveled;
    private static int _distanceInAir;
    /// <summary>
    /// Every static below persists across scene loads until Reset or the next Awake overwrites it.
    /// </summary>
    private static int _highScore;

    private static bool _levelEnded;
    private static bool _endDoOnce;
    private static bool _calcBegins;   
    private bool _enabled;

    /// <summary>
    /// Copies Inspector fields into statics. Reset later zeroes the point values and the turbo
    /// amount, so they hold Inspector values only until Reset runs or a new instance's Awake copies
    /// them again.
    /// </summary>
    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _adReward = GameObject.Find("Sparrow").GetComponent<AdReward>();
        _carMotor = carMotor;
        _screenManager = screenManager;
        _addTurboAmount = addTurboAmount;
        _turboMeter = turboMeter;
        _scoreForInAir = scoreForInAir;
        _scoreForStunt = scoreForStunt;
        _scoreForPerfect = scoreForPerfect;
        _scoreForDistance = scoreForDistance;
        _scoreForInAirDist = scoreForInAirDist;
        _coinParticle = coinCollectParticle;
    }

    private void Start()
    {
        if(GameObject.Find("CoinManager") != null)
        {
            _coinManager = GameObject.Find("CoinManager").GetComponent<LGGrindingManager>();
        }
            
        if(GameObject.Find("CoinMeter") != null)
        {
            _coinMeter = GameObject.Find("CoinMeter").GetComponent<LGAmountMeter>();
        }

        if(_coinMeter != null)
        {
            _coinMeter.HideMeter();
        }

        _coinMeterStatic = _coinMeter;

        // Delays UpdateScore and UpdateCollectibles by two seconds.
        Invoke("EnabledLater", 2.0f);
    }

    private void EnabledLater()
    {
        _enabled = true;
    }

    private void Update()
    {
        if(_enabled)
        {
            UpdateScore();
            UpdateCollectibles();
        }
    }

    private void UpdatePickUps()
    {
    }

    /// <summary>
    /// Rewrites the text only when a value changes. "00,0" pads to at least three digits and adds
    /// group separators, so 5 shows as 005 and 12345 as 12,345. The multiplier shows as two digits,
    /// so 7 appears as 07.
    /// </summary>
    private void UpdateScore()
    {
        if (_score != _oldScore)
        {
            scoreTextMesh.text = _score.ToString("00,0");
            _oldScore = _score;
        }

        if (_multiplier != _oldMultiplier)
        {
            multiplierTextMesh.text = _multiplier.ToString("00");
            _oldMultiplier = _multiplier;
        }
    }

    /// <summary>
    /// If _maxCollectibles is 0, the check 0 &gt;= 0 is true, so the perfect pickup fires as soon
    /// as updates start. _endDoOnce keeps EndScreen from starting twice for the same level end.
    /// </summary>
    private void UpdateCollectibles()
    {
        if (_currentCollected >= _maxCollectibles && !perfectOnce)
        {
            screenManager.Message("Perfect Pickup", 1);
            AddPerfect();
            perfectOnce = true;
        }

        if (_levelEnded && !_endDoOnce)
        {
            StartCoroutine(EndScreen());
            _endDoOnce = true;
        }
    }

    public static void Initialize()
    {
    }

    /// <summary>
    /// Adds this level's pickups to the run total without resetting _currentCollected.
    /// </summary>
    public static void LevelPassed()
    {
        _currentCollectedTotal += _currentCollected;
    }

    public static void LevelEnded()
    {
        _levelEnded = true;
        Debug.Log("LevelEnded: "+_levelEnded+" || EndDoOnce: "+_endDoOnce);
    }

    /// <summary>
    /// Each call also counts one coin, whatever the score value.
    /// </summary>
    public static void AddScore(int score)
    {
        _score += score;
        _coins++;
    }

    /// <summary>
    /// Every in-air event, stunt and perfect raises the multiplier by one. It starts at 0, so the
    /// final total is 0 unless at least one of these events happened.
    /// </summary>
    public static void AddInAir(int inAirDist)
    {
        _multiplier++;
        _inAir++;
        _distanceInAir += inAirDist;
    }

    public static void AddStunt()
    {
        _multiplier++;
        _stunt++;
        AddTurbo(_addTurboAmount);
    }

    public static void AddPerfect()
    {
        _multiplier++;
        _perfect++;
        AddTurbo(_addTurboAmount);
    }

    /// <summary>
    /// Spawns the effect at the car's position but with the rotation of the object passed in.
    /// </summary>
    public static void AddParticle(GameObject obj)
    {
        Vector3 pos = _carMotor.gameObject.transform.position;
        Instantiate(_coinParticle, pos, obj.transform.rotation);
    }

    public static void AddCollectibles()
    {
        _currentCollected++;
    }

    public static void AddCollectiblesTotal(int max)
    {
        _maxCollectiblesTotal += max;
    }

    /// <summary>
    /// Turbo is added only while below maxTurbo, and the result is not clamped: 95 plus 10 with a
    /// maximum of 100 gives 105.
    /// </summary>
    public static void AddTurbo(int amount)
    {
        if(_carMotor.t < _carMotor.maxTurbo)
        {
            _carMotor.t += amount;
        }
    }

    /// <summary>
    /// Clears every run static and re-locks score submission. It leaves perfectOnce,
    /// _currentCollected and _maxCollectibles unchanged.
    /// </summary>
    public static void Reset()
    {
        _levelEnded = false;
        _endDoOnce = false;
        _calcBegins = false;
        _score = 0;
        _coins = 0;
        _totalScore = 0.0f;
        _multiplier = 0;
        _inAir = 0;
        _inAirTotal = 0.0f;
        _perfect = 0;
        _perfectTotal = 0.0f;
        _stunt = 0;
        _stuntTotal = 0.0f;
        _scoreForInAir = 0;
        _scoreForPerfect = 0;
        _scoreForStunt = 0;
        _scoreForInAirDist = 0;
        _scoreForDistance = 0;
        _currentCollectedTotal = 0;
        _maxCollectiblesTotal = 0;
        _addTurboAmount = 0;
        _distanceTraveled = 0;
        _distanceInAir = 0;
        _highScore = 0;
        if(_coinMeterStatic != null) _coinMeterStatic.HideMeter();

        EndMenu.CanSubmit = false;

    }

    /// <summary>
    /// Static, so sign-in is offered at most once per app session.
    /// </summary>
    static int trySignIn = 1;

    /// <summary>
    /// Waits 1.3 s, then either offers sign-in on a first session or shows an ad if the game
    /// manager allows ads, never both. After another 0.7 s it switches to the end screen. The total
    /// is (score + inAir × scoreForInAir + distanceInAir × scoreForDistance) × multiplier. For
    /// example, 500 + 3 × 100 + 40 × 10 = 1200, and × 2 gives 2400.
    /// </summary>
    private IEnumerator EndScreen()
    {
        yield return new WaitForSeconds(1.3f);

        if (CoreX.CxApi.IsFirstSession() && trySignIn > 0 && !CoreX.CxApi.Play.IsSignedIn())
        {
            CoreX.CxApi.Play.SignIn();
            trySignIn--;
        }
        else if (gameManager.showAds)
        {
            CoreX.CxApi.Ads.ShowAd();
        }

        yield return new WaitForSeconds(0.7f);
        Singleton<ScreenManager>.Instance.Switching(ScreenManager.Menus.EndScreen);
        _calcBegins = true;
        _distanceTraveled = (int)CarMotor.distanceTraveled;
        endScoreTextMesh.text = _coins.ToString("00,0");
        endInAirTextMesh.text = _inAir.ToString();
        endDistTraveledTextMesh.text = _distanceTraveled.ToString()+" m";
        endMultiplierTextMesh.text = _multiplier.ToString();
        
        _totalScore += _score;
        _totalScore += _inAir * _scoreForInAir;
        _totalScore += _distanceInAir * _scoreForDistance;
        _totalScore *= _multiplier;

        if(Sparrow.GetInstance() != null)
        {
            Sparrow.GetInstance().TrackEvent("game_over", "level", ""+gameManager.currentLevel, "coins", _coins);
        }

        Debug.Log("SCOREMANAGER || _coinManager._enabled: "+(_coinManager != null && _coinManager._enabled));

        // Credits all coins to the grinding manager at once, then counts the displayed coins down
        // by one per wait of _addAmountSpeed × deltaTime seconds. The loop exits immediately when
        // there are no coins.
        if(_coinManager != null && _coinManager._enabled)
        {
            bool adding = false;
            _coinMeter.ShowMeter();

            if(_coinManager != null)
                _coinManager.AddAmount(_coins);

            adding = true;
            ParticleAlongPath.StartEffect();
            while(adding)
            {
                if(_coins > 0)
                {
                    _coins--;
                    endScoreTextMesh.text = _coins.ToString("00,0");
                    yield return new WaitForSeconds(_coinManager._addAmountSpeed * Time.deltaTime);
                }
                else if(_coins <= 0)
                {
                    adding = false;
                }
            }
        }

        if(_adReward != null)
             _adReward._canUpdate = true;

        endTotalScoreTextMesh.text = _totalScore.ToString("00,0");

        // Submission and the end-menu buttons are enabled only after the countdown, and the total
        // is sent as a long.
        EndMenu.CanSubmit = true;
        endMenu.CanUseButtons = true;
        Debug.Log("Can Use buttons: "+endMenu.CanUseButtons);
        highScore.SendMessage("SubmitScore", (long)_totalScore, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Waits `time` seconds, then raises _totalScore by bonus/10 per second each frame, refreshing
    /// the total text. It stops once the total reaches the total at start plus the bonus, or times
    /// the bonus when multiply is true, and then waits `time` again.
    /// </summary>
    private IEnumerator AddBonus(float bonus, bool multiply, float time)
    {
        bool adding = true;
        float totalScore = _totalScore;
        Debug.Log("TOTALSCORE: "+totalScore+" || _TOTALSCORE: "+_totalScore);
        Debug.Log("TOTAL: "+(totalScore + bonus));
        yield return new WaitForSeconds(time);

        while(adding)
        {
            if(multiply)
            {
                if(_totalScore < (totalScore * bonus))
                {
                    _totalScore += (bonus/10f) * Time.deltaTime;
                    Debug.Log("(bonus/10): " + (bonus/10f) +" || _totalScore: "+_totalScore+" || (totalscore * bonus): "+(totalScore + bonus)); 
                }
                else if(_totalScore >= (totalScore * bonus))
                {
                    _totalScore *= bonus;
                    adding = false;
                }
            }

            else
            {
                if(_totalScore < (totalScore + bonus))
                {
                    _totalScore += (bonus/10f) * Time.deltaTime;
                    Debug.Log("(bonus/10): " + (bonus/10f) +" || _totalScore: "+_totalScore+" || (totalscore + bonus): "+(totalScore + bonus)); 
                }
                else if(_totalScore >= (totalScore + bonus))
                {
                    _totalScore += bonus;
                    adding = false;
                }
            }
            endTotalScoreTextMesh.text = _totalScore.ToString("00,0");
            yield return null;
        }
        yield return new WaitForSeconds(time);
    }
}
