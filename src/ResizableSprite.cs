/*
 * Each frame sets the object's vertical scale to currentValue divided by max, keeping x and z
 * unchanged.
 */
using UnityEngine;

public class ResizableSprite : MonoBehaviour 
{
	public float percentage;
	public float min;
	public float max;
	public float currentValue;
	public float diff;
	public float progress;
	public float imageHeight;
	
	public SpriteRenderer sp;
	
	// Use this for initialization
	void Start () 
	{
		sp = gameObject.GetComponent<SpriteRenderer>();
		
		diff = max - min;
		
		imageHeight = sp.sprite.bounds.size.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Example: currentValue 30 and max 60 give percentage 50 and y scale 0.5; min plays no
		// part in this ratio.
		percentage 		= (currentValue/max)*100.0f;
		progress 		= percentage/100.0f;
		
		Vector3 newScale 	= transform.localScale;
		newScale.y 			= progress;
	
		transform.localScale = newScale;
	}
}
