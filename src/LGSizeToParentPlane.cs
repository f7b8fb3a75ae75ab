using UnityEngine;

// Sizes and frames the renderers content to the renderers parent renderer
// It's required that the object has a parent container and a renderer 
public class LGSizeToParentPlane : MonoBehaviour
{
    /// <summary>
    /// The component runs every frame, so it keeps fitting as the parent changes.
    /// </summary>
    private float _parentWidth;         // The width of the renderer of the parent
    private float _parentHeight;        // The height of the renderer of the parent
    private float _width;             // The width of the content renderer
    private float _height;            // The heitht of the renderer

    public float _margin = 0.1f;        // A margin to account for when resizing

    private Renderer _renderer;           // The content render

    // Use this for initialization
    void Start()
    {
        Size();
    }

    // Update is called once per frame
    void Update()
    {
        Size();
    }

    void Initialize()
    {
    }

    // Make it fit the size of the parent
    private void Size()
    {
        // First make sure we have access to the renderer of this object
        if( _renderer == null ) 
        {
            // The renderer is looked up once; children are the fallback when the object has none.
            if( gameObject.renderer == null )
            {
                _renderer = GetComponentInChildren< Renderer >();
            }
            else
            {
                _renderer = gameObject.renderer;
            }
        }

        // Get the size of the renderers
        float scale;
        Vector3 parentSize = transform.parent.renderer.bounds.size;
        Vector3 contentSize = _renderer.bounds.size;
        
        _parentWidth = parentSize.x;
        _parentHeight = parentSize.y;

        // First resize the size of the container
        scale = _parentWidth / contentSize.x;
        // This is the same aspect-preserving fit as in LGGridView: width first, then height.
        if(scale * contentSize.y > _parentHeight)
        {
            scale = _parentHeight /
                contentSize.y;
        }

        // Scaling against the current bounds gives the parent size times (1 - _margin) each frame,
        // without compounding.
        transform.localScale = transform.localScale * scale * ( 1f - _margin );

        Vector3 pos = transform.parent.position;
        // The object is moved to the parent first, so the bounds centre is measured from there
        // before the renderer's centre is put on the parent's position.
        transform.position = pos;
        pos.x -= ( _renderer.bounds.center.x - transform.parent.position.x );
        pos.y -= ( _renderer.bounds.center.y - transform.parent.position.y );
        transform.position = pos;
    }    // Size

}
