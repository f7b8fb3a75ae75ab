/*
 * Scrolls a content plane seen through a dedicated panel camera, following pointer drags and then
 * coasting to a stop. Each Update does three things in order. It fits the panel camera's viewport
 * rect to the on-screen bounds of _viewPort. It recomputes the plane's travel limits from that
 * camera's view size. It resizes the BoxCollider to match. It then advances a
 * LIMBO/UP/DOWN/DRAGGING/SLOW_DOWN state machine driven by the _down, _up and _leave flags that
 * the OnMouse*O methods set. Position clamps and applies every move and mirrors the x percentage
 * to an optional LGSliderKnob, which can drive the plane back through SetPercentage. Releasing
 * from DOWN, but not from DRAGGING, raycasts and sends OnGridButtonUp to the container under the
 * pointer.
 */
using UnityEngine;
using System.Collections.Generic;

public class LGScroller : MonoBehaviour
{
    /// <summary>
    /// Looked up by the name CoinManager in Start when that object exists; SetFocus reads its first
    /// two _levels entries.
    /// </summary>
    public LGGrindingManager _grindingManager;
    public List<float> _cellPos = new List<float>();

    [HideInInspector]
    public bool _pressed;
    public bool _lockY;
    public bool _lockX;
    /// <summary>
    /// World distance from the press point beyond which DOWN becomes DRAGGING; after that a release
    /// no longer counts as a button tap.
    /// </summary>
    public float _dragLength = 2f;

    /// <summary>
    /// While true, the next held frame records start points instead of moving; on release it sends
    /// the state straight to UP with no coasting.
    /// </summary>
    private bool _noPos = true;         // Used so the position is not considered the first time

    public LGSliderKnob _slider;        // The slider knob, if any, for this scroller

    public GameObject _plane;           // The plane where the contents will be scrolled
    /// <summary>
    /// Found as the child PanelCamera; its rect is rewritten every frame to match _viewPort.
    /// </summary>
    protected Camera _camera;           // The camera that views the contents
    /// <summary>
    /// Only used to project _viewPort bounds to screen pixels; nothing here assigns it.
    /// </summary>
    public Camera _mainCamera;          // The camera that views the contents
    private BoxCollider _collider;      // The collider that encompases the whole plane
    private LGGridView _grid;           // The grid

    public enum enSTATES
    {
        LIMBO,
        DOWN,
        UP,
        SLOW_DOWN,
        DRAGGING
    }

    public enSTATES _state;

    /// <summary>
    /// Set by the OnMouse*O methods and consumed and cleared by the state machine in Update.
    /// </summary>
    private bool _down;
    private bool _up;
    private bool _leave;

    /// <summary>
    /// Travel limits recomputed every frame by SetMinMaxValues; _posX and _posY hold the last
    /// clamped plane position.
    /// </summary>
    public float _maxX;
    public float _minX;
    public float _posX;
    public float _maxY;
    public float _minY;
    public float _posY;
    public float _percentage;

    /// <summary>
    /// After the first held frame this is the press point minus the plane position. For example, a
    /// press at x 3 with the plane at x 1 gives 2, so moving the pointer to x 5 puts the plane at
    /// 3.
    /// </summary>
    private Vector3 _startPoint;
    private Vector3 _dragStartPoint;
    /// <summary>
    /// Pointer world position from the previous held frame; the release speed is the difference
    /// from it.
    /// </summary>
    private Vector3 _slowStartPoint;
    
    /// <summary>
    /// Speed lost per second while coasting; the multiplier scales the last frame's pointer
    /// movement into the starting coast speed.
    /// </summary>
    public float _slowDrag = 50f;
    public float _slowDragSpeedMultiplier = 2f;
    private float _slowSpeedX;
    private float _slowSpeedY;
    private int _slowSpeedDirectionX;
    private int _slowSpeedDirectionY;
    private bool _slowXDone;
    private bool _slowYDone;
    private float _swipeTime;
    private float _swipeTimeout = .1f;
    public GameObject _viewPort;

