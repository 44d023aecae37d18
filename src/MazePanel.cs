/*
 * Builds and runs a single, lazily created maze HUD panel. It shows a minutes:seconds timer, a
 * vertical stack of the puzzle keys the current player holds, and a navigation button. GetInstance
 * or CreateMazePanel instantiates the prefab once and calls Initialize, which runs
 * InitializeElement to build the child elements and subscribe to game state events. DoShow
 * subscribes to the current player's MazeController and rebuilds the key stack from item counts.
 * After that, PuzzleItemQtyChanged events keep the stack in sync through UpdateIcon. _activeIcons
 * records the order in which keys were shown, and that order decides each icon's vertical slot.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoastingHUDController))]
[AddComponentMenu("UI/Maze Panel")]
public class MazePanel : UIContainer, IMazeCharacterHandler, IGameStateHandler
{
    UI3DIcon _redKeyIcon;
    UI3DIcon _blueKeyIcon;
    UI3DIcon _greenKeyIcon;
    UI3DIcon _yellowKeyIcon;

    UITextElement _time;

    CyclingNavButton _navIcon;

    /// <summary>
    /// Key types currently shown, in stacking order; an entry's index is its slot in the column.
    /// </summary>
    List<PuzzleItemType> _activeIcons;

    /// <summary>
    /// Vertical gap, in relative screen units, between stacked key icons; slot n sits at y = .825 -
    /// n * _stepSize.
    /// </summary>
    public float _stepSize = .2f;
    private static MazePanel _instance = null;
    public static MazePanel GetInstance()
    {
        // Lazily creates the panel on first access, so callers never get null here.
        if ( _instance == null ) return CreateMazePanel();
        return _instance;
    }
    public static MazePanel CreateMazePanel()
    {
        if ( _instance == null )
        {
            // Only the first call loads and instantiates the prefab; later calls return the cached
            // component.
            GameObject panel = Instantiate( AssetLoader.Load( "UI/MazePanel", typeof( GameObject ) ) ) as GameObject;
            _instance = panel.GetComponent<MazePanel>();
            _instance.Initialize();
        }
        return _instance;
    }

    public static bool Exists()
    {
        return _instance != null;
    }
    public override void DoDestroy()
    {
        if ( GameStateManager.Exists() )
            GameStateManager.GetInstance().RemoveListener( this );
        // The maze controller is found through the current player, so unsubscribing is skipped
        // when there is no player.
        if ( GameManager.GetCurrentPlayer() != null )
            GetCurrentMazeController().RemoveListener( this );

        base.DoDestroy();
    }
    protected override void InitializeElement()
    {

        SetupUI();

        _time = UITextElement.CreateText( "0:00", "GRF", 52, -1 );
        _time.SetRelativeScreenPosition( new Vector2( .45f, .96f ), 21 );
        _time.SetCanBeHit( false );
        _time.transform.parent = transform;

        // The panel and its children survive scene loads, which keeps the static _instance
        // pointing at a live object.
        GameObject.DontDestroyOnLoad( gameObject );
        FarmableTicker.CreateFarmableTicker().transform.parent = transform;

        GameStateManager.GetInstance().AddListenerImmediate( this );
    }

    public void Update()
    {
        // Casting to int truncates toward zero, so -0.5 becomes 0 and shows as 0:00; only values
        // of -1 or less hide the timer.
        int seconds = (int)MazeSystem.GetInstance().mazeTime;
        if ( seconds < 0 )
        {
            _time.Hide();
            return;
        }

        // Example: 125 seconds gives minutes 2 and seconds 5, and the zero padding below renders
        // "2:05".
        int minutes = 0;
        if ( seconds >= 60 )
        {
            minutes = seconds / 60;
        }
        seconds -= 60 * minutes;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append( minutes );
        if ( seconds < 10 )
        {
            sb.Append( ":0" );
            sb.Append( seconds );
        }
        else
        {
            sb.Append( ":" );
            sb.Append( seconds );
        }
        _time.SetText( sb.ToString() );
    }
    public void FinishMazePanel()
    {

    }

    #region IUIPanel Implementation
    public void Init()
    {

    }
    #endregion IUIpanel Implementation

    #region Specific Panel Methods
    void SetupUI()
    {
        _activeIcons = new List<PuzzleItemType>();
        _redKeyIcon = UI3DIcon.Create3DIcon( "UITextures/HUD/Player/Key_Red" );
        _blueKeyIcon = UI3DIcon.Create3DIcon( "UITextures/HUD/Player/Key_Blue" );
        _greenKeyIcon = UI3DIcon.Create3DIcon( "UITextures/HUD/Player/Key_Green" );
        _yellowKeyIcon = UI3DIcon.Create3DIcon( "UITextures/HUD/Player/Key_Yellow" );
        _navIcon = CyclingNavButton.Create();

        // Parenting every icon to the panel makes them persist and be destroyed along with it.
        _redKeyIcon.transform.parent = gameObject.transform;
        _blueKeyIcon.transform.parent = gameObject.transform;
        _greenKeyIcon.transform.parent = gameObject.transform;
        _yellowKeyIcon.transform.parent = gameObject.transform;
        _navIcon.transform.parent = gameObject.transform;
        _redKeyIcon.SetRelativeScreenPosition( new Vector2( .605f, .925f ), 1 );
        _blueKeyIcon.SetRelativeScreenPosition( new Vector2( .765f, .925f ), 1 );
        _greenKeyIcon.SetRelativeScreenPosition( new Vector2( .925f, .925f ), 1 );
        _yellowKeyIcon.SetRelativeScreenPosition( new Vector2( .925f, .925f ), 1 );

        _navIcon.SetRelativeScreenPosition( new Vector2( .95f, .075f ), 21 );

        _redKeyIcon.SetPixelDimensions( 64, 64 );
        _blueKeyIcon.SetPixelDimensions( 64, 64 );
        _greenKeyIcon.SetPixelDimensions( 64, 64 );
        _yellowKeyIcon.SetPixelDimensions( 64, 64 );

        // All key icons and the nav button start hidden; DoShow and UpdateIcon decide what becomes
        // visible.
        _redKeyIcon.Hide();
        _blueKeyIcon.Hide();
        _greenKeyIcon.Hide();
        _yellowKeyIcon.Hide();
        _navIcon.Hide();

        BoastingHUDController hudController = gameObject.GetComponent<BoastingHUDController>();
        hudController.SetupBoastings();
        // HUD items from the required BoastingHUDController are reparented under this panel as
        // well.
        foreach ( UIElement element in hudController.GetHUDItems() )
            element.gameObject.transform.parent = transform;
        hudController.GetMainPane().gameObject.transform.parent = transform;
    }
    public ButtonUIElement GetPathButton()
    {
        return _navIcon.GetButton();
    }
    MazeController GetCurrentMazeController()
    {
        return GameManager.GetCurrentPlayer().gameObject.GetComponent<MazeController>();
    }

    protected override void DoShow()
    {
        GetCurrentMazeController().AddListener( this );
        _navIcon.Show();
        // Clearing the list resets the stack, so DoFullUpdate re-slots the keys from the top.
        _activeIcons.Clear();
        DoFullUpdate( GetCurrentMazeController() );
    }
    /// <summary>
    /// Only the presence of each key matters here, so 1 is passed as the quantity. The check order
    /// blue, red, green, yellow sets the slot order, so with only red and yellow held, red takes
    /// slot 0 and yellow slot 1.
    /// </summary>
    void DoFullUpdate( MazeController player )
    {
        if ( player.GetItemCount( PuzzleItemType.BlueKey ) > 0 )
            UpdateIcon( PuzzleItemType.BlueKey, 1 );
        else _blueKeyIcon.Hide();
        if ( player.GetItemCount( PuzzleItemType.RedKey ) > 0 )
            UpdateIcon( PuzzleItemType.RedKey, 1 );
        else _redKeyIcon.Hide();
        if ( player.GetItemCount( PuzzleItemType.GreenKey ) > 0 )
            UpdateIcon( PuzzleItemType.GreenKey, 1 );
        else _greenKeyIcon.Hide();
        if ( player.GetItemCount( PuzzleItemType.YellowKey ) > 0 )
            UpdateIcon( PuzzleItemType.YellowKey, 1 );
        else _yellowKeyIcon.Hide();
    }
    protected override void DoHide()
    {
        _redKeyIcon.Hide();
        _blueKeyIcon.Hide();
        _greenKeyIcon.Hide();
        _yellowKeyIcon.Hide();
        _navIcon.Hide();
    }

    #region Item Icon Code
    /// <summary>
    /// Only the four key types map to an icon; any other type yields null.
    /// </summary>
    UI3DIcon GetIcon( PuzzleItemType itemType )
    {
        switch ( itemType )
        {
            case PuzzleItemType.BlueKey:
                return _blueKeyIcon;
            case PuzzleItemType.GreenKey:
                return _greenKeyIcon;
            case PuzzleItemType.RedKey:
                return _redKeyIcon;
            case PuzzleItemType.YellowKey:
                return _yellowKeyIcon;
        }
        return null;
    }
    /// <summary>
    /// A key not yet in the stack is first shown in the next free slot. If its quantity is zero or
    /// less, it is then hidden and removed. For a key that was not active, this nets out to staying
    /// hidden.
    /// </summary>
    void UpdateIcon( PuzzleItemType itemType, int quanity )
    {
        if ( !_activeIcons.Contains( itemType ) )
        {
            UI3DIcon newIcon = GetIcon( itemType );
            newIcon.SetRelativeScreenPosition( new Vector2( .032f, .825f - _activeIcons.Count * _stepSize ), 1 );
            newIcon.Show();
            _activeIcons.Add( itemType );
        }
        UI3DIcon icon = GetIcon( itemType );
        if ( quanity <= 0 )
        {
            icon.Hide();
            int index = _activeIcons.IndexOf( itemType );
            // Every icon below the removed one moves up one slot. For example, removing slot 0 of
            // [blue, red] moves red from y .625 to .825 when _stepSize is .2.
            for ( int i = index + 1; i < _activeIcons.Count; ++i )
            {
                UI3DIcon iconToMove = GetIcon( _activeIcons[i] );
                iconToMove.SetRelativeScreenPosition( new Vector2( .032f, .825f - _stepSize * ( i - 1 ) ), 1 );
            }
            // The entry is removed only after the loop, because the loop's indices depend on the
            // old list.
            _activeIcons.Remove( itemType );
        }
    }
    #endregion

    #endregion

    #region handler Implementation
    public bool HandleMazeCharacterEvent( MazeCharacterEvent e )
    {
        MazeController mazeController = (MazeController)e.GetSource();
        switch ( e.GetEventType() )
        {
            case MazeCharacterEventType.PuzzleItemQtyChanged:
                // The event payload carries the item type boxed as an int, so it is unboxed before
                // the enum cast.
                PuzzleItemType itemType = (PuzzleItemType)(int)e.GetObject();
                // The quantity is read fresh from the controller rather than taken from the event.
                UpdateIcon( itemType, mazeController.GetItemCount( itemType ) );
                return true;
            // CombatEnded is reported as handled but changes nothing on this panel.
            case MazeCharacterEventType.CombatEnded:
                return true;
        }
        return false;
    }

    public bool HandleGameStateChange( GameStateEvent e )
    {
        GameStateEventType eventType = e.GetEventType();

        switch ( eventType )
        {
            case GameStateEventType.StateChanged:
                GameStateManager.GameState newState = (GameStateManager.GameState)(int)e.GetObject();
                if ( newState == GameStateManager.GameState.paused )
                {

                }
                break;
        }

        return false;
    }

    #endregion
}
