/*
 * Turns mouse and touch input into car motor calls and menu switches each frame. Mouse presses
 * raycast the pause button and pedal through the menu camera, shrinking them to 90% when useEffect
 * is on; releasing over the pause button, or pressing Escape outside MainMenu, switches to the
 * menu. Touches only drive the turbo pedal, through the turbo flag. With no touches, every frame
 * releases ride and turbo and restores both pedal scales.
 */
using UnityEngine;

public class HUD : MonoBehaviour 
{
	public bool useEffect;
	public GameObject pauzeButton;
	public GameObject pedal;
	public GameObject turboPedal;
	
	RaycastHit hit;
	Camera menuCamera;
	Vector3 startScale;
	
	bool turbo;
	
	/// <summary>
	/// -1 means no finger is tracked; Reset restores it.
	/// </summary>
	int lastFingerId = -1;
	
	GameObject player;
	CarMotor motor;
	
	bool touchTurbo;
	bool touchPedal;
	
	/// <summary>
	/// Pedal scales taken in Start, so a press sets exactly 90% of them and a release restores them
	/// instead of scaling the current size.
	/// </summary>
	Vector3 _pedalStartSc;
	Vector3 _turboPedalStartSc;
	
	// Use this for initialization
	void Start () 
	{
		menuCamera = GameObject.Find("Menu Camera").GetComponent<Camera>();
		
		player = GameObject.Find("stunt_car_loose");
		motor = player.GetComponent<CarMotor>();
		
		_pedalStartSc = pedal.transform.localScale;
		_turboPedalStartSc = turboPedal.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () 
	{ 
		if (Input.GetKey(KeyCode.Escape))
		{
			if(Application.loadedLevelName != "MainMenu")
			{
				Singleton<ScreenManager>.Instance.Switching(ScreenManager.Menus.Menu);
			}
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			if (pauzeButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect)
				{
					startScale = pauzeButton.transform.localScale;
					pauzeButton.transform.localScale = startScale*0.9f;
				}
			}
			
			
			if (pedal.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
					if (useEffect)
					{
						pedal.transform.localScale = _pedalStartSc * 0.9f;
					}
				
				motor.OnRidePress();
			}
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			if (pauzeButton.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect)
				{
				}
				
				Singleton<ScreenManager>.Instance.Switching(ScreenManager.Menus.Menu);
			}
			
			if (pedal.collider.Raycast(menuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (useEffect)
				{
					pedal.transform.localScale = _pedalStartSc;
				}
				
				motor.OnRideRelease();
			}
		}
		
		// turbo, set by a touch on an earlier frame, keeps OnTurboPress firing every frame until a
		// touch clears it.
		if (turbo)
		{
			motor.OnTurboPress();
		}
		
		RaycastHit touchHit = new RaycastHit();
		// Zero touches covers both a lifted finger and mouse-only input.
		int i = Input.touchCount;
		if (i == 0)
		{
			Reset();
			motor.OnRideRelease();
			turbo = false;
			
			pedal.transform.localScale = _pedalStartSc;
			turboPedal.transform.localScale = _turboPedalStartSc;
		}
		else 
		{
			for (int j = 0; j < i; j++)
			{
				Touch t = Input.GetTouch(j);
				// This reassigns lastFingerId to each touch in turn, so the check below holds for
				// every touch in the loop.
				if (lastFingerId == -1 || lastFingerId != t.fingerId)
				{
					lastFingerId = t.fingerId;
				}
				
				if (lastFingerId == t.fingerId)
				{
					if (t.phase == TouchPhase.Began)
					{
						Ray r = menuCamera.ScreenPointToRay(t.position);
						// Example: a Began touch on the turbo pedal sets turbo, shrinks it and
						// plays the turbo sound once.
						if (turboPedal.collider.Raycast(r, out touchHit, Mathf.Infinity))
						{
							if (useEffect)
							{
								turboPedal.transform.localScale = _turboPedalStartSc * 0.9f;
							}
							
							turbo = true;
							SoundManager.PlaySoundOnce("turbo");
						}
						else if (!turboPedal.collider.Raycast(r, out touchHit, Mathf.Infinity))
						{
							if (useEffect)
							{

							}
							turbo = false;
							motor.OnTurboRelease();
							
						}
					}
					// Ending or cancelling a touch releases turbo and restores the turbo pedal's
					// scale.
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					{
						Reset();
						turbo = false;
						motor.OnTurboRelease();
						
						turboPedal.transform.localScale = _turboPedalStartSc;
						
					}
				}				
			}
		}
	}
	
	/// <summary>
	/// Clears the tracked finger; runs when a touch ends or none remain.
	/// </summary>
	void Reset()
	{
		lastFingerId = -1;
	}
}
