/*
 * Hosts three tabbed panes: calendar, adventurer's log and tutorials. Only one pane exists at a
 * time. GetInstance creates the panel on first use through CreateInstance, which instantiates the
 * prefab, initializes and shows it. InitializeElement builds the three tab buttons and opens the
 * log for today. Tab clicks go through HandleUIEvent to SwitchViews, which destroys the current
 * pane, creates the chosen one and swaps tab textures so only the active tab shows its selected
 * texture.
 */
using UnityEngine;
using System;

/// <summary>
/// The panel for viewing the calendar, the adventure log and the tutorials.
/// </summary>
public class CalendarPanel : UIContainer, IUIHandler
{
    #region Fields
    /// <summary>
    /// The view kind and the pane currently showing it; SwitchViews keeps the two in step.
    /// </summary>
    private CurrentCalendarView _currentView;
    private UIContainer _activePane;
    
    private ButtonUIElement _logButton;
    private ButtonUIElement _calendarButton;
    private ButtonUIElement _glossaryButton;
    
    /// <summary>
    /// Set by CreateInstance; GetInstance creates a new panel only while this is null.
    /// </summary>
    private static CalendarPanel _instance;
    #endregion

    #region Init

    public static CalendarPanel GetInstance()
    {
        if (_instance == null)
        {
            CreateInstance();
        }

        return _instance;
    }

    /// <summary>
    /// Each call instantiates another panel and overwrites the stored instance.
    /// </summary>
    public static CalendarPanel CreateInstance()
    {
        GameObject prefab = AssetLoader.Load("UI/CalendarPanel", typeof(GameObject)) as GameObject;
        GameObject object3D = GameObject.Instantiate(prefab) as GameObject;
        _instance = object3D.GetComponent<CalendarPanel>();
        _instance.Initialize();
        _instance.Show();

        return _instance;
    }
    
    protected override void InitializeElement()
    {
        // Left tabs use the left tab textures, with labels rotated 90 degrees and nudged 0.02
        // left; the right tab mirrors this with 270 degrees and +0.02.
        this._calendarButton = ButtonUIElement.CreateButton("UITextures/CalendarPanel/CalendarTabLeftUp", "UITextures/CalendarPanel/CalendarTabLeftDown");

        _calendarButton.SetRelativeScreenPosition(new Vector2(0.08f, 0.35f), 2.0f);
        _calendarButton.SetPixelDimensions(256, 256);
        // The hit area is narrowed to 128 by 200 inside the 256-pixel texture.
        _calendarButton.SetCustomCollisionBoundary(new Vector2(128, 200), true);
        _calendarButton.SetLabel("Calendar", "GRF", 52, Color.black, new Vector2(-0.02f, 0), new Vector3(0, 0, 90));
        _calendarButton.transform.parent = this.transform;

        _calendarButton.AddListener(this);



        // Log tab sits above the calendar tab on the left (y 0.65 against 0.35).
        this._logButton = ButtonUIElement.CreateButton("UITextures/CalendarPanel/CalendarTabLeftUp", "UITextures/CalendarPanel/CalendarTabLeftDown");

        _logButton.SetRelativeScreenPosition(new Vector2(0.08f, 0.65f), 2.0f);
        _logButton.SetPixelDimensions(256, 256);
        _logButton.transform.parent = this.transform;

        _logButton.AddListener(this);
        _logButton.SetCustomCollisionBoundary(new Vector2(128, 200), true);
        _logButton.SetLabel("Adventurer's Log", "GRF", 32, Color.black, new Vector2(-0.02f, 0f), new Vector3(0, 0, 90));

        
        
        
        // The tutorials tab is on the right at the same height as the calendar tab.
        this._glossaryButton = ButtonUIElement.CreateButton("UITextures/CalendarPanel/CalendarTabRightUp", "UITextures/CalendarPanel/CalendarTabRightDown");

        _glossaryButton.SetRelativeScreenPosition(new Vector2(0.92f, 0.35f), 2.0f);
        _glossaryButton.SetPixelDimensions(256, 256);
        _glossaryButton.transform.parent = this.transform;

        _glossaryButton.AddListener(this);
        _glossaryButton.SetCustomCollisionBoundary(new Vector2(128, 200), true);
        _glossaryButton.SetLabel("Tutorials", "GRF", 42, Color.black, new Vector2(+0.02f, 0), new Vector3(0, 0, 270));

        _calendarButton.gameObject.transform.parent = this.transform;
        _logButton.gameObject.transform.parent = this.transform;

        // No pane exists yet, so the early return in SwitchViews cannot skip this first log pane.
        SwitchViews(CurrentCalendarView.AdvLog, DateTime.Today);
    }
    
