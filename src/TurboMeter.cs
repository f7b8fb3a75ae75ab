/*
 * Briefly widens this object and turboText on x and z by incrementFactor, then restores the scales
 * saved in Start half a second later.
 */
using UnityEngine;

public class TurboMeter : MonoBehaviour 
{
	public GameObject turboText;
	
	Vector3 startScale;
	Vector3 scale;
	
	Vector3 textStartScale;
	Vector3 textScale;
	
	public float incrementFactor = 1.5f;

	// Use this for initialization
	void Start () 
	{
		startScale = transform.localScale;
		textStartScale = turboText.transform.localScale;
	}
	
	public void MakeBigger()
	{
		scale = transform.localScale;
		scale.x = scale.x*incrementFactor;
		scale.z = scale.z*incrementFactor;
		
		transform.localScale = scale;
		
		textScale = turboText.transform.localScale;
		textScale.x = textScale.x*incrementFactor;
		textScale.z = textScale.z*incrementFactor;
	
		turboText.transform.localScale = textScale;
		
		// Calls inside that half second compound: two calls at 1.5 give 2.25 until the first
		// pending Reset restores the start scale.
		Invoke("Reset",0.5f);
	}
	
	void Reset()
	{
		transform.localScale = startScale;
		turboText.transform.localScale = textStartScale;
	}
}