    public LGGridContainer[]            _containers;
    private Vector3                     _collisionSize = new Vector3( 0f, 0f, 0f );
    private Rect                        _cameraRect = new Rect( 0f, 0f, 0f, 0f );
    private Vector3                     _cameraWorldSizeX = new Vector3(0f, 0f, 0f);
    private Vector3                     _cameraWorldSizeY = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Origin is the top-left corner (min x, max y) of _viewPort bounds and extents the
    /// bottom-right (max x, min y).
    /// </summary>
    private Vector3                     _viewPortWorldOrigin;
    private Vector3                     _viewPortWorldExtents;
    /// <summary>
    /// Makes SetFocus run only on the first Position call, which happens in the LIMBO state.
    /// </summary>
    private bool doOnce;

    void Start()
    {
        _up = false;
        _down = false;
        _leave = false;
        _state = enSTATES.LIMBO;
        _pressed = false;

        doOnce = false;
        _collider = GetComponent<BoxCollider>();
        _camera = transform.FindChild("PanelCamera").gameObject.camera;
        _grid = GetComponent< LGGridView >();

        if (GameObject.Find("CoinManager") != null)
        {
            _grindingManager = GameObject.Find("CoinManager").GetComponent<LGGrindingManager>();
        }

    }


    void Update()
    {
        // Order matters: SetMinMaxValues reads _camera.rect, so the rect must be updated first.
        SizeCameraToViewPort();
        SetMinMaxValues();
        SizeCollider();
        switch( _state )
        {
            case enSTATES.LIMBO:
                // Starts the plane at one end; this first Position call also triggers SetFocus,
                // which may move x again.
                Position( _maxX, _minY );
                _state = enSTATES.UP;
            break;

            case enSTATES.UP:
                // Without a press, stale up and leave flags are cleared so they cannot end the
                // next press at once.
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
                // A release before any movement frame goes straight to UP; otherwise the last
                // frame's delta becomes the coast speed.
                if( _up || _leave )
                {
                    if(_noPos)
                    {
                        _state = enSTATES.UP;
                    }
                    else
                    {
                        _noPos = true;
                        Vector3 pos = _camera.ScreenToWorldPoint( Input.mousePosition );
                        // X is previous minus current and Y is current minus previous, because
                        // SLOW_DOWN applies _posX - speedX and _posY + speedY; both keep the drag
                        // direction. For example, previous x 2.0, current 2.5 and multiplier 2
                        // give -1, so the plane keeps moving +x.
                        _slowSpeedX = ( _slowStartPoint.x - pos.x ) * _slowDragSpeedMultiplier;
                        _slowSpeedY = ( pos.y - _slowStartPoint.y ) * _slowDragSpeedMultiplier;
                        // A speed of exactly zero gets direction -1, and SlowDown then marks that
                        // axis done on its first call.
                        _slowSpeedDirectionX = _slowSpeedX > 0f ? 1 : -1;
                        _slowSpeedDirectionY = _slowSpeedY > 0f ? 1 : -1;
                        _slowXDone = false;
                        _slowYDone = false;
                        _state = enSTATES.SLOW_DOWN;
                    }
                    _up = false;
                    _leave = false;
                    // Only a release from DOWN reaches here, so a short press acts as a tap on the
                    // container under the pointer.
                    SendUpToContainers();
                }
                else
                {
                    Vector3 pos = Input.mousePosition;
                    // The first held frame only records start points and the time; movement starts
                    // on the next frame.
                    if( _noPos )
                    {
                        _noPos = false;
                        _startPoint = _camera.ScreenToWorldPoint( pos );
                        _dragStartPoint = _startPoint;
                        _slowStartPoint = _startPoint;
                        _swipeTime = Time.timeSinceLevelLoad + _swipeTimeout;
                        _startPoint -= _plane.transform.position;
                    }
                    else
                    {
                        pos = _camera.ScreenToWorldPoint( pos );
                        _slowStartPoint = pos;
                        // Subtracting the stored offset keeps the grabbed point under the pointer.
                        Position( pos.x - _startPoint.x, pos.y - _startPoint.y );
                        if( Vector3.Distance( pos, _dragStartPoint ) > _dragLength )
                        {
                            Debug.Log( "GOne dragging!" );
                            _state = enSTATES.DRAGGING;
                        }
                    }
                }
            break;

            // Same release and tracking logic as DOWN, but there is no tap message and no drag
            // threshold.
            case enSTATES.DRAGGING:
                if( _up || _leave )
                {
                    if(_noPos)
                    {
                        _state = enSTATES.UP;
                    }
                    else
                    {
                        _noPos = true;
                        Vector3 pos = _camera.ScreenToWorldPoint( Input.mousePosition );
                        _slowSpeedX = ( _slowStartPoint.x - pos.x ) * _slowDragSpeedMultiplier;
                        _slowSpeedY = ( pos.y - _slowStartPoint.y ) * _slowDragSpeedMultiplier;
                        _slowSpeedDirectionX = _slowSpeedX > 0f ? 1 : -1;
                        _slowSpeedDirectionY = _slowSpeedY > 0f ? 1 : -1;
                        _slowXDone = false;
                        _slowYDone = false;
                        _state = enSTATES.SLOW_DOWN;
                    }
                    _up = false;
                    _leave = false;
                }
                else
                {
                    Vector3 pos = Input.mousePosition;
                    if( _noPos )
                    {
                        _noPos = false;
                        _startPoint = _camera.ScreenToWorldPoint( pos );
                        _slowStartPoint = _startPoint;
                        _swipeTime = Time.timeSinceLevelLoad + _swipeTimeout;
                        _startPoint -= _plane.transform.position;
                    }
                    else
                    {
                        pos = _camera.ScreenToWorldPoint( pos );
                        _slowStartPoint = pos;
                        Position( pos.x - _startPoint.x, pos.y - _startPoint.y );
                        
                    }
                }
                break;

            case enSTATES.SLOW_DOWN:
                // _down is not cleared here, so a press that interrupts coasting is picked up by
                // the UP state on the next frame.
                if( SlowDown() || _down )
                {
                    _state = enSTATES.UP;
                }
                else
                {
                    // The speed is applied as a distance per frame; SlowDown reduces it by time.
                    Position( _posX - _slowSpeedX, _posY + _slowSpeedY );
                }
            break;

        }
    }

