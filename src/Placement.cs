/*
 * Places the object at the menu camera's viewport point viewPos, whose z is the distance from the
 * camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Placement : MonoBehaviour 
{
	public Vector3 viewPos;
	public Camera cam;
	
	void Awake()
	{
		cam = GameObject.Find("Menu Camera").GetComponent<Camera>();
	}
	// Use this for initialization
	void Start () 
	{
		transform.position = cam.ViewportToWorldPoint(viewPos);
	}
}
