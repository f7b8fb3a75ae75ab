using UnityEngine;

public class LGGridButton : MonoBehaviour {
	[HideInInspector]
	public bool _pressed = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGridButtonUp() {
		// Nothing in this class resets the flag, so it stays true.
		_pressed = true;
	}
}