    public void Init()
    {
    }
    
    /// <summary>
    /// Returns early when the requested view is already showing, and then ignores dateToUse, so
    /// clicking the open tab does nothing.
    /// </summary>
    public void SwitchViews(CurrentCalendarView newView, DateTime dateToUse)
    {
        if(_activePane != null && newView == _currentView)
        {
            return;
        }
        
        _currentView = newView;
        
        // The old pane is destroyed before its replacement is created.
        if(_activePane != null)
        {
            _activePane.DestroyElement();
        }
        
        switch (_currentView)
        {
            case CurrentCalendarView.Calendar:
            {
                CalendarView newCalendarPane = CalendarView.CreateCalendarView();
                newCalendarPane.InitializeByDate(dateToUse);
                _activePane = newCalendarPane;
                _calendarButton.ResetTextures("UITextures/CalendarPanel/CalendarTabLeftUpSelected");
                _logButton.ResetTextures("UITextures/CalendarPanel/CalendarTabLeftUp");
                _glossaryButton.ResetTextures("UITextures/CalendarPanel/CalendarTabRightUp");
                break;
            }
            case CurrentCalendarView.AdvLog:
            {
                AdvLogPanel newAdvLogPane = AdvLogPanel.CreateAdvLogPanel();
                newAdvLogPane.InitializeByDate(dateToUse);
                _activePane = newAdvLogPane;
                _calendarButton.ResetTextures("UITextures/CalendarPanel/CalendarTabLeftUp");
                _logButton.ResetTextures("UITextures/CalendarPanel/CalendarTabLeftUpSelected");
                _glossaryButton.ResetTextures("UITextures/CalendarPanel/CalendarTabRightUp");
                break;
            }
            
            // The tutorials pane takes no date.
            case CurrentCalendarView.Glossary:
            {
                GlossaryPanel newGlossaryPane = GlossaryPanel.CreateGlossary();
                _activePane = newGlossaryPane;
                _calendarButton.ResetTextures("UITextures/CalendarPanel/CalendarTabLeftUp");
                _logButton.ResetTextures("UITextures/CalendarPanel/CalendarTabLeftUp");
                _glossaryButton.ResetTextures("UITextures/CalendarPanel/CalendarTabRightUpSelected");
                break;
            }
        }
        
        // The new pane is parented to the panel, reports its events here and is shown.
        _activePane.transform.parent = this.transform;
        _activePane.AddListener(this);
        _activePane.Show();
    }

    #endregion

    #region ButtonListener
    /// <summary>
    /// Handles the button click event, called automatically.
    /// </summary>
    /// <param name="e">The UI event.</param>
    public bool HandleUIEvent(UIEvent e)
    {
        // Every button click, including one from the active pane, is consumed and returns true;
        // other event types return false. Tabs always open on today's date.
        UIEventType type = e.GetEventType();

        switch (type)
        {
            case UIEventType.ButtonClicked:
                {
                    if (e.GetSource() == _calendarButton)
                    {
                        SwitchViews(CurrentCalendarView.Calendar, DateTime.Today);
                    }
                    
                    else if (e.GetSource() == _logButton)
                    {
                        SwitchViews(CurrentCalendarView.AdvLog, DateTime.Today);
                    }
                    
                    else if (e.GetSource() == _glossaryButton)
                    {
                        SwitchViews(CurrentCalendarView.Glossary, DateTime.Today);
                    }
                    
                    return true;
                }
        }

        return false;
    }
    #endregion
}
