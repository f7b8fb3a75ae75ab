/*
 * Track widget that lets the user drag its child Knob (an LGSliderKnob) along its child Plane.
 * Each Update first recomputes the knob's local x limits so the whole knob stays over the plane.
 * It then runs a LIMBO/UP/DOWN state machine driven by flags from the OnMouse*O methods. While
 * held, it moves the knob to the pointer's world x as seen by UICamera. Hide toggles the collider,
 * the plane renderer and the knob together.
 */
using UnityEngine;

public class LGSlider : MonoBehaviour
{

    public bool _pressed;

    public Camera _camera;          // The camera that view's this widget

    private LGSliderKnob _knob;         // Knob component
    private GameObject _plane;          // The background plane of the slider
    private Renderer _knobPlane;        // The renderer of the knob plane

    private enum enSTATES                // Used for slider states
    {
        LIMBO,
        DOWN,
        UP
    }

    private enSTATES _state;            // Keeps the state of the slider

    private bool _down;
    private bool _up;
    private bool _leave;

    private bool _noPos = true;         // Used so the position is not considered the first time

    // Use this for initialization
    void Start()
    {
        _camera = GameObject.Find("UICamera").camera;
        _knob = transform.FindChild("Knob").gameObject.GetComponent<LGSliderKnob>();
        _plane = transform.FindChild( "Plane" ).gameObject;
        _knobPlane = _knob.transform.FindChild("Plane").renderer;
        _up = false;
        _down = false;
        _leave = false;
        _state = enSTATES.LIMBO;
        _pressed = false;
    }
    
    // Set the knobs limits
    private void SetMinMax()
    {
        if( _knob != null )
        {
            // Knob width is measured in slider-local space, and half of it is taken off each plane
            // edge. For example, a plane spanning -5 to 5 and a knob 1 wide give limits -4.5 and
            // 4.5.
            Vector3 knobFwd = transform.InverseTransformPoint( _knobPlane.bounds.max );
            Vector3 knobRev = transform.InverseTransformPoint( _knobPlane.bounds.min );
            _knob._maxX = transform.InverseTransformPoint(_plane.renderer.bounds.max).x - ( knobFwd.x - knobRev.x) / 2f;
            _knob._minX = transform.InverseTransformPoint(_plane.renderer.bounds.min).x + ( knobFwd.x - knobRev.x) / 2f;
        }
    }


    // Update is called once per frame
    void Update()
    {
        SetMinMax();
        switch( _state )
        {
            case enSTATES.LIMBO:
                // Waits for a knob, then sets it to 0 once; knob SetPercentage does not notify the
                // scroller.
                if( _knob != null )
                {
                    _knob.SetPercentage( 0f );
                    _state = enSTATES.UP;
                }
            break;
            
            case enSTATES.UP:
                if( _down )
                {
                    _noPos = true;
                    _down = false;
                    _state = enSTATES.DOWN;
                }
                else
                {
                    _up = false;
                    _leave = false;
                }
                break;
            
            case enSTATES.DOWN:
                if( _up || _leave )
                {
                    // Both release and leave return to UP; the next press sets _noPos again
                    // anyway.
                    if( _leave )
                    {
                        _noPos = true;
                    }
                    _up = false;
                    _leave = false;
                    _state = enSTATES.UP;
                }
                else
                {
                    Vector3 pos = Input.mousePosition;
                    // The first held frame is skipped, and the knob follows the pointer from the
                    // second frame.
                    if( _noPos )
                    {
                        _noPos = false;
                    }
                    else
                    {
                        pos = _camera.ScreenToWorldPoint( pos );
                        // The knob converts the world x to parent-local, clamps it and updates its
                        // scroller.
                        _knob.Position( pos.x );
                    }
                }
            break;
        }
    }
    
    private void OnMouseLeaveO()
    {
        _leave = true;
        _pressed = false;
    }

    /// <summary>
    /// Sets _down, which the UP state consumes on the next Update.
    /// </summary>
    private void OnMouseDownO()
    {
        _down = true;
        _pressed = true;
    }

    private void OnMouseUpO()
    {
        _up = true;
        _pressed = false;
    }


    public void Reset()
    {
        _down = false;
        _up = false;
        _leave = false;
        _pressed = false;
        _state = enSTATES.UP;
    }

    // Hides or shows the slider
    public void Hide( bool hide )
    {
        collider.enabled = !hide;
        if( _plane == null )
        {
            _plane = transform.FindChild( "Plane" ).gameObject;
        }
        _plane.renderer.enabled = !hide;
        if( _knob == null )
        {
            _knob = transform.FindChild( "Knob" ).gameObject.GetComponent< LGSliderKnob >();
        }
        _knob.Hide( hide );
    }

}  // LGSlider
