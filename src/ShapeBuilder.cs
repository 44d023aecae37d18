/*
 * Editor tool that lays out hotspots and saves them as a BuiltShape, with a play-mode preview.
 * Hotspots are children of a HotspotContainer child, and each has a HotspotProxy child whose
 * ShapeEditorController holds its spree level and flags. In edit mode, inspector fields act as
 * one-shot buttons checked in Update: add a hotspot, build a shape, convert a shape, or load one.
 * In play mode, Start builds a shape from the container, hides the container and spawns the shape
 * at the testing spree and hit type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;

[AddComponentMenu("Combat/Hotspot/Shape Builder")]
[ExecuteInEditMode]
public class ShapeBuilder : MonoBehaviour, ICombatHandler
{
    #region Members

    public HotspotLevel _level;

    /// <summary>
    /// Game object holding the preview spawner; its hotspots are deleted and it is destroyed before
    /// each new preview.
    /// </summary>
    private GameObject _spawner;
    /// <summary>
    /// Shape built for the play-mode preview; it is destroyed before the next preview is built.
    /// </summary>
    private BuiltShape _lastBuiltShape;

    /// <summary>
    /// Preview difficulty, clamped to the range 1 to CombatSystem.MAX_SPREES whenever a preview is
    /// generated.
    /// </summary>
    public int _testingSpree;
    public HitType _testingHitType;

	/// <summary>
	/// Acts as a play-mode button: setting it advances the testing spree and rebuilds the preview.
	/// </summary>
	public bool _incrementSpree = false;

	/// <summary>
	/// This field and _buildShape act as edit-mode buttons: Update clears each one and performs its
	/// action once.
	/// </summary>
	public bool _addHotspot;
    public bool _buildShape;

    /// <summary>
    /// Assigning a shape here rebuilds the container from that shape's hotspot proxies in edit
    /// mode, then the field is cleared.
    /// </summary>
    public BuiltShape _loadShape;
	/// <summary>
	/// Assigning a shape here copies its hotspot instances into a fresh container and immediately
	/// builds a new shape named after it.
	/// </summary>
	public BuiltShape _convertShape;
    private BuiltHotspotSorter _hotspotSorter;

	/// <summary>
	/// Per-level counts copied into each built shape; loading a shape overwrites them with that
	/// shape's own lists.
	/// </summary>
	public List<int> _numRandomHotspotsForLevel;
	public List<int> _numRandomBadHotspotsForLevel;
	
	private GameObject _container;

	/// <summary>
	/// Orders editor controllers by ascending spree level, so built shapes list lower-spree
	/// hotspots first. List.Sort is not stable, so hotspots with equal levels may come out in any
	/// order.
	/// </summary>
	private class BuiltHotspotSorter : IComparer<ShapeEditorController>
	{
		public int Compare( ShapeEditorController a, ShapeEditorController b )
		{
			if ( a._spreeLevel > b._spreeLevel)
			{
				return 1;
			}
			else if ( a._spreeLevel < b._spreeLevel )
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
	}

    #endregion
	// Use this for initialization
	void Start () 
    {
        // Clearing these means a shape or flag saved in the inspector does not trigger an action
        // when the component starts.
        _spawner = null;
        _lastBuiltShape = null;
        _loadShape = null;
		_convertShape = null;
        _addHotspot = false;
        _buildShape = false;

		_incrementSpree = false;

        // Reuses an existing HotspotContainer child if there is one; otherwise creates it under
        // this object.
        Transform containerTransform = transform.Find( "HotspotContainer" );
        if ( containerTransform != null )
        {
            _container = containerTransform.gameObject;
        }
        else
        {
            _container = new GameObject();
            _container.name = "HotspotContainer";
            _container.transform.parent = transform;
        }

        // Play mode builds the preview. Edit mode only prepares the sorter, which BuildShape also
        // creates if it is missing.
        if ( Application.isPlaying )
        {
            if ( _container != null )
            {
                GenerateTestingScenario();
            }
        }
        else
        {
			_hotspotSorter = new BuiltHotspotSorter();

        }
	}

    private void GenerateTestingScenario()
    {
        // The previous preview shape and spawner are removed first, so only one preview exists at
        // a time.
        if ( _lastBuiltShape != null )
        {
            Destroy( _lastBuiltShape.gameObject );
            _lastBuiltShape = null;
        }

        if ( _spawner != null )
        {
            BuiltShapeSpawner spawn = _spawner.GetComponent<BuiltShapeSpawner>();
            spawn.GetContainer().DeleteHotspots();
            Destroy( _spawner );
        }

        // Builds from the container, then deactivates the container and its children so only the
        // spawned shape stays active.
        _lastBuiltShape = BuildShape("BuiltShape");

        _container.SetActiveRecursively( false );

        GameObject spawnObj = new GameObject();
        BuiltShapeSpawner spawner = spawnObj.AddComponent<BuiltShapeSpawner>();
        spawner._shapes = new List<BuiltShape>();
        spawner._shapes.Add( _lastBuiltShape );

        HotspotShapeSpecs specs = ScriptableObject.CreateInstance<HotspotShapeSpecs>();
        // Clamps the spree to the range 1 to MAX_SPREES, so 0 becomes 1. The clamped value is
        // written back to the inspector field.
        if ( _testingSpree < 1 )
        {
            _testingSpree = 1;
        }

        if ( _testingSpree > CombatSystem.MAX_SPREES)
        {
            _testingSpree = CombatSystem.MAX_SPREES;
        }

        // HitType.None falls back to Swipe.
        if ( _testingHitType == HitType.None )
        {
            _testingHitType = HitType.Swipe;
        }

        specs.difficulty = _testingSpree;
        specs.hitType = _testingHitType;

        spawner.ExtractHotspotShape(null, null, specs);

        _spawner = spawnObj;
    }

	// Update is called once per frame
	void Update () 
    {
        if ( Application.isPlaying )
        {
			
            if ( _incrementSpree )
            {
                // Wraps to 1 after MAX_SPREES, so a press at the maximum returns the preview to
                // spree 1.
                _testingSpree++;
                if (_testingSpree > CombatSystem.MAX_SPREES)
                {
                    _testingSpree = 1;
                }
                GenerateTestingScenario();
				
				_incrementSpree = false;
            }
        }
        else
        {	
            if ( _addHotspot )
            {
                // The flag is cleared before the action, so each inspector toggle runs the action
                // once.
                _addHotspot = false;
                AddHotspot();
            }

            if ( _buildShape )
            {
                _buildShape = false;
                BuildShape();
            }

			if ( _convertShape != null )
			{
			    // Edit mode needs DestroyImmediate; the whole container and its hotspots are
			    // replaced by an empty one.
			    DestroyImmediate( _container );
				
				_container = new GameObject();
				_container.name = "HotspotContainer";
				_container.transform.parent = transform;
				
				for ( int i = 0; i < _convertShape.GetNumberHotspots(); ++i )
				{
					// Each of the shape's hotspots is instantiated and passed through AddHotspot,
					// which gives it a fresh proxy and controller. Position, spree level and flags
					// are then copied from the shape, replacing AddHotspot's default position.
					Hotspot newHotspot = (Hotspot)GameObject.Instantiate( _convertShape._hotspots[i] );
					
		            ShapeEditorController editCont = AddHotspot( newHotspot );
			        editCont.SetRelativeScreenPosition( _convertShape.GetHotspotRelativePosition(i), 1.0f );			
					editCont._spreeLevel = _convertShape.GetHotspotSpreeLevel(i);
					editCont._isCumulative = _convertShape.IsHotspotCumulative( i );
					editCont._isRandomlyCreated = _convertShape.IsHotspotRandom( i );
				}

				// The per-level random counts in the new shape come from this builder's current
				// lists, not from the converted shape.
				BuildShape( (_convertShape.gameObject).name );
				
				_convertShape = null;
			}

		    if ( _loadShape != null )
		    {
				Debug.Log("Loading shape and deestroying children");
				
			    DestroyImmediate( _container );
			
			    _container = new GameObject();
			    _container.name = "HotspotContainer";
			    _container.transform.parent = transform;

				// Loading replaces the builder's per-level random counts with the shape's lists.
				_numRandomHotspotsForLevel.Clear();
				_numRandomHotspotsForLevel.AddRange( _loadShape._spreeRandoms );
				
				_numRandomBadHotspotsForLevel.Clear();
				_numRandomBadHotspotsForLevel.AddRange( _loadShape._spreeBadRandoms );
				
			    int count = _loadShape.GetNumberHotspots();
			
			    for ( int index = 0; index < count; ++index )
			    {
			        // Editor hotspots are made from the stored proxies, always as Swipe, and
			        // placed at the stored relative positions.
			        Hotspot newHotspot = _loadShape._hotspotProxies[index].CreateEditorHotspot( HitType.Swipe );
			        newHotspot.SetRelativeScreenPosition(_loadShape._hotspotRelativePositions[index]);

			        Transform proxyTrans = newHotspot.gameObject.transform.Find("HotspotProxy");
			        // Only hotspots with a HotspotProxy child get an editor controller, named by
			        // index such as Hotspot3. The others are still moved into the container.
			        if ( proxyTrans != null )
					{
						GameObject proxy = proxyTrans.gameObject;
						
						(newHotspot.gameObject).name = "Hotspot" + index;
						
				        ShapeEditorController editCont = proxy.gameObject.AddComponent<ShapeEditorController>();
				        editCont.Setup(newHotspot);
						editCont._spreeLevel = _loadShape.GetHotspotSpreeLevel(index);
						editCont._isCumulative = _loadShape.IsHotspotCumulative( index );
						editCont._isRandomlyCreated = _loadShape.IsHotspotRandom( index );
					}

			        newHotspot.gameObject.transform.parent = _container.transform;
			    }
				
				_loadShape = null;
		    }
		
        }
	}

    /// <summary>
    /// With no hotspot given, creates a Swipe hotspot at the builder's level; a given hotspot keeps
    /// its own level on the proxy. A proxy prefab with an editor controller is parented under the
    /// hotspot, which is placed at relative (0.25, 0.5) in the container.
    /// </summary>
    private ShapeEditorController AddHotspot(Hotspot hotspotToUse = null)
    {
        Debug.Log( "Adding hotspot");
        Hotspot newHotspot = hotspotToUse;
        if ( newHotspot == null )
        {
            newHotspot = HotspotBuilder.CreateHotspot( _level, HitType.Swipe );
        }

        (newHotspot.gameObject).name = "Hotspot";

        GameObject newObj = (GameObject)GameObject.Instantiate( AssetLoader.Load( "Combat/HotspotBuilding/HotspotProxy", typeof( GameObject ) ) );
		newObj.name = "HotspotProxy";
		
		HotspotProxy proxy = newObj.GetComponent<HotspotProxy>();
        if ( hotspotToUse != null )
        {
            proxy._level = hotspotToUse._level;
        }
        else
        {
            proxy._level = _level;
        }
        
        ShapeEditorController editCont = newObj.AddComponent<ShapeEditorController>();
		
        newObj.transform.parent = newHotspot.transform;
        
        editCont.Setup( newHotspot );
        editCont.SetRelativeScreenPosition(new Vector2( 0.25f, 0.5f ), 1f );

        newHotspot.transform.parent = _container.transform;

        return editCont;
    }

    private BuiltShape BuildShape( string defaultName = "BuiltShape" )
    {
        // Instantiates the shape prefab and fills it from the container's hotspots.
        GameObject shape = (GameObject)GameObject.Instantiate( AssetLoader.Load( "Combat/HotspotBuilding/BuiltHotspotShape", typeof( GameObject ) ) );
		shape.name = defaultName;
		
		BuiltShape builtShape = shape.GetComponent<BuiltShape>();

		// These lists are copied, so later edits in this builder do not change the built shape.
		builtShape._spreeRandoms = new List<int>( _numRandomHotspotsForLevel );
		builtShape._spreeBadRandoms = new List<int>( _numRandomBadHotspotsForLevel );

        List<ShapeEditorController> editProxies = new List<ShapeEditorController>();
        // Only direct children of the container are scanned, and only those with a HotspotProxy
        // child holding a ShapeEditorController are included.
        foreach ( Transform tran in _container.transform )
        {
            Transform proxyTran = tran.Find("HotspotProxy");
            if ( proxyTran != null )
            {
                ShapeEditorController proxy = proxyTran.GetComponent<ShapeEditorController>();
                if ( proxy != null )
                {
                    editProxies.Add( proxy );
                }
            }
        }

		if ( _hotspotSorter == null )
		{
			_hotspotSorter = new BuiltHotspotSorter();
		}
		
		editProxies.Sort(_hotspotSorter);
		
		foreach ( ShapeEditorController proxy in editProxies )
		{
			// The hotspot is the proxy's parent. Its move controller components are recreated on a
			// cloned proxy by type name.
			GameObject obj = proxy.gameObject.transform.parent.gameObject;
			IHotspotMoveController[] moveComps = obj.GetComponents<IHotspotMoveController>();

			HotspotProxy proto = (HotspotProxy)GameObject.Instantiate( proxy.gameObject.GetComponent<HotspotProxy>() );
			proto.name = "HotspotProxy";
			
			if ( moveComps != null )
			{
				foreach ( IHotspotMoveController comp in moveComps )
				{
					string compName = comp.GetType().ToString();
					// AddComponent with a string takes the type name; CopyInto then transfers the
					// settings from the editor component.
					IHotspotMoveController newComp = (IHotspotMoveController)proto.gameObject.AddComponent(compName);
					comp.CopyInto( newComp );
				}

			}
			
			// The shape stores each hotspot's relative position, spree level, flags and cloned
			// proxy, in sorted order.
			builtShape.AddHotspot( proxy.GetRelativeScreenPosition(), proxy._spreeLevel, proxy._isCumulative, proxy._isRandomlyCreated, proto );
		}

        return builtShape;
    }
    #region Inherited Methods

    public void Init()
    {
       
    }

    public bool HandleCombatEvent(GameCombatEvent e)
    {
		// Only logs hotspot deletions, and always reports the event as unhandled.
		switch ( e.GetEventType() )
		{
			case CombatEventType.HotspotDeleted:
			{
				Debug.Log("Hotspot deleted");

			}break;
		}
		
        return false;
    }

    #endregion
}
