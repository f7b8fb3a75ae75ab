using UnityEngine;

public class LGGridView : MonoBehaviour
{
    public MainMenu _mainMenu;
    public NewMainMenu _newMainMenu;
    public GameObject _itemContainer;
    public GameObject[] _prefabs;
    public GameObject _verticalDivider;
    public float _dividerHeightMargin = 0.1f;
    public float _dividerWidth;
    public float _margin = 0.1f;

    public int _itemsPerLine = 3;
    public int _lines = 2;
    public float _cellWidth = 40f;
    public float _cellHeight = 40f;
    public float _cellDistanceToPanel = 50f;

    public int _containerLayer = -1;   // The layer of the grid elements

    private GameObject _backPanel;      // The panel where the grid is scalated to fill 
    private GameObject[] _cells;        // The grid cells
    private GameObject[] _items;        // The contents of the grid cells
    private Renderer[] _itemRenderers;  // The renderers of the cells
    private GameObject[] _dividers;     // All the dividers
    private Renderer[] _dividerRenderers;// The renderers of all dividers

    private float _panelWidth;          // The size of the back panel
    private float _panelHeight;         // The size of the back panel

    private int _layer;					// The original layer of gameobject

    private enum enSTATES
    {
        LIMBO,
        INITIALIZED
    }

    private enSTATES _state;

    void Start()
    {
        _layer = gameObject.layer;
        // A value of -1 means the grid elements use this object's own layer.
        if( _containerLayer == -1 )
        {
            _containerLayer = _layer;
        }
        _mainMenu = GameObject.Find( "MainMenu" ).GetComponent<MainMenu>();
        _newMainMenu = GameObject.Find("MainMenu").GetComponent<NewMainMenu>();
    }

    /// <summary>
    /// Building on the first Update rather than in Start means Start has already looked up
    /// _newMainMenu, which Initialize writes to. After that, cells are repositioned every frame so
    /// that panel moves and resizes are followed.
    /// </summary>
    void Update()
    {
        switch( _state )
        {
            case enSTATES.LIMBO:
                Initialize();
                PositionCells();
                _state = enSTATES.INITIALIZED;
            break;

            case enSTATES.INITIALIZED:
                PositionCells();
            break;
        }
    }

    // Creates the grid
    private void Initialize()
    {
        // Create the cells
        _cells = new GameObject[ _prefabs.Length ];
        // Create the containers
        _items = new GameObject[ _prefabs.Length ];
        // Items and renderers are indexed like _prefabs, so a null prefab leaves null entries in
        // both arrays.
        _itemRenderers = new Renderer[ _prefabs.Length ];

        // If is a single line, take the count of prefabs.
        if( _itemsPerLine == -1 )
        {
            _itemsPerLine = _prefabs.Length;
            _lines = 1;
        }

        // The panel must be found before SetSizes, because SetSizes reads its renderer bounds.
        // SetSizes in turn sets _cellWidth, which the loop below uses.
        _backPanel = transform.FindChild( "BackPanel" ).gameObject;
        SetSizes();

        int i;

        Vector3 cellPos = _backPanel.transform.position;
        // Create all cells 
        for( i = 0; i < _prefabs.Length; i++ )
        {
            // The index is zero-padded, so cell 7 is named "Cell_0007".
            _cells[i] = new GameObject( "Cell_" + i.ToString("0000") );
            _cells[i].layer = _containerLayer;

            _cells[i].transform.position = cellPos;
            _cells[i].transform.rotation = _backPanel.transform.rotation;
            _cells[i].transform.parent = transform;

            Vector3 containerPos;

            // If a container is not set, use the prefabs
            if( _itemContainer == null )
            {
                // If there is a prefab in the cell, put it in the container
                if( _prefabs[i] != null )
                {
                    // Without a container the prefab itself is the item. _newMainMenu._scenes
                    // needs an entry at every index that has a prefab.
                    _items[ i ] = Instantiate( _prefabs[ i ], cellPos, _prefabs[i].transform.rotation ) as GameObject;
                    _items[i].transform.parent = _cells[ i ].transform;

                    // Keep a reference to the scene button
					_newMainMenu._scenes[i]._sceneButton = _items[i];
                }
                else
                {
                    // A null prefab leaves an empty cell; PositionCells skips null items.
                    _items[ i ] = null;
                }
            }
            // If not, create a container and put the prefabs in it
            else
            {
                // With a container, every cell gets one, even where the prefab is null. The
                // container prefab must have a child named "Container"; LGSizeToParentPlane fits
                // the prefab to that child's renderer.
                _items[i] = Instantiate( _itemContainer, cellPos, _itemContainer.transform.rotation ) as GameObject;
                _items[i].transform.parent = _cells[i].transform;

                if( _prefabs[ i ] != null )
                {
                    GameObject container = Instantiate( _prefabs[ i ], cellPos, _prefabs[i].transform.rotation ) as GameObject;
                    container.transform.parent = _items[ i ].transform.FindChild( "Container" );
                    container.AddComponent< LGSizeToParentPlane >();
                }
            }

            if( _items[i] != null )
            {
                // Put it and it's container at the container layer
                _items[i].layer = _containerLayer;

                // Store all renderes
                if( _items[ i ].renderer != null )
                {
                    _itemRenderers[ i ] = _items[ i ].renderer;
                }
                else
                {
                    _itemRenderers[ i ] = _items[ i ].transform.FindChild( "Background" ).gameObject.renderer;
                }

                // And put all it's childs on the same layer
                Transform[] objects = _items[ i ].GetComponentsInChildren<Transform>();
                // GetComponentsInChildren includes the root, so the whole item hierarchy ends up
                // on the container layer.
                foreach( Transform t in objects )
                {
                    t.gameObject.layer = _containerLayer;
                }
            }

            // Position the cell
            containerPos = cellPos;
            // This only spreads the cells roughly along x; PositionCells overwrites it on the same
            // frame.
            containerPos.x += _cellWidth * i;
            _cells[ i ].transform.position = containerPos;
        }
    }

