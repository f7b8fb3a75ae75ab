/*
 * Sets the level's current chunk to this object's parent Chunk when a collider enters the trigger
 * with the car object's position inside that collider's bounds.
 */
using UnityEngine;

public class CheckForColliding : MonoBehaviour 
{
	public GameObject target;
	public LevelManager levelManager;
	public Chunk parent;

	// Use this for initialization
	void Start () 
	{
		target 				= GameObject.Find("stunt_car_loose");
		levelManager 		= GameObject.Find("LevelManager").GetComponent<LevelManager>();
		// Needs a parent transform; parent is null if that parent has no Chunk.
		parent 				= transform.parent.gameObject.GetComponent<Chunk>();
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider != null && target != null)
		{
			if (collider.bounds.Contains(target.transform.position))
			{
				levelManager.CurrentChunk = parent;
			}
		}
	}
}