    /// <summary>
    /// Overrides the plane x with one of three fixed values based on the unlock flags of levels 0
    /// and 1. The new x is not clamped and _posX is not updated. _levels must have at least two
    /// entries.
    /// </summary>
    private void SetFocus()
    {
        if( _grindingManager == null )
        {
            return;
        }

        Vector3 pos;
        if( !_grindingManager._levels[ 0 ].isUnlocked && !_grindingManager._levels[ 1 ].isUnlocked )
        {
            pos = _plane.transform.position;
            pos.x = 7.5f;
            _plane.transform.position = pos;
        }

        if( _grindingManager._levels[ 0 ].isUnlocked && !_grindingManager._levels[ 1 ].isUnlocked )
        {
            pos = _plane.transform.position;
            pos.x = .5f;
            _plane.transform.position = pos;
        }

        // Checked last, so it wins whenever level 1 is unlocked, whatever level 0 is.
        if( _grindingManager._levels[ 1 ].isUnlocked )
        {
            pos = _plane.transform.position;
            pos.x = -7.5f;
            _plane.transform.position = pos;
        }
    }


    /// <summary>
    /// Maps 0 to _minX and 1 to _maxX; for example, limits -10 and 10 with 0.25 give -5. It leaves
    /// y alone and does not notify the slider, so a knob calling it does not cause a call back.
    /// </summary>
    public void SetPercentage( float percentage )
    {
        percentage = Mathf.Clamp( percentage, 0f, 1f );
        _percentage = percentage;
        _posX = _percentage * ( _maxX - _minX ) + _minX;
        Vector3 pos = _plane.transform.position;
        pos.x = _posX;
        _plane.transform.position = pos;
    }