    // Creates the vertical dividers and computes the cell sizes
    private void SetSizes()
    {
        // If is a single line, take the count of prefabs.
        if( _itemsPerLine == -1 )
        {
            _itemsPerLine = _prefabs.Length;
            _lines = 1;
        }

        // Dividers only go between items in a row. For example, 3 per line and 2 lines give
        // (3-1)*2 = 4.
        int dividersCount = ( _itemsPerLine - 1 ) * _lines;

        if( _verticalDivider != null )
        {
            // Dividers are rebuilt only when the count changes, so calling this every frame does
            // not reallocate them.
            if( _dividers == null || _dividers.Length != dividersCount )
            {
                if( _dividers != null )
                {
                    foreach( GameObject d in _dividers )
                    {
                        if( d != null )
                        {
                            Destroy( d );
                        }
                    }
                }

                if( dividersCount > 0 )
                {
                    _dividers = new GameObject[ dividersCount ];
                    _dividerRenderers = new Renderer[ _dividers.Length ];
                    for( int i = 0; i < _dividers.Length; i++ )
                    {
                        _dividers[i] = Instantiate( _verticalDivider ) as GameObject;
                        _dividers[i].transform.parent = gameObject.transform;
                        // Dividers stay on this object's own layer, not _containerLayer.
                        _dividers[i].layer = _layer;
                        _dividerRenderers[i] = _dividers[i].GetComponentInChildren< Renderer >();
                        _dividerRenderers[i].gameObject.layer = _layer;
                    }
                }
                else
                {
                    _dividerRenderers = null;
                }
            }
        }

        _panelWidth = _backPanel.renderer.bounds.size.x;
        _panelHeight =  _backPanel.renderer.bounds.size.y;

        // For example, a panel 10 wide with 3 per line and a divider width of 0.5 gives (10 -
        // 2*0.5)/3 = 3. A panel 6 high with 2 lines gives cells 3 high.
        _cellWidth = ( _panelWidth - ( _itemsPerLine - 1) * _dividerWidth ) / _itemsPerLine;
        _cellHeight = _panelHeight / _lines;
        
    }   // SetSizes


