/*
 * Draggable knob whose local x stays within _minX.._maxX, limits that LGSlider writes each frame.
 * Position turns a world x into parent-local space, clamps it, and passes the inverted percentage
 * to an optional LGScroller. SetPercentage places the knob without notifying anyone, so the knob
 * and the scroller can drive each other without a loop. It runs its own UP/DOWN press state
 * machine.
 */
using UnityEngine;

public class LGSliderKnob : MonoBehaviour
{
    public bool _pressed;

    public Camera _camera;          // The camera that view's this widget
    public LGScroller _scroller;    // The scroller that this slider controls

    private enum enSTATES
    {
        DOWN,
        UP
    }

    private enSTATES _state;            // Keeps the state of the slider
    private bool _down;
    private bool _up;
    private bool _leave;

    public float _maxX;
    public float _minX;
    public float _posX;
    public float _percentage;
    

    private Renderer _renderer;
    private bool _noPos = true;         // Used so the position is not considered the first time
    private Vector3 _position = Vector3.zero;

    void Start()
    {
        _up = false;
        _down = false;
        _leave = false;
        _state = enSTATES.UP;
        _pressed = false;
        _camera= GameObject.Find( "UICamera" ).camera;
        _renderer = GetComponentInChildren< Renderer >();
    }

    
    // Update is called once per frame
    void Update()
    {
        // Starts in UP; a press moves it to DOWN, and the first held frame after that only clears
        // _noPos.
        switch( _state )
        {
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
                    if( _noPos )
                    {
                        _noPos = false;
                    }
                    else
                    {
                        pos = _camera.ScreenToWorldPoint( pos );
                        Position( pos.x );
                    }
                }
                break;
        }
        // Recomputed every frame from _posX, even when idle, so it follows limit changes.
        _percentage = ( _posX - _minX ) / ( _maxX - _minX );
    }

    public void SetPercentage( float percentage )
    {
        percentage = Mathf.Clamp( percentage, 0f, 1f );
        _percentage = percentage;
        // 0 puts the knob at _minX and 1 at _maxX in parent-local space.
        _posX = _percentage * ( _maxX - _minX ) + _minX;
        Vector3 pos = transform.localPosition;
        pos.x = _posX;
        transform.localPosition = pos;
    }

    public void Position( float x )
    {
        Vector3 pos = transform.localPosition;
        // Only x of _position is set; y and z stay zero, and only the x of the converted point is
        // used.
        _position.x = x;
        pos.x = transform.parent.InverseTransformPoint( _position ).x;
        pos.x = Mathf.Clamp( pos.x, _minX, _maxX );
        _posX = pos.x;
        transform.localPosition = pos;
        if( _scroller != null )
        {
            _percentage = ( _posX - _minX ) / ( _maxX - _minX );
            // Inverted, so the knob at _maxX sends 0 and puts the plane at the scroller's _minX.
            _scroller.SetPercentage( 1f - _percentage );
        }
    }

    /// <summary>
    /// Leave acts as a release in the DOWN state on the next Update.
    /// </summary>
    private void OnMouseLeaveO()
    {
        _leave = true;
        _pressed = false;
    }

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

    /// <summary>
    /// Drops pending input and forces UP.
    /// </summary>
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
        // The renderer is found lazily so Hide also works before Start has run.
        if( _renderer == null )
        {
            _renderer = GetComponentInChildren< Renderer >();
        }
        _renderer.enabled = !hide;
    }

}    // LGSliderKnob
