/*
 * Turns mouse presses and releases into SendMessage calls on the collider that the attached
 * camera's ray hits. A hit gets OnMouseDownO or OnMouseUpO only if its layer is in the camera's
 * culling mask and the pointer lies inside its viewport. A two-state machine pairs each press with
 * the next release; on release it sends OnMouseLeaveO to the pressed object unless the release
 * landed on it.
 */
using UnityEngine;


public class LGTouch : MonoBehaviour
{
	enum enSTATES
	{
		DOWN,
		UP
	}
	
	
	GameObject _lastTouched;
	enSTATES _state;
	
	private void  Start ()
	{
		_state = enSTATES.UP;
		_lastTouched = null;
	}
	
	
	bool _up;
	
	
	bool _down;
	
	
	private void  Update ()
	{
		if (Input.GetMouseButtonUp(0))
		{
			_up = true;
			GameObject target = null;
			// Needs a Camera on this game object.
			Ray ray = gameObject.camera.ScreenPointToRay(Input.mousePosition);
			Vector3 vpos = gameObject.camera.ScreenToViewportPoint(Input.mousePosition);
			
			
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit))
			{
				target = hit.transform.gameObject;
				// Example: an object on layer 3 passes only if bit 1<<3 = 8 is set in cullingMask.
				if ((gameObject.camera.cullingMask & (1 << target.layer)) != 0)
				{
					// Viewport coordinates 0 to 1 cover this camera's rectangle, so points outside
					// it are ignored.
					if (vpos.x >= 0.0f && vpos.y >= 0.0f && vpos.x <= 1.0f && vpos.y <= 1.0f)
					{
						target.SendMessage("OnMouseUpO", SendMessageOptions.DontRequireReceiver);
					}
				}
				
				if (_lastTouched == target)
				{
					_lastTouched = null;
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			_down = true;
			Ray ray = gameObject.camera.ScreenPointToRay(Input.mousePosition);
			Vector3 vpos = gameObject.camera.ScreenToViewportPoint(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit))
			{
				_lastTouched = hit.transform.gameObject;
				if ((gameObject.camera.cullingMask & (1 << _lastTouched.layer)) != 0)
				{
					if (vpos.x >= 0.0f && vpos.y >= 0.0f && vpos.x <= 1.0f && vpos.y <= 1.0f)
					{
						_lastTouched.SendMessage("OnMouseDownO", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
		
		switch (_state)
		{
			case enSTATES.UP	:
				if (_down)
				{
					_down = false;
					_up = false;
					_state = enSTATES.DOWN;
				}
				break;
			
			case enSTATES.DOWN :
				if (_up)
				{
					_up = false;
					_down = false;
					_state = enSTATES.UP;
					if (_lastTouched != null)
					{
						_lastTouched.SendMessage("OnMouseLeaveO", SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
		}
	}
}