    private void Position( float x, float y )
    {
        Vector3 pos = _plane.transform.position;
        // A locked axis keeps its current value, but both axes are still clamped to the limits.
        if( !_lockX )
        {
            pos.x = x;
        }
        if( !_lockY )
        {
            pos.y = y;
        }
        pos.x = Mathf.Clamp( pos.x, _minX, _maxX );
        pos.y = Mathf.Clamp( pos.y, _minY, _maxY );
        _posX = pos.x;
        _posY = pos.y;
        _plane.transform.position = pos;
        if( _slider != null )
        {
            // The slider gets the inverse, so the plane at _maxX puts the knob at 0.
            _percentage = ( _posX - _minX ) / ( _maxX - _minX );
            _slider.SetPercentage( 1f - _percentage );
        }

        if( !doOnce )
        {
            SetFocus();
            doOnce = true;
        }

    }

    /// <summary>
    /// Ends any press: DOWN or DRAGGING treat leave like a release on the next Update.
    /// </summary>
    private void OnMouseLeaveO()
    {
        _leave = true;
        _pressed = false;
    }

    private void OnMouseDownO()
    {
        _down = true;
    }

    /// <summary>
    /// Sets the release flag that DOWN and DRAGGING consume; it also sets _pressed to true.
    /// </summary>
    private void OnMouseUpO()
    {
        Debug.Log( "Mouse Up O " );
        _up = true;
        
        _pressed = true;
    }


    /// <summary>
    /// Drops pending input and any coasting by forcing UP; _noPos is left as it is.
    /// </summary>
    public void Reset()
    {
        _down = false;
        _up = false;
        _leave = false;
        _pressed = false;
        _state = enSTATES.UP;
        Debug.Log( "RESETTT!" );
    }


    /// <summary>
    /// Width and height are the world spans between screen points (0,0) and the camera's pixel
    /// size, so the collider follows the viewport set earlier in the same frame.
    /// </summary>
    private void SizeCollider()
    {
        Vector3 leftTop = _camera.ScreenToWorldPoint( Vector3.zero );
        Vector3 rightBottom = _camera.ScreenToWorldPoint( new Vector3( _camera.pixelWidth, _camera.pixelHeight, 0 ) );
        _collisionSize.x = rightBottom.x - leftTop.x;
        _collisionSize.y = rightBottom.y - leftTop.y;
        _collisionSize.z = 500f;        // Enough depth to encompass any container distance
        _collider.size = _collisionSize;
    }    // SizeCollider


    /// <summary>
    /// Projects _viewPort to screen pixels and turns that into a normalized camera rect with a
    /// bottom-left origin. For example, pixels x 100 to 500 and y 200 to 400 on a 1000x800 screen
    /// give a rect of (0.1, 0.25, 0.4, 0.25).
    /// </summary>
    private void SizeCameraToViewPort()
    {
         float w, h;
        Vector3 xy, wh;

        Bounds carasoleBounds = _viewPort.renderer.bounds;
        _viewPortWorldOrigin.x = carasoleBounds.min.x;
        _viewPortWorldOrigin.y = carasoleBounds.max.y;
        _viewPortWorldOrigin.z = 0;

        _viewPortWorldExtents.x = carasoleBounds.max.x;
        _viewPortWorldExtents.y = carasoleBounds.min.y;
        _viewPortWorldExtents.z = 0;

        xy = _mainCamera.WorldToScreenPoint(_viewPortWorldOrigin);
        wh = _mainCamera.WorldToScreenPoint(_viewPortWorldExtents);
        w = ((wh.x - xy.x) / Screen.width);
        h = ((xy.y - wh.y) / Screen.height);

        _cameraRect.Set(xy.x / Screen.width, wh.y / Screen.height, w, h);

        _camera.rect = _cameraRect;
    }