    // Positions the cells and moves the vertical dividers
    private void PositionCells()
    {
        // Sizes are recomputed on every call so that changes to the panel bounds are followed.
        SetSizes();

        Vector3 panelPos = _backPanel.transform.position;   // Allways get the current position, just in case
        Vector3 cellPos = panelPos;
        Vector3 dividerPos;
        int dividerCount;

        // The first row's centre sits half a cell below the panel top. Cells are moved
        // _cellDistanceToPanel along -z, off the panel.
        cellPos.y += _panelHeight / 2f;
        cellPos.y -= _cellHeight / 2f;
        cellPos.z -= _cellDistanceToPanel;

        int index = 0;
        dividerCount = 0;
        for( int l = 0; l < _lines; l++ )
        {

            // The first cell's centre is half a cell in from the panel's left edge. For example,
            // width 10 and cell 3 give panel.x - 3.5.
            cellPos.x = panelPos.x + ( _cellWidth - _panelWidth ) / 2f;

            for( int i = 0; i < _itemsPerLine; i++ )
            {
                // Slots past the prefab count stay empty, but dividers are still placed, so a
                // partly filled last row keeps all its dividers.
                if( index < _cells.Length )
                {
                    _cells[ index ].transform.position = cellPos;
                    Vector3 containerPos = cellPos;
                    GameObject container = _items[ index ];

                    if( container != null )
                    {
                        // Scaling comes first because the bounds read next depend on the scale.
                        ScaleCell( index );
                        // This shifts the item so that its renderer's bounds centre, not its
                        // pivot, lands on the cell centre. If the centre is 0.2 right of the
                        // pivot, the item moves 0.2 left.
                        containerPos.x -= ( _itemRenderers[ index ].bounds.center.x - container.transform.position.x );
                        containerPos.y -= ( _itemRenderers[ index ].bounds.center.y - container.transform.position.y );
                        container.transform.position = containerPos;
                    }
                }

                if( i < _itemsPerLine - 1 )
                {
                    dividerPos = cellPos;
                    // The divider sits midway to the next cell. For example, cell 3 and divider
                    // 0.5 give an offset of 1.75.
                    dividerPos.x += ( _cellWidth + _dividerWidth ) / 2f;
                    if(_dividers != null)
                    {
                        _dividers[dividerCount].transform.position = dividerPos;
                        SizeDivider(dividerCount);
                    }

                    // The count advances even without dividers, which keeps it in step with the
                    // (_itemsPerLine-1)*_lines layout.
                    dividerCount++;
                }
                cellPos.x += ( _cellWidth + _dividerWidth );

                index ++;
            }

            cellPos.y -= _cellHeight;
        }

    }   // PositionCells


    // Sizes the divider to fit the cell height
    private void SizeDivider( int index )
    {
        // Each ratio compares the target with the current world size, so repeated calls keep the
        // same result instead of compounding. For example, a cell height of 3 with a margin of 0.1
        // gives a divider 2.7 high.
        float widthScale;
        float heightScale;
        GameObject divider = _dividers[ index ];
        Renderer dividerRenderer = _dividerRenderers[ index ];
        Vector3 localScale;

        widthScale = _dividerWidth / dividerRenderer.bounds.size.x;                     // Scale from full size, always in orginal size
        heightScale = ( _cellHeight  ) / dividerRenderer.bounds.size.y;
        localScale = divider.transform.localScale;                                      // Get assigned scale
        localScale.x *= widthScale;
        localScale.y *= heightScale * ( 1f - _dividerHeightMargin );                    // Final scale
        divider.transform.localScale = localScale;                                      // Assign scale
    }

    // Size the cell to fit in the container
    private void ScaleCell( int index )
    {
        // This fits the item inside the cell while keeping its aspect ratio: width first, then
        // height if the item would be too tall. For example, a 2x1 item in a 3x3 cell gives 1.5,
        // times 0.9 = 1.35. The cell, not the item, is scaled.
        float cellScaleX = _cellWidth / _itemRenderers[ index ].bounds.size.x;
        if( cellScaleX * _itemRenderers[ index ].bounds.size.y > _cellHeight )
        {
            cellScaleX = _cellHeight / _itemRenderers[ index ].bounds.size.y;
        }
        _items[ index ].transform.parent.localScale = _items[ index ].transform.parent.localScale * cellScaleX * ( 1f - _margin );
    }

    // Add some content to the specified cell
    public void AddCellContent( int index, GameObject content )
    {
        // Content is placed at the cell centre and parented to the cell so it follows the cell's
        // position and scale. Cells exist only after the first Update.
        content.transform.position = _cells[ index ].transform.position;
        content.transform.parent = _cells[index].transform;
    }

}