    /// <summary>
    /// margin and marginY are the world width and height that the panel camera's pixel area covers.
    /// The plane may travel until its edge meets the view edge. For example, camera x 0, plane
    /// width 30 and view width 10 give a max of 10 and a min of -10.
    /// </summary>
    private void SetMinMaxValues()
    {
        float margin, marginY;
        Vector3 marginWorldSizeX, marginWorldSizeY;
        Vector3 leftTop = _camera.ScreenToWorldPoint(Vector3.zero);

        _cameraWorldSizeX.x = Screen.width * _camera.rect.width;
        _cameraWorldSizeX.y = 0;
        _cameraWorldSizeX.z = 0;

        _cameraWorldSizeY.x = 0;
        _cameraWorldSizeY.y = Screen.height * _camera.rect.height;
        _cameraWorldSizeY.z = 0;

        marginWorldSizeX = _camera.ScreenToWorldPoint(_cameraWorldSizeX);
        marginWorldSizeY = _camera.ScreenToWorldPoint(_cameraWorldSizeY);
        margin = Vector3.Distance(leftTop, marginWorldSizeX);
        marginY = Vector3.Distance(leftTop, marginWorldSizeY);

        _maxX = _camera.transform.position.x + _plane.renderer.bounds.size.x / 2f - ( margin / 2f );
        _minX = _camera.transform.position.x - _plane.renderer.bounds.size.x / 2 + ( margin / 2f );
        _maxY = _camera.transform.position.y + _plane.renderer.bounds.size.y / 2f - ( marginY / 2f );
        _minY = _camera.transform.position.y - _plane.renderer.bounds.size.y / 2 + ( marginY / 2f );

    }    // SetMinMaxValues


    // Makes the grid slow down gradually
    private bool SlowDown()
    {
        // Each axis moves toward zero by _slowDrag times deltaTime without crossing it, and is
        // marked done on the call after it reaches zero. For example, speed -1 with drag 50 and dt
        // 0.02 becomes 0, and the next call sets the done flag. The method returns true once each
        // axis is done or locked.
        if( _slowSpeedDirectionX < 0 )
        {
            if( _slowSpeedX < 0f )
            {
                _slowSpeedX = Mathf.Min( 0f, _slowSpeedX + _slowDrag * Time.deltaTime );
            }
            else
            {
                _slowXDone = true;
            }
        }
        else
        {
            if( _slowSpeedX > 0f )
            {
                _slowSpeedX = Mathf.Max( 0f, _slowSpeedX - _slowDrag * Time.deltaTime );
            }
            else
            {
                _slowXDone = true;
            }
        }

        if( _slowSpeedDirectionY < 0 )
        {
            if( _slowSpeedY < 0f )
            {
                _slowSpeedY = Mathf.Min( 0f, _slowSpeedY + _slowDrag * Time.deltaTime );
            }
            else
            {
                _slowYDone = true;
            }
        }
        else
        {
            if( _slowSpeedY > 0f )
            {
                _slowSpeedY = Mathf.Max( 0f, _slowSpeedY - _slowDrag * Time.deltaTime );
            }
            else
            {
                _slowYDone = true;
            }
        }

        return (_slowYDone || _lockY) && (_slowXDone || _lockX );
    }      // SlowDown


    // Sends the mouse up message to the container that was on top
    private void SendUpToContainers()
    {
        // Casts from the panel camera through the pointer against only the grid's _containerLayer,
        // out to 2000 units; _grid comes from an LGGridView on the same object.
        Ray ray;
        RaycastHit hit;
        GameObject container = null;

        _containers = GetComponentsInChildren<LGGridContainer>();
        ray = _camera.ScreenPointToRay(Input.mousePosition);

        hit = new RaycastHit();
        if( Physics.Raycast( ray, out hit, 2000f, 1 << _grid._containerLayer ) )
        {
            container = hit.transform.gameObject;

            // if container has camera that does not see it skip
            Vector3 mousePos = _camera.ScreenToViewportPoint(Input.mousePosition);
            // The ray is cast even when the pointer lies outside this camera's rect, so the
            // message is sent only if the camera renders the hit layer and the pointer is inside
            // its viewport (0 to 1 on both axes).
            if ((_camera.cullingMask & (1 << container.layer)) != 0 &&
                    mousePos.x >= 0 && mousePos.y >= 0 && mousePos.x <= 1 && mousePos.y <= 1)
            {
                container.SendMessage( "OnGridButtonUp", SendMessageOptions.DontRequireReceiver);
            }
        }

    }    // SendUpToContainers
}
